/*
 * Resets the yoyo to rest at the loop: it stops audio, resets colour and sprite, restores normal
 * time and heavier gravity, clears the body pin and compresses the string. A press on the loop
 * starts the throw. It pins the string head to the touch point, re-enables integration, nudges the
 * string down, plays the deploy sound and hands the body to Spin and the loop to InitialLaunch.
 */
using UnityEngine;

namespace YoyoLoopStates {
  public class Undeployed : State {
		YoyoBody yoyo;
		YoyoString yoyo_string;
    YoyoLoop loop;
    GameObject root_go;
    VerletSystem verlet;
    private void Start () {
			loop = gameObject.GetComponentInParent<YoyoLoop>();
			yoyo = loop.yoyo_body;
			yoyo_string = loop.yoyo_string;
      root_go = Util.GetRoot();
      yoyo.has_achieved_minimum = false;
			yoyo.GetComponent<SpriteRenderer>().color = Color.white;
			yoyo.GetComponent<AudioSource>().Stop();
			loop.GetComponent<SpriteRenderer>().sprite = loop.sprites[8];
      Util.time_scale = 1;
      verlet = yoyo.yoyo_string.verlet;
			verlet.EnableIntegration(false, true);
      verlet.gravity = new Vector2(0, -8 * root_go.transform.lossyScale.x);
      // Puts the loop at a fixed offset from the yoyo, in its parent's space.
      loop.transform.localPosition = loop.transform.parent.InverseTransformPoint(yoyo.transform.position) + new Vector3(0.1f, 0.18f);
			loop.transform.rotation = Quaternion.Euler(0, 0, 0f);
      if (loop.body_constraint_idx != -1) {
        verlet.RemovePinConstraint(loop.body_constraint_idx);
        loop.body_constraint_idx = -1;
      }
      yoyo_string.Compress();
			loop.yoyo_string.GenerateMesh();
		}
    public override void OnPointerDown (TKTouch touch) {
			if (loop.is_held) return;
			loop.touch = touch;
      loop.is_held = true;

      // Pins to the first active touch, which is not necessarily the one passed in.
      Vector3 screen_world_pos = loop.main_camera.ScreenToWorldPoint(PPTouchKit.GetTouches()[0].position);

      verlet.EnableIntegration(true, true);
      if (loop.constraint_idx == -1) {
        loop.constraint_idx = verlet.AddConstraint(new PinConstraint(yoyo_string.GetHeadParticle(), screen_world_pos));
      }
      yoyo.GetComponent<Animator>().SetTrigger("deploy");

			yoyo.yoyo_string.ApplyImpulse(new Vector2(0, -0.25f*root_go.transform.lossyScale.x));
			root_go.GetComponent<AudioPlayer>().Play(loop.audio_provider.Get("yoyo_deploy_2"), 1, ChannelNames.affected);
			// The body's audio starts silent.
			yoyo.GetComponent<AudioSource>().volume = 0;
			yoyo.GetComponent<AudioSource>().Play();
      Util.CallIfNotNull(loop.on_grab);
			yoyo.GetComponent<StateMachine>().SetState<YoyoBodyStates.Spin>();
      loop.GetComponent<StateMachine>().SetState<InitialLaunch>();
    }
  }
}
