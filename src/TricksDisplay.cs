/*
 * Shows a detected trick as two pooled text objects that slide in from opposite sides: the trick
 * name, and below it the points it awards. The points themselves, with a sound, are added only
 * once the name's slide finishes and only if the yoyo is still on the same launch. Reset clears
 * the shown texts.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class TricksDisplay : MonoBehaviour
{
    public PointsStorage points_storage;
    public GameObject trick_text_prefab;
    public AudioClip trick_detected_sound;

    private GameObject root_go;

    void Start()
    {
        root_go = Util.GetRoot();
    }

    public void AddTrick(Trick trick)
    {
        // Any child still present means a trick is on screen, so a new one is ignored until those
        // texts are despawned or Reset clears them.
        if (transform.childCount > 0)
        {
            return;
        }

        GameObject text_go = Lean.LeanPool.Spawn(trick_text_prefab);
        text_go.GetComponent<TextMeshProUGUI>().text = trick.name;
        text_go.transform.SetParent(transform, false);
        // Starts the name one text-width to the left so the tween below slides it in to x = 0.
        text_go.GetComponent<RectTransform>().anchoredPosition = new Vector3(-(text_go.GetComponent<TextMeshProUGUI>().preferredWidth), GetComponent<RectTransform>().position.y);

        text_go.GetComponent<DelayedDespawner>().Init();
        text_go.GetComponent<DissolveUpText>().Reset();

        // Captured now so the completion callback can tell whether a new launch began during the
        // 0.45 second slide; if one did, no sound is played and no points are given.
        int awarded_launch_idx = Util.GetYoyoBody().launch_idx;
        RectTransform text_go_rect = text_go.GetComponent<RectTransform>();
        float text_tween_time = 0.45f;
        // SetUpdate(true) runs this tween on unscaled time, so the award still arrives when the
        // game's time scale is changed.
        text_go_rect.DOAnchorPosX(0, text_tween_time).SetEase(Ease.OutBack).SetUpdate(true).OnComplete(() =>
        {
            if (root_go == null || points_storage == null) { return; }
            if (awarded_launch_idx != Util.GetYoyoBody().launch_idx) { return; }
            root_go.GetComponent<AudioPlayer>().Play(trick_detected_sound, 0.13f, ChannelNames.affected);
            points_storage.AddPoints(trick.point_value);
        });

        float y_margin = 5;
        GameObject points_text_go = Lean.LeanPool.Spawn(trick_text_prefab);
        points_text_go.GetComponent<TextMeshProUGUI>().text = "+" + trick.point_value + " <sprite=\"tmpro_sprites\" index=0>";
        points_text_go.transform.SetParent(transform, false);
        // Places the points text below the name by half of each text's preferred height plus the 5
        // unit margin, starting one of its own widths to the right.
        points_text_go.GetComponent<RectTransform>().anchoredPosition = new Vector3(points_text_go.GetComponent<TextMeshProUGUI>().preferredWidth, GetComponent<RectTransform>().position.y - (text_go.GetComponent<TextMeshProUGUI>().preferredHeight) * 0.5f - (points_text_go.GetComponent<TextMeshProUGUI>().preferredHeight) * 0.5f - y_margin);

        points_text_go.GetComponent<DelayedDespawner>().Init();
        points_text_go.GetComponent<DissolveUpText>().Reset();
        points_text_go.GetComponent<RectTransform>().DOAnchorPosX(0, text_tween_time).SetEase(Ease.OutBack);
    }

    public void Reset()
    {
        Util.DestroyAllChildren(this.gameObject);
    }
}
