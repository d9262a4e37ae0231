// Stand-in for the TouchKit plug-in's gesture recognizers (the plug-in is not here): the abstract base
// with its touch dispatch, the swipe recognizer and the any-touch recognizer that src uses.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class TKAbstractGestureRecognizer
{
    public bool enabled = true;
    public TKRect? boundaryFrame;
    public TKGestureRecognizerState state = TKGestureRecognizerState.Possible;
    // Touches that began inside boundaryFrame and have not ended yet, oldest first.
    protected List<TKTouch> _trackingTouches = new List<TKTouch>();

    // Began touches inside boundaryFrame; they are already in _trackingTouches.
    internal virtual void touchesBegan(List<TKTouch> touches) { }
    // Tracked touches that moved or stayed this frame.
    internal virtual void touchesMoved(List<TKTouch> touches) { }
    // Tracked touches that ended or were cancelled; dropped from _trackingTouches after this call.
    internal virtual void touchesEnded(List<TKTouch> touches) { }

    internal void Dispatch(List<TKTouch> touches)
    {
        if (enabled)
        {
            var began = touches.FindAll(t => t.phase == TouchPhase.Began && (boundaryFrame == null || boundaryFrame.Value.contains(t.position)));
            if (began.Count > 0) { _trackingTouches.AddRange(began); touchesBegan(began); }
            var moved = _trackingTouches.FindAll(t => t.phase == TouchPhase.Moved || t.phase == TouchPhase.Stationary);
            if (moved.Count > 0) touchesMoved(moved);
        }
        var ended = _trackingTouches.FindAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
        if (ended.Count == 0) return;
        if (enabled) touchesEnded(ended);
        _trackingTouches.RemoveAll(ended.Contains);
    }
}

// Recognized when a touch ends having moved at least minimumDistanceCm within timeToSwipe seconds
// (unscaled) mostly along one of the asked directions.
public class TKSwipeRecognizer : TKAbstractGestureRecognizer
{
    public event Action<TKSwipeRecognizer> gestureRecognizedEvent;
    public TKSwipeDirection completedSwipeDirection;
    readonly TKSwipeDirection swipesToDetect;
    readonly float minimumDistanceCm, timeToSwipe;

    public TKSwipeRecognizer(TKSwipeDirection swipesToDetect, float minimumDistanceCm = 2f, float timeToSwipe = 0.5f)
    {
        this.swipesToDetect = swipesToDetect;
        this.minimumDistanceCm = minimumDistanceCm;
        this.timeToSwipe = timeToSwipe;
    }

    internal override void touchesBegan(List<TKTouch> touches) => state = TKGestureRecognizerState.Began;

    internal override void touchesEnded(List<TKTouch> touches)
    {
        foreach (var t in touches)
        {
            var d = t.position - t.startPosition;
            var dir = Mathf.Abs(d.x) >= Mathf.Abs(d.y) ? (d.x < 0 ? TKSwipeDirection.Left : TKSwipeDirection.Right)
                                                       : (d.y > 0 ? TKSwipeDirection.Up : TKSwipeDirection.Down);
            float dpi = Screen.dpi > 0 ? Screen.dpi : 160f;
            if ((dir & swipesToDetect) == 0 || d.magnitude < minimumDistanceCm * dpi / 2.54f || Time.unscaledTime - t.startTime > timeToSwipe)
            {
                state = TKGestureRecognizerState.FailedOrEnded;
                continue;
            }
            completedSwipeDirection = dir;
            state = TKGestureRecognizerState.Recognized;
            gestureRecognizedEvent?.Invoke(this);
        }
    }
}

// Reports the first touch inside the frame: where it began, each move, and when the last one ends.
public class TKAnyTouchRecognizer : TKAbstractGestureRecognizer
{
    public event Action<TKAnyTouchRecognizer, Vector2> onEnteredEvent, onMovedEvent;
    public event Action<TKAnyTouchRecognizer> onExitedEvent;

    public TKAnyTouchRecognizer(TKRect frame) => boundaryFrame = frame;

    internal override void touchesBegan(List<TKTouch> touches)
    {
        if (_trackingTouches.Count == touches.Count) onEnteredEvent?.Invoke(this, touches[0].position);
    }

    internal override void touchesMoved(List<TKTouch> touches)
    {
        if (touches.Contains(_trackingTouches[0])) onMovedEvent?.Invoke(this, _trackingTouches[0].position);
    }

    internal override void touchesEnded(List<TKTouch> touches)
    {
        if (_trackingTouches.Count == touches.Count) onExitedEvent?.Invoke(this);
    }
}
