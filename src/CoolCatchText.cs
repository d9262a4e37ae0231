/*
 * Springs the text image in from zero scale with an elastic ease, holds it one unscaled second,
 * then fades the canvas group out. Init resets alpha and restarts the despawn timer so a pooled
 * instance can play again.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine.UI;
using DG;

public class CoolCatchText : MonoBehaviour
{
	public Image text;
	public float text_overshoot;

	public void Init()
	{
		GetComponent<DelayedDespawner>().Init();
		GetComponent<CanvasGroup>().alpha = 1;
		StartCoroutine( Appear() );
	}

	IEnumerator Appear()
	{
		// SetUpdate(true) runs the tween independent of Time.timeScale.
		text.GetComponent<RectTransform>()
			.DOScale( 0, 0.5f )
			.From()
			.SetEase( Ease.OutElastic, text_overshoot )
			.SetUpdate( true );
		yield return Util.WaitForUnscaledSeconds( 1 );
		GetComponent<CanvasGroup>()
			.DOFade( 0, 0.25f )
			.SetUpdate( true );
	}
}
