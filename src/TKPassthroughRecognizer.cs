using System;
using System.Collections.Generic;

/// <summary>
/// Recognizes nothing: passes every touch inside its frame on. Each event gets all the touches
/// being tracked, the newest last; the exit event also gets the touch that ended.
/// </summary>
public class TKPassthroughRecognizer : TKAbstractGestureRecognizer {

	public event Action<List<TKTouch>> onEnteredEvent;
	public event Action<List<TKTouch>> onMovedEvent;
	public event Action<TKTouch, List<TKTouch>> onExitedEvent;

	public TKPassthroughRecognizer (TKRect frame) {
		boundaryFrame = frame;
	}

	internal override void touchesBegan (List<TKTouch> touches) {
		foreach (TKTouch touch in touches) {
			if (onEnteredEvent != null) onEnteredEvent(_trackingTouches.GetRange(0, _trackingTouches.IndexOf(touch) + 1));
		}
	}

	internal override void touchesMoved (List<TKTouch> touches) {
		if (onMovedEvent != null) onMovedEvent(new List<TKTouch>(_trackingTouches));
	}

	internal override void touchesEnded (List<TKTouch> touches) {
		// Receivers may change the list they get, so each gets its own copy.
		List<TKTouch> remaining = new List<TKTouch>(_trackingTouches);
		foreach (TKTouch touch in touches) {
			if (onExitedEvent != null) onExitedEvent(touch, new List<TKTouch>(remaining));
			remaining.Remove(touch);
		}
	}
}
