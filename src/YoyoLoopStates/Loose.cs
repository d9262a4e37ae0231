/*
 * Lets the string fall freely. Start re-enables integration, removes both pins and marks them
 * unset, and sets a weaker gravity of -4 times the root scale. After each verlet step the loop is
 * placed relative to the next node, and OnDestroy unsubscribes.
 */
using UnityEngine;

namespace YoyoLoopStates {
  public class Loose : State {
    YoyoLoop loop;
    GameObject root_go;
    VerletSystem verlet;
    private void Start () {
			loop = gameObject.GetComponentInParent<YoyoLoop>();
      root_go = Util.GetRoot();
      verlet = loop.yoyo_string.verlet;
			verlet.EnableIntegration(true, false);
      verlet.RemovePinConstraint(loop.body_constraint_idx);
      verlet.RemovePinConstraint(loop.constraint_idx);
      loop.constraint_idx = -1;
      loop.body_constraint_idx = -1;
      verlet.gravity = new Vector2(0, -4 * root_go.transform.lossyScale.x);
      verlet.OnAfterStep += AfterStepListener;
    }
    private void AfterStepListener() {
      loop.PositionRelativeToNextNode(false);
    }
    private void OnDestroy() {
      if (verlet != null) verlet.OnAfterStep -= AfterStepListener;
    }
  }
}
