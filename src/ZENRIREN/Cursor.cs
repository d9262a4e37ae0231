/*
 * Shows a cursor image that follows any touch across the screen rect captured at Start. A touch
 * entering swaps the sprite to down_spr and moves the cursor there, moving keeps it under the
 * finger, and lifting swaps back to up_spr. The recognizer is added to TouchKit in Start and
 * removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZENRIREN
{
	public class Cursor : MonoBehaviour
	{
		public Sprite up_spr;
		public Sprite down_spr;

		private RectTransform rect_trans;
		private GameObject root_go;

		void Start()
		{
			root_go = Util.GetRoot();
			rect_trans = GetComponent<RectTransform>();

			// Set up listeners.
			any_recog = new TKAnyTouchRecognizer( new TKRect( 0,
																0,
																Screen.width,
																Screen.height ) );
			any_recog.onEnteredEvent += delegate( TKAnyTouchRecognizer recog, Vector2 touch_pos )
			{
				this.GetComponent<Image>().sprite = this.down_spr;

				float scale = root_go.transform.lossyScale.x;

				// Dividing by the root's scale converts the touch position to the root's units, so
				// a touch at 300 with scale 2 places the cursor at 150.
				rect_trans.anchoredPosition = touch_pos / scale;
			};
			any_recog.onMovedEvent += delegate( TKAnyTouchRecognizer recog, Vector2 touch_pos )
			{
				float scale = root_go.transform.lossyScale.x;

				rect_trans.anchoredPosition = touch_pos / scale;
			};
			any_recog.onExitedEvent += delegate( TKAnyTouchRecognizer recog )
			{
				this.GetComponent<Image>().sprite = this.up_spr;
			};

			TouchKit.addGestureRecognizer( any_recog );
		}

		private TKAnyTouchRecognizer any_recog;

		void OnDestroy()
		{
			TouchKit.removeGestureRecognizer( any_recog );
		}

		void Update()
		{
			// Keep the cursor above other UI elements.
			//
			// Only execute SetAsLastSibling if there's a touch event, since Unity removes
			// attached listeners (subscribers) when we call SetAsLastSibling .
			if( PPTouchKit.GetTouches().Count == 0 )
			{
				return;
			}
			
			// Reorders only when the cursor is not already last, so SetAsLastSibling is not called
			// on every frame while touching.
			if( this.rect_trans.GetSiblingIndex() != this.rect_trans.parent.childCount - 1 )
			{
				this.rect_trans.SetAsLastSibling();
			}
		}
	}
}
