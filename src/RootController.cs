/*
 * Sets app-wide frame, sleep and input settings at start and passes application pause and
 * share-completion messages on to the optional on_pause and on_share_completed delegates.
 */
using System;
using UnityEngine;

public class RootController : MonoBehaviour {

    public delegate void OnPauseFun(bool is_paused);
    public delegate void OnShareCompletedFun();

    public OnPauseFun on_pause;
    public OnShareCompletedFun on_share_completed;

    private void Start()
    {
        // vSync is turned off because Unity ignores targetFrameRate while vSyncCount is not 0.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 40;
        // -1 is Unity's SleepTimeout.NeverSleep, which keeps the screen awake.
        Screen.sleepTimeout = -1;
		Input.simulateMouseWithTouches = false;
        // The integer Random.Range excludes the upper bound, so the index is 0 to 8.
        PlayScreenOverlayMenu.last_fun_fact_idx = UnityEngine.Random.Range(0, 9);
    }

    private void Update() {
    }
    
    public void ResetDemo() {
        GetComponent<SceneManager>().ChangeScene("main_menu", SceneTransition.VERTICAL_SHUTTER_TRANSITION);
    }

    private void OnApplicationPause(bool is_paused) {
        Util.CallIfNotNull(on_pause, is_paused);
    }

    private void OnSocialShareCompleted(string msg) {
        Util.CallIfNotNull(on_share_completed);
    }
}
