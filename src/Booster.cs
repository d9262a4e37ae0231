/*
 * Boosts the yoyo when it touches this object while it is in the "Fly" state and not already
 * boosting, at most once every two seconds. ApplyBoost stops any fall and slides the yoyo to this
 * object's x. It also shakes the camera, drops Util.time_scale to 0.01 and schedules
 * ReturnToNormal 0.5 later through FunctionScheduler. The yoyo field blocks a second boost until
 * ReturnToNormal calls Reset.
 */
using UnityEngine;
using DG.Tweening;

public class Booster : MonoBehaviour {
  public AudioClip boost_clip;
  public AudioPlayer audio_player;
  YoyoBody yoyo;
  float min_boost_interval = 2f;
  float last_boost_time = -1f;

  void Start() {
    audio_player = Util.GetRoot().GetComponent<AudioPlayer>();
    GetComponent<CircularYoyoCollider>().on_collision_begin += delegate(YoyoBody yoyo) {
      // A last_boost_time of -1 means no boost has happened yet, so the first touch always passes
      // the interval check.
      if (last_boost_time == -1 || last_boost_time + min_boost_interval < Time.time)
        if (!yoyo.is_boosting && yoyo.GetComponent<StateMachine>().GetCurrentStateName() == "Fly") { 
          ApplyBoost(yoyo);
          last_boost_time = Time.time;
        }
    };
  }

  public void Reset() {
    yoyo = null;
  }

  public void ApplyBoost(YoyoBody body) {
    // A boost already in progress ignores further calls until Reset clears the field.
    if (yoyo != null) return;
    yoyo = body;
    if (yoyo.velocity.y < 0) yoyo.velocity = new Vector2(yoyo.velocity.x, 0);
    yoyo.is_boosting = true;
    yoyo.turbo = new Vector2(yoyo.turbo.x, 16);
    yoyo.transform.DOMove(new Vector3(transform.position.x, yoyo.transform.position.y, yoyo.transform.position.z), 0.125f);
    Camera.main.GetComponentInParent<CameraController>().Shake(0.5f);
    Util.time_scale = 0.01f;
    // The local copy keeps the delayed callback tied to this body even after Reset sets the field
    // to null.
    var yoyo_closure = yoyo;
    Util.GetRoot().GetComponent<FunctionScheduler>().CallDelayed(delegate() { 
      ReturnToNormal(yoyo_closure);
    }, 0.5f);
    audio_player.Play(boost_clip, 0.25f, ChannelNames.affected);
    yoyo.Squirt();
    // The loop impulse pushes away from the head's side. A head to the right of the tail gives -1,
    // so the impulse is (-0.6, 0).
    int dir = yoyo.yoyo_string.GetHeadParticle().pos.x > yoyo.yoyo_string.GetTailParticle().pos.x ? -1 : 1;
    yoyo.yoyo_string.ApplyLoopImpulse(new Vector2(dir * 4f * 0.15f, 0));
  }

  void ReturnToNormal(YoyoBody yoyo) {
    Util.time_scale = 1f;
    yoyo.is_boosting = false;
    Reset();
  }
}
