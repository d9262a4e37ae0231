/*
 * Passes pointer events from this object on to the objects in listeners. An up event, preceded by
 * an exit event, goes to every listener. Down and click events, each preceded by an enter event,
 * go only to listeners that a raycast finds under the pointer, and this object itself is skipped.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class TapCapturer: MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IPointerClickHandler {

	public List<GameObject> listeners;

	public void OnPointerUp(PointerEventData e) {
		ForwardPointerEvent<IPointerExitHandler>(e, ExecuteEvents.pointerExitHandler, true);
		ForwardPointerEvent<IPointerUpHandler>(e, ExecuteEvents.pointerUpHandler, true);
	}
	public void OnPointerDown(PointerEventData e) {
		ForwardPointerEvent<IPointerEnterHandler>(e, ExecuteEvents.pointerEnterHandler);
		ForwardPointerEvent<IPointerDownHandler>(e, ExecuteEvents.pointerDownHandler);
	}
	public void OnPointerClick(PointerEventData e) {
		ForwardPointerEvent<IPointerEnterHandler>(e, ExecuteEvents.pointerEnterHandler);
		ForwardPointerEvent<IPointerClickHandler>(e, ExecuteEvents.pointerClickHandler);
	}

	void ForwardPointerEvent <T> (PointerEventData pe, ExecuteEvents.EventFunction<T> ev, bool to_everyone=false) where T: IEventSystemHandler {
		if (to_everyone) {
			for (int i = 0; i < listeners.Count; i++) ExecuteEvents.Execute(listeners[i].gameObject, pe, ev);
		} else {
			// Raycast hits are checked against listeners, so an object under the pointer that is
			// not in the list receives nothing.
			var results = new List<RaycastResult>(5);
			EventSystem.current.RaycastAll(pe, results);
			for (int i = 0; i < results.Count; i++) {
				GameObject rgo = results[i].gameObject;
				if (listeners.Contains(rgo)) {
					if (rgo == gameObject) continue;
					ExecuteEvents.Execute(rgo, pe, ev);
	    		}
	    	}
	    }
	}

}
