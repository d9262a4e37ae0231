/*
 * Plays a one-shot celebration popup. Init hides the three splats and the text, restores full
 * alpha, initializes the despawner, then starts DoAnimation. The coroutine pops the splats in one
 * after another, springs the text in and fades the whole group out. Every tween and wait runs on
 * unscaled time, so it plays at normal speed even when the game is paused or slowed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class AwesomeCatchText : MonoBehaviour
{
    public Image splat_0;
    public Image splat_1;
    public Image splat_2;
    public Image text;
    public float text_overshoot = 1.7f;
    public CanvasGroup canvas_group;


    /// <summary>
    /// Call this on each reuse, because the last run leaves the group faded to zero alpha and the
    /// images enabled.
    /// </summary>
    public void Init()
    {
        splat_0.enabled = false;
        splat_1.enabled = false;
        splat_2.enabled = false;
        text.enabled = false;
        canvas_group.alpha = 1f;

        GetComponent<DelayedDespawner>().Init();
        StartCoroutine(DoAnimation());
    }


    IEnumerator DoAnimation()
    {
        splat_0.enabled = true;
        // From() makes the splat start at double size and shrink to its authored scale over about
        // 0.06 seconds.
        splat_0.GetComponent<RectTransform>().DOScale(2f, 0.0575f).From().SetUpdate(true);
        yield return Util.WaitForUnscaledSeconds(0.05f);

        splat_1.enabled = true;
        splat_1.GetComponent<RectTransform>().DOScale(2f, 0.0575f).From().SetUpdate(true);
        yield return Util.WaitForUnscaledSeconds(0.05f);

        splat_2.enabled = true;
        splat_2.GetComponent<RectTransform>().DOScale(2f, 0.0575f).From().SetUpdate(true);

        text.enabled = true;
        // Scales from zero up to its authored size, with text_overshoot passed as the elastic
        // ease's overshoot parameter.
        text.GetComponent<RectTransform>().DOScale(0f, 0.5f).From().SetEase(Ease.OutElastic, text_overshoot).SetUpdate(true);

        yield return Util.WaitForUnscaledSeconds(1f);
        canvas_group.DOFade(0f, 0.25f).SetUpdate(true);

    }

}
