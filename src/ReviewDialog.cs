/*
 * Runs a two-step review prompt. Yes on the first step swaps to the second panel, and yes there
 * opens the app's store page. Every answer is recorded through the analytics call with the step
 * index 0 or 1, and each no closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReviewDialog : MonoBehaviour {

    public RectTransform step_1;
    public RectTransform step_2;

    private Dialog dialog;

    // Use this for initialization
    void Start () {
        dialog = GetComponent<Dialog>();
        step_1.FindChild("no_button").GetComponent<PPButton>().onClick.AddListener(() => {
            BRARELORAnalytics.ReviewPleaResponse(false, 0);
            dialog.Close();
        });
        step_1.FindChild("yes_button").GetComponent<PPButton>().onClick.AddListener(() => {
            BRARELORAnalytics.ReviewPleaResponse(true, 0);
            step_1.gameObject.SetActive(false);
            step_2.gameObject.SetActive(true);
        });

        step_2.FindChild("no_button").GetComponent<PPButton>().onClick.AddListener(() => {
            BRARELORAnalytics.ReviewPleaResponse(false, 1);
            dialog.Close();
        });
        step_2.FindChild("yes_button").GetComponent<PPButton>().onClick.AddListener(() => {
            BRARELORAnalytics.ReviewPleaResponse(true, 1);
            Application.OpenURL("market://details?id=com.lornevia.yototheyo");
            dialog.Close();
        });
    }
}
