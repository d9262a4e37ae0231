/*
 * Drives one checkpoint platform. Init must run before Start, because Start's bounce tween reads
 * activator_go, which Init assigns. When the yoyo enters the activator's collider, rising and in
 * the "Fly" state, Activate plays the open and spin animations and sound. It then marks the
 * checkpoint active in its world data, resets the countdown, slows Util.time_scale and shows the
 * sprite trail. PostActivate later adds the trick and restores time, and on the final checkpoint
 * with social enabled, the elapsed run time is posted to a leaderboard.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class Checkpoint : MonoBehaviour {
  public Trick trick;
  public AudioClip paddle_spin_clip;
  public bool is_active;

  Sequence bounce_seq;
  Sequence slide_seq;

  GameObject paddle_go; // the go the handles the wobble + train
  GameObject activator_go; // the thing that collides
  Countdown countdown;
  TricksDisplay tricks_display;
  AudioPlayer audio_player;
  WorldObject wo;

  void Start() {
    bounce_seq = DOTween.Sequence();
    var activator = GetActivator();
    // The second target is computed from the starting y, so the activator loops between 0.01 above
    // and 0.01 below its rest height, half a second each way, until OnDestroy kills the sequence.
    bounce_seq.Append(activator.transform.DOLocalMoveY(activator.transform.localPosition.y + 0.01f, 0.5f));
    bounce_seq.Append(activator.transform.DOLocalMoveY(activator.transform.localPosition.y - 0.01f, 0.5f));
    bounce_seq.SetLoops(-1);
  }

  void OnDestroy() {
    bounce_seq.Kill();
  }

  public void Init(PlayScreen play_screen) {
    wo = GetComponent<WorldObjectRef>().wo;
    countdown = play_screen.countdown;
    tricks_display = play_screen.tricks_display;
    audio_player = Util.GetRoot().GetComponentInChildren<AudioPlayer>();
    activator_go = transform.GetChild(0).gameObject;
    paddle_go = activator_go.transform.FindChild("paddle").gameObject;
    // Places the paddle at its stored x as soon as references are resolved.
    SetPaddlePos(GetData().paddle_x);

    GetComponentInChildren<CircularYoyoCollider>().on_collision_begin += delegate(YoyoBody yoyo) {
      if (is_active) return;
      // Only triggers when the yoyo is not moving downward and is flying, so landing on the
      // platform from above does nothing.
      if (yoyo.velocity.y < 0 || yoyo.GetComponent<StateMachine>().GetCurrentStateName() != "Fly") return;
      Activate(false);
      // Passing through a checkpoint resets the countdown to 120.
      countdown.SetTime(120f);
      yoyo.Squirt();

      // if this is the final checkpoint and we can post social, let's post a score
      if (Util.GetProfile().IsSocialEnabled()) {
        // The final checkpoint is the last entry in the world's checkpoint list, matched by its
        // data idx.
        if (((CheckpointData) yoyo.world.checkpoints[yoyo.world.checkpoints.Count - 1].data).idx == GetData().idx) {
          float ms_per_second = 1000f;
          // Unscaled time since the first launch, in milliseconds. For example, 83.5 s gives
          // 83500.
          int elapsed_ms = (int) ((Time.unscaledTime - yoyo.initial_launch_time) * ms_per_second);

          Util.GetRoot().GetComponent<PPSocial>().PostLeaderboardScore(elapsed_ms, "time_to_final_platform");
        }
      }
    };
  }

  void Update() {
    var data = GetData();
    // Slider checkpoints re-read paddle_x every frame, so changes to their data move the paddle.
    if (data.is_slider) { 
      SetPaddlePos(data.paddle_x);
    }
  }

  public void Activate(bool is_faux = false) {
    GetComponent<Animator>().SetTrigger("open");
    GetComponent<Animator>().ResetTrigger("collapse");
    paddle_go.GetComponent<Animator>().SetTrigger("spin");
    audio_player.Play(paddle_spin_clip, 1f, ChannelNames.unaffected);
    // A faux activation plays the visuals only and leaves is_active, time scale and world data
    // untouched.
    if (is_faux) return;   // faux checkpoints are just for using in the editor, quit here

    is_active = true;
    Util.GetYoyoBody().GetComponent<SpriteTrail>().enabled = true;
    // Game time is slowed until PostActivate restores 1 about 1.5 s of WaitForSeconds later.
    Util.time_scale = 0.05f;
    UpdateWorldObject();
    StartCoroutine("PostActivate");

  }

  IEnumerator PostActivate() {
    // The trick is added 0.5 s in, and the trail and time scale are reset after a further 1 s.
    yield return new WaitForSeconds(0.5f);
    tricks_display.AddTrick(trick);

    yield return new WaitForSeconds(1f);
    Util.GetYoyoBody().GetComponent<SpriteTrail>().enabled = false;
    Util.time_scale = 1f;
  }

  /// <summary>
  /// Each trigger set here also clears its opposite, because Animator triggers stay set until
  /// consumed and a stale one could fire later.
  /// </summary>
  public void SetActive(bool is_active) { 
    this.is_active = is_active;
    if (is_active) { 
      paddle_go.GetComponent<Animator>().SetTrigger("activated");
      paddle_go.GetComponent<Animator>().ResetTrigger("unactivated");
      GetComponent<Animator>().SetTrigger("open");
      GetComponent<Animator>().ResetTrigger("collapse");
    } else { 
      paddle_go.GetComponent<Animator>().SetTrigger("unactivated");
      paddle_go.GetComponent<Animator>().ResetTrigger("activated");
      GetComponent<Animator>().SetTrigger("collapse");
      GetComponent<Animator>().ResetTrigger("open");
    }
  }

  public Transform GetActivator() { 
    return activator_go.transform;
  }

  public Transform GetPaddle() { 
    return paddle_go.transform;
  }

  void SetPaddlePos(float x) { 
    var paddle = GetPaddle();
    var activator = GetActivator();
    // Offsets the activator so that its x plus the paddle's local x equals the requested x. For
    // example, x 0.3 with paddle local x 0.1 gives an activator x of 0.2.
    activator.localPosition = new Vector3(x - paddle.localPosition.x, activator.localPosition.y, activator.localPosition.z);
  }

  // marks this checkpoint inactive and stops any slide
  public void Reset() { 
    is_active = false;
    if (slide_seq != null) { 
      slide_seq.Kill();
    }
  }

  void UpdateWorldObject() {  
    WorldObjectRef wor = GetComponent<WorldObjectRef>();
    // Returns without change when there is no world object reference, object or data.
    if (wor == null || wor.wo == null || wor.wo.data == null) return;
    CheckpointData data = (CheckpointData) wor.wo.data;
    data.is_active = is_active;
    // Writing data back stores the change whether CheckpointData is a class or a struct.
    GetComponent<WorldObjectRef>().wo.data = data;
  }

  CheckpointData GetData() { 
    return (CheckpointData) wo.data;
  }
}
