/*
 * Ties the string's tail to the flying yoyo. Start adds a tail pin at the yoyo's position if none
 * exists, FixedUpdate moves that pin onto the yoyo at each physics step, and after each verlet
 * step the loop is placed relative to the body.
 */
namespace YoyoLoopStates {
  public class Fly : State {
		YoyoBody yoyo;
    YoyoLoop loop;
		VerletSystem verlet;
		private void Start () {
			loop = gameObject.GetComponentInParent<YoyoLoop>();
			yoyo = loop.yoyo_body;
      yoyo.GetComponent<StateMachine>().OnChangeState += OnChangeStateListener;
      verlet = loop.yoyo_string.verlet;
			if (!(loop.body_constraint_idx != -1)) loop.body_constraint_idx = verlet.AddConstraint(new PinConstraint(loop.yoyo_string.GetTailParticle(), yoyo.transform.position));
      verlet.OnAfterStep += AfterStepListener;
		}
    private void AfterStepListener() {
      loop.PositionRelativeToBody();
    }
    private void FixedUpdate () {
      verlet.GetPinConstraint(loop.body_constraint_idx).pos = yoyo.transform.position;
    }
    private void OnDestroy() {
      if (yoyo == null) return;
      yoyo.GetComponent<StateMachine>().OnChangeState -= OnChangeStateListener;
      if (verlet == null) return;
      verlet.OnAfterStep -= AfterStepListener;
    }
    void OnChangeStateListener (string nv, string ov) {
    }
	}
}
