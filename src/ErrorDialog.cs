using UnityEngine;
using UnityEngine.UI;

public class ErrorDialog : MonoBehaviour
{
	public Text copy;

	private Dialog dialog;

	void Start()
	{
		Dialog dialog = GetComponent<Dialog>();
	}

	public void Init( ErrorID error_id )
	{
		// Set copy dynamically via default language.
		string copy_string_id = error_id.ToString().ToLower() + "_error";
		copy.text = Lean.LeanLocalization.GetTranslationText( copy_string_id );
		// The placeholder is replaced after lookup, so translations must contain
		// "%SOCIAL_PLATFORM%" exactly.
		copy.text = copy.text.Replace( "%SOCIAL_PLATFORM%", PPSocial.GetPlatformName() );

		// BRARELOR Analytics
		BRARELORAnalytics.ErrorDialog( copy_string_id );
	}

	// STATIC METHODS ///////////////////////////////

	public static void Create( ErrorID error_id )
	{
		// Add the error dialog as a child of the root canvas.
		GameObject error_dialog_fab = Util.GetRoot().GetComponent<PrefabProvider>().Get( "error_dialog" );
		GameObject error_dialog_go = GameObject.Instantiate( error_dialog_fab );
		// Passing false keeps the prefab's local layout rather than its world position.
		error_dialog_go.transform.SetParent( Util.GetRootCanvas ().transform, false );
		error_dialog_go.GetComponent<ErrorDialog>().Init( error_id );
	}
}
