/*
 * Rewrites the height label only when Yoyo's height changes, rounded with group separators, for
 * example 12345.6 as "12,346 MILES" in an English culture.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrentHeightIndicator : MonoBehaviour
{
	private YoyoBody yoyo;
	private float last_value;

	void Start()
	{
		yoyo = Util.GetYoyoBody();

		last_value = yoyo.GetHeight();
	}

	void Update()
	{
		float value = yoyo.GetHeight();

		if( value != last_value )
		{
			Text text = transform.FindChild( "current_height_value_text" ).GetComponent<Text>();

			text.text = value.ToString( "N0" ) + " MILES";

			last_value = value;
		}
	}
}
