using UnityEngine;
using UnityEngine.UI;

public class DuotoneButton : MonoBehaviour
{
	public Color normal_text_color;
	public Color pressed_text_color;
	public Color disabled_text_color;
	public Image overlay;

	// The colors don't play nicely with buttons, and with a Dropdown parent (stencil mask?) the normal button colors don't show. :<

	private Color disabled_image_color = new Color( 1, 1, 1, 0.5f );
	private Color enabled_image_color = new Color( 1, 1, 1, 1 );

	/// <summary>
	/// Listeners are added in Awake so state changes after creation are shown.
	/// </summary>
	void Awake()
	{
		GetComponent<PPButton>().m_OnDisabled.AddListener( () =>
		{
			SetChildTextColor( disabled_text_color );
			SetChildImageColor( disabled_image_color );
			overlay.enabled = false;
		} );

		GetComponent<PPButton>().m_OnEnabled.AddListener( () =>
		{
			SetChildTextColor( normal_text_color );
			SetChildImageColor( enabled_image_color );
			overlay.enabled = true;
		} );

		GetComponent<PPButton>().m_OnPressed.AddListener( () =>
		{
			// Offset the button children down.
			UIHelper.OffsetChildren( this.gameObject, new Vector2( 0, -1 ) );

			// Swap child text colors.
			SetChildTextColor( pressed_text_color );

			overlay.enabled = true;
		} );

		GetComponent<PPButton>().m_OnUnPressed.AddListener( () =>
		{
			// Offset the button children back up. (Ideally we should animate these back up.)
			UIHelper.OffsetChildren( this.gameObject, new Vector2( 0, 1 ) );

			// Swap child text colors.
			SetChildTextColor( normal_text_color );

			overlay.enabled = true;
		} );
	}

	void SetChildTextColor( Color color )
	{
		Text[] text_cps = Util.GetComponentsInChildrenRecursive<Text>( this.gameObject );
		for( int i = 0; i < text_cps.Length; ++i )
		{
			// Skip the outline.
			if( text_cps[i].gameObject.name == "outline" )
			{
				continue;
			}

			text_cps[i].color = color;
		}

		TMPro.TextMeshProUGUI[] text_mesh_cps = Util.GetComponentsInChildrenRecursive<TMPro.TextMeshProUGUI>( this.gameObject );
		for( int i = 0; i < text_mesh_cps.Length; ++i )
		{
			// Skip the outline.
			if( text_mesh_cps[i].gameObject.name == "outline" )
			{
				continue;
			}

			text_mesh_cps[i].color = color;
		}
	}

	void SetChildImageColor( Color color )
	{
		Image[] image_cps = this.gameObject.GetComponentsInChildren<Image>();
		for( int i = 0; i < image_cps.Length; ++i )
		{
			// Skip self.
			if( image_cps[i].gameObject == this.gameObject )
			{
				continue;
			}

			// Skip an overlay called button_overlay, since we need that for a static torn border effect.
			if( image_cps[i].gameObject.name == "button_overlay" )
			{
				continue;
			}

			image_cps[i].color = color;
		}
	}
}
