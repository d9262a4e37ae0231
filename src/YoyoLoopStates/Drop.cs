/*
 * Places the loop relative to the next string node after each verlet step, and unsubscribes on
 * destroy.
 */
namespace YoyoLoopStates {
  public class Drop : State {
    YoyoLoop loop;
    VerletSystem verlet;
    private void Start () {
			loop = gameObject.GetComponentInParent<YoyoLoop>();
      verlet = loop.yoyo_string.verlet;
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
