/*
 * On click, plays the "gui_click_1" sound on the GUI channel through the root's AudioPlayer and
 * closes the assigned dialog.
 */
using UnityEngine;

public class CloseButton : MonoBehaviour {
  public Dialog dialog;

  void Start() {
    GameObject go = Util.GetRoot();
    var audio_player = go.GetComponent<AudioPlayer>();
    var provider = go.GetComponent<AudioProvider>();
    GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate() { 
      audio_player.Play(provider.Get("gui_click_1"), 1f, ChannelNames.gui);
      dialog.Close(); 
    });
  }
}
