/*
 * Closes the dialog on Escape when close_on_back is set, raising OnClose before destroying the
 * object, and supplies a slide-up appearance tween for dialog content.
 */
using UnityEngine;
using DG.Tweening;

public class Dialog : MonoBehaviour
{
	public RectTransform content;
	public GameObject blocker_go;
	public bool close_on_back = true;

	public delegate void OnCloseFun();
	public event OnCloseFun OnClose;

	void Start()
	{
		// Add key listener.
		GameObject root = Util.GetRoot();
		root.GetComponent<KeyEvents>().AddListener( KeyCode.Escape, OnWantToExitListener, 2 );
	}

	void OnDestroy()
	{
		// Remove key listener.
		GameObject root = Util.GetRoot();
		root.GetComponent<KeyEvents>().RemoveListener( KeyCode.Escape, OnWantToExitListener, 2 );
	}

	public void Close()
	{
		// The blocker is activated before OnClose runs and stays until Destroy takes effect at the
		// end of the frame.
		SetBlocking( true );
		Util.CallIfNotNull( OnClose );
		Destroy( gameObject );
	}

	public void SetBlocking( bool do_block )
	{
		blocker_go.SetActive( do_block );
	}

	private bool OnWantToExitListener()
	{
		if( this.close_on_back == true )
		{
			this.Close();

			return false;
		}

		return true;
	}

	public static Tween AddDialogAppearanceTween( RectTransform rect_transform )
	{
		// With From, the content starts half a screen height below its anchor, in root-scaled
		// units, and eases up to its current position on unscaled time.
		return rect_transform
			.DOAnchorPos(
				new Vector2( 0, -(Screen.height / Util.GetRootScale()) / 2 ),
				0.27f,
				false)
			.From()
			.SetEase( Ease.OutBack )
			.SetUpdate( true );
	}
}
