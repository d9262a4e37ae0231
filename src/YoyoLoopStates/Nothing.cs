/*
 * Empty loop state whose Start does nothing, adding no behaviour.
 */
namespace YoyoLoopStates {
  public class Nothing : State {
    private void Start () {}
  }
}
