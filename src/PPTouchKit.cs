using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class PPTouchKit : MonoBehaviour
{
	/// <summary>
	/// TouchKit is looked up once and cached, and looked up again only if it is destroyed.
	/// </summary>
	private static TouchKit _instance = null;
	public static TouchKit instance {
		get
		{
			if(!_instance)
			{
				_instance = FindObjectOfType(typeof(TouchKit)) as TouchKit;
			}
			
			return _instance;
		}
	}
	
	/// <summary>
	/// Only registered objects get touch-down messages. Every registered object gets touch-up
	/// messages.
	/// </summary>
	public static List<GameObject> listeners = new List<GameObject>(10);	// keep track of explicitly registered listeners (clients can receive events if they ask for them).
	
	private static List<TKTouch> touches = new List<TKTouch>();	// maintain our list of touches.
	private Dictionary<TKTouch, GameObject> touch_associations = new Dictionary<TKTouch, GameObject>();

	private void Start()
	{
		// The recognizer covers the screen size as read at start.
		TKPassthroughRecognizer recognizer = new TKPassthroughRecognizer(new TKRect(0f, 0f, Screen.width, Screen.height));
		
		recognizer.onEnteredEvent += (List<TKTouch> touches) => {
			
			PPTouchKit.touches = touches;	// cache all our touches.
			
			// The last entry is taken to be the touch that just began.
			TKTouch new_touch = touches[touches.Count - 1];	// use the latest touch.
			
			// raycast all, and sort by distance (closest first).
			PointerEventData ped = new PointerEventData(UnityEngine.EventSystems.EventSystem.current);
			ped.position = new_touch.position;
			
			List<RaycastResult> results = new List<RaycastResult>(10);
			
			UnityEngine.EventSystems.EventSystem.current.RaycastAll(ped, results);
			
			results.Sort((RaycastResult a, RaycastResult b) => {
				return a.distance < b.distance ? -1 : a.distance > b.distance ? 1 : 0;
			});
			
			// if we've hit something, and it's a listener, send a sendmessage to it (tell it a new touch has occured on it).
			if(results.Count > 0)
			{
				// Only the nearest hit counts. If it is not a listener, the touch goes nowhere,
				// even with a listener behind it.
				if(listeners.Contains(results[0].gameObject))
				{
					GameObject hit = results[0].gameObject;
					
					// Keyed by touch so drags reach the object that took the down.
					touch_associations[new_touch] = hit;
					hit.SendMessage("OnPointerDown", new_touch, SendMessageOptions.DontRequireReceiver);
				}
			}
		};
		
		// for each touch, drag
		recognizer.onMovedEvent += (List<TKTouch> touches) => {
			foreach(KeyValuePair<TKTouch, GameObject> kvp in touch_associations)
			{
                // Destroyed objects are skipped but stay in the map until their touch ends.
                if (!kvp.Value)
                    continue;

				// No touch is passed; receivers read GetTouches.
				kvp.Value.SendMessage("OnPointerDrag", SendMessageOptions.DontRequireReceiver);
			}
		};
		
		recognizer.onExitedEvent += (TKTouch ended_touch, List<TKTouch> touches) => {
			
			touch_associations.Remove(ended_touch);
			
			PPTouchKit.touches = touches;	// update cache.
			PPTouchKit.touches.Remove(ended_touch);	// remove ended touch.
			
			// Sent to every listener, not just the one the touch began on, so receivers must check
			// the touch.
			for(int i = 0; i < listeners.Count; ++i)
			{
				listeners[i].SendMessage("OnPointerUp", ended_touch, SendMessageOptions.DontRequireReceiver);
			}
		};
		
		TouchKit.addGestureRecognizer(recognizer);
	}

	public static List<TKTouch> GetTouches()
	{
		return touches;
	}

	public static void RegisterForEvents(GameObject go)
	{
		listeners.Add(go);
	}

	public static void UnregisterForEvents(GameObject go)
	{
		listeners.Remove(go);
	}
}
