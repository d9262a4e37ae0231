/*
 * Keeps two child Text components, outline and fill, showing one string. Update polls the public
 * text field, so changes made in the Inspector or in code, even in edit mode, reach both children.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class OutlinedText : MonoBehaviour {
	
	private Text outline_text;
	private Text fill_text;
	
	public string text = string.Empty;
	private string old_text = string.Empty;
	
	private void Start() {
		outline_text = transform.FindChild("outline").GetComponent<Text>();
		fill_text = transform.FindChild("fill").GetComponent<Text>();
		SetText ( text );
	}
	
	public void SetText ( string text ) {
		old_text = text;
		this.text = text;
		this.outline_text.text = text;
		this.fill_text.text = text;
	}
	
	private void Update() {
		if ( this.text != old_text ) SetText ( this.text );
	}
}
