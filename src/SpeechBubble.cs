/*
 * Pooled bubble that fades out before returning to the pool. When it is spawned again, it stops
 * any leftover fade and restores full opacity.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Lean;

public class SpeechBubble : MonoBehaviour {
	void OnSpawn () {
		GetComponent<CanvasGroup>().DOKill();
		GetComponent<CanvasGroup>().alpha = 1;
	}

	public void PrettyDespawn () {
		GetComponent<CanvasGroup>().DOFade(0, 0.25f).SetUpdate(true).OnComplete( () => {
			LeanPool.Despawn(gameObject);
		});
	}
}
