/*
 * Draws a cursor image at the first touch. Each frame it makes itself the last sibling so it draws
 * above the others. It moves to the touch position divided by the root's horizontal scale, which
 * undoes that scaling. When destroyed, it removes its any-touch recognizer from TouchKit.
 */
using UnityEngine;
using TransformExtensions;

namespace ZENRIREN {
public class TouchCursor : MonoBehaviour {

	public Sprite up_spr;
	public Sprite down_spr;

	RectTransform rect_trans;
	GameObject root_go;
	TKAnyTouchRecognizer any_recog;

	void Start() {
		root_go = Util.GetRoot();
		rect_trans = GetComponent<RectTransform>();
	}

	void OnDestroy() {
		TouchKit.removeGestureRecognizer(any_recog);
	}

	void Update() {

		if (rect_trans.GetSiblingIndex() != rect_trans.parent.childCount - 1) {
			rect_trans.SetAsLastSibling();
		}

		if (Input.touchCount > 0) {
			float root_scale = root_go.transform.lossyScale.x;
			rect_trans.anchoredPosition = Input.GetTouch(0).position / root_scale;
		}
	}
}

} // ZENRIREN
