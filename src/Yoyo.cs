/*
 * Coordinates the yoyo's body, loop and string children. After one frame it finds them,
 * initialises the string, resets to checkpoint 0, applies the profile's equipped yoyo definition
 * and then listens for equip changes, unsubscribing on destroy. Reset and Explode drive play by
 * setting states on the body and loop state machines and by writing the target checkpoint or
 * explosion type to the body's Blackboard.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
public class Yoyo : MonoBehaviour {

  YoyoBody body;
  YoyoLoop loop;
  YoyoString rope;
  YoyoDef def;

  public delegate void OnResetFun(int checkpoint_idx);
  public event OnResetFun OnReset;

  // Use this for initialization
  IEnumerator Start () {

    // Delays the child lookups and Reset until the end of the first frame, after Start has run on
    // the other components in the scene.
    yield return new WaitForEndOfFrame();

    this.body = this.transform.FindChild("yoyo_body").GetComponent<YoyoBody>();
    this.loop = this.transform.FindChild("yoyo_loop").GetComponent<YoyoLoop>();
    this.rope = this.transform.FindChild("yoyo_string").GetComponent<YoyoString>();

    this.rope.Init();

    Reset();
    var root_go =  Util.GetRoot();
    var profile = Util.GetProfile();

    var equipped_yoyo_id = profile.GetEquippedYoyoID();
    
    if (equipped_yoyo_id != YoyoID.NONE) {
      SetDef(root_go.GetComponent<YoyoDefProvider>().Get(equipped_yoyo_id));  
    }

    profile.OnEquipYoyo += this.ProfileEquipListener;
  }

  void OnDestroy() {
    var profile = Util.GetProfile();
    if (profile != null) {
      Util.GetProfile().OnEquipYoyo -= this.ProfileEquipListener;
    }
  }

  public YoyoDef GetDef() {
    return this.def;
  }

  /// <summary>
  /// Needs Start to have filled body and loop, or these calls hit null fields. The loop and its
  /// string are activated only here.
  /// </summary>
  public void SetDef(YoyoDef def) {
    this.def = def;
    this.body.InitDef(def);
    this.loop.yoyo_string.gameObject.SetActive(true);
    this.loop.gameObject.SetActive(true);
    
  }

  public YoyoBody GetBody(){
    var body = this.transform.FindChild("yoyo_body");
    if (!body) {
      throw new System.Exception("No body attached to yoyo object");
    }
    return body.GetComponent<YoyoBody>();
  }

  public Vector3 initial_loop_pos;
  public Vector3 initial_body_pos;
  
  public void Reset(int checkpoint_idx = 0, System.Action on_complete = null){
    
    // Clear all tweens from the actual yoyo (as opposed to the StateMachine)
    
    this.body.transform.DOComplete();
    
    var world = this.body.world;
    var checkpoint_we_want_to_spawn_at = world.checkpoints[checkpoint_idx];

    this.body.GetComponent<Blackboard>().Set<WorldObject>("checkpoint_to_spawn_at", checkpoint_we_want_to_spawn_at);
    
    this.body.GetComponent<StateMachine>().SetState<YoyoBodyStates.PreSpin>();
    this.loop.GetComponent<StateMachine>().SetState<YoyoLoopStates.Undeployed>();


    var root_go = Util.GetRoot();
    // OnReset and on_complete fire one frame's duration after the new states are set:
    // 1/targetFrameRate seconds, about 0.0167 s at 60.
    root_go.GetComponent<FunctionScheduler>().CallDelayed(()=>{

      Util.CallIfNotNull(this.OnReset, checkpoint_idx);
      Util.CallIfNotNull(on_complete);

    }, 1f / Application.targetFrameRate);
  }

  public void Explode(ExplosionType type = ExplosionType.NONE_SPECIFIED){
    // Ignored while the body is already exploding, so repeated calls neither overwrite the
    // requested type nor restart the state.
    if (this.body.GetComponent<StateMachine>().GetCurrentStateName() != YoyoBodyStates.Explode.state_name) {
      this.body.GetComponent<Blackboard>().Set<ExplosionType>("requested_explosion_type", type);
      Util.time_scale = 1f;
      this.loop.GetComponent<StateMachine>().SetState<YoyoLoopStates.Loose>();
      this.body.GetComponent<StateMachine>().SetState<YoyoBodyStates.Explode>();  
    }
    
  }

  void ProfileEquipListener(YoyoID id) {
    this.SetDef(Util.GetRoot().GetComponent<YoyoDefProvider>().Get(id));
  }
}
