/*
 * Moves and presents the yoyo body. Per-frame hooks keep it on screen, set the sound pitch from
 * its speed, bounce it off the screen edges and explode it when it falls onto the highest active
 * checkpoint. Triggers are forwarded to the current StateMachine state, and most checks compare
 * state names with YoyoBodyStates. Other methods manage the pooled aura and explosion objects,
 * per-definition animators, particle bursts, a scale bounce, spin speed, launch quality, home
 * position and altitude. Start must run before InitDef or Squirt, because both read root_go.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using Lean;

public class YoyoBody : MonoBehaviour {

  public Vector2 gravity = new Vector2(0, -4f);
  public Vector2 velocity;
  public Vector2 turbo;
  public float propulsion;
  public float remaining_propulsion_time;
  public Camera cam;
  public bool is_flying;
  public bool is_catching;

  public bool is_dropped;

  public bool is_launching = true;
  public int launch_idx = -1;
  public float initial_launch_time = -1f;

  public bool is_boosting;
  public bool is_steering;
  public bool is_gold_buffed;

  public bool has_achieved_minimum;

  public float catch_height;
  public int times_caught;

  public float last_launch_vel;
  public float last_launch_quality;
  public int last_launch_rot_dir;

  public float last_altitude_reached;
  public float abs_last_altitude_reached;

  public int last_bump_direction;
  public float last_bump_time = -1f;

  public float yoyo_radius;

  public GameObject yoyo_loop;
  public YoyoString yoyo_string;

  public World world;
  public Canvas gui_canvas;

  public GameObject aura_prefab;
  public GameObject aura_large_prefab;

  public GameObject trail_particle_fab;

  public GameObject catch_rating_spawner_fab;

  public GameObject bumper_fab;

  public GameObject speed_fx_prefab;
  public GameObject slow_fx_prefab;
  public GameObject fg_fx_prefab;

  public GameObject yoplosion_prefab;

  public GameObject relaunch_indicator_fab;

  private GameObject root_go;

  public GameObject fg_fx_go;
  public GameObject slow_fx_go;

  public GameObject explosion_go;

  private YoyoDef current_yoyo_def;

  private Aura aura;

  public delegate void OnExplodeFun();
  public OnExplodeFun OnExplode;

  public delegate void OnEnterZoneFun(int zone_id, int prior_zone_id);
  public event OnEnterZoneFun OnEnterZone;

  /// <summary>
  /// Id of the scale bounce that is currently allowed to set localScale. The static counter gives
  /// each new bounce a higher id, so an older coroutine can tell that it was replaced.
  /// </summary>
  public int cur_scale_bounce_id = -1;
  public static int next_scale_bounce_id = 0;

  /// <summary>
  /// True in every state except Explode, including when no state has been set yet.
  /// </summary>
  public bool is_alive { 
    get {
      return GetComponent<StateMachine>().GetCurrentStateName() != YoyoBodyStates.Explode.state_name;
    }
  }

  void Start() {
    this.root_go = Util.GetRoot();

    this.cam = Camera.main;

    // The collider radius is converted to world units by the root's x scale, because the edge
    // clamping and the checkpoint test work in world space.
    this.yoyo_radius = GetComponent<CircleCollider2D>().radius * root_go.transform.lossyScale.x;

    this.fg_fx_go = LeanPool.Spawn(fg_fx_prefab);
    this.fg_fx_go.transform.SetParent(root_go.transform, false);
    this.fg_fx_go.GetComponent<fgFX>().Reset();
    this.fg_fx_go.GetComponent<AbsoluteFollower>().to_follow = Camera.main.transform;

    // Spawning and immediately despawning each prefab fills its LeanPool ahead of time, so later
    // spawns reuse an instance.
    var pre_cached_slow_go = LeanPool.Spawn(this.slow_fx_prefab);
    LeanPool.Despawn(pre_cached_slow_go, 0f);

    var pre_cached_aura_go = LeanPool.Spawn(this.aura_prefab);
    LeanPool.Despawn(pre_cached_aura_go, 0f);
    pre_cached_aura_go = LeanPool.Spawn(this.aura_large_prefab);
    LeanPool.Despawn(pre_cached_aura_go, 0f);
  }

  void Update(){
    // clip the yoyo's x on edges
    if (!is_launching && !is_dropped && GetComponent<StateMachine>().GetCurrentStateName() != "Misfire") {
      // Viewport x of -0.1 and 1.1 lie a tenth of a screen past each edge, so the clamp lets the
      // body go slightly off screen. These limits are wider than the bump edges used in
      // FixedUpdate.
      var left_edge_viewport_pos = cam.ViewportToScreenPoint(new Vector3(-0.1f, 0f, 0f));
      var left_edge_world_pos = cam.ScreenToWorldPoint(left_edge_viewport_pos);
      var right_edge_viewport_pos = cam.ViewportToScreenPoint(new Vector3(1.1f, 0f, 0f));
      var right_edge_world_pos = cam.ScreenToWorldPoint(right_edge_viewport_pos);
      transform.position = new Vector3(Mathf.Clamp(transform.position.x, left_edge_world_pos.x+yoyo_radius, right_edge_world_pos.x-this.yoyo_radius), transform.position.y, transform.position.z);  
    }
    
    var sm = this.GetComponent<StateMachine>();
    var state_name = sm.GetCurrentStateName();
    if (state_name != YoyoBodyStates.Relaunch.state_name) {
      // adjust pitch based on how fast the body is moving.  The faster it moves, the more the pitch goes *up*
      var yoyo_vel = GetComponent<InferredVelocity>().GetInferredVelocity();
      // Pitch runs from 0.8 at rest up to 1.0. A speed of 20 gives 400/1000 = 0.4, so the pitch is
      // 0.88. Any speed above about 31.6 (squared speed 1000) is capped at 1.0.
      GetComponent<AudioSource>().pitch = 0.8f + 0.2f * Mathf.Min(1f, yoyo_vel.sqrMagnitude / 1000f);
    }
	}

  void LateUpdate() {
    string cur_state_name = this.GetComponent<StateMachine>().GetCurrentStateName();
    // The crash check runs only when a state is set, it is none of the five listed, the game is
    // not paused and the body is not moving up.
    if (cur_state_name.Length > 0 && 
      cur_state_name != YoyoBodyStates.Spin.state_name &&
      cur_state_name != YoyoBodyStates.PreSpin.state_name &&
      cur_state_name != YoyoBodyStates.Nothing.state_name &&
      cur_state_name != YoyoBodyStates.Relaunch.state_name &&
      cur_state_name != YoyoBodyStates.Explode.state_name &&
      !Util.is_paused && 
      this.velocity.y <= 0f) 
    {
      var highest_checkpoint = world.FindHighestActiveCheckpoint();
      if (highest_checkpoint.go != null) {
        // Falling to or below the highest active checkpoint's position plus one radius counts as a
        // crash, and the time scale is restored before exploding.
        if (transform.position.y <= highest_checkpoint.go.transform.position.y + yoyo_radius) {
          Util.time_scale = 1f;
          GetComponentInParent<Yoyo>().Explode(ExplosionType.NONE_SPECIFIED);
        }      
      }
    }
  }

  void FixedUpdate(){
    // Uses the exact screen edges at viewport 0 and 1, unlike the wider margins in Update.
    var left_edge_viewport_pos = cam.ViewportToScreenPoint(new Vector3(-0f, 0f, 0f));
    var left_edge_world_pos = cam.ScreenToWorldPoint(left_edge_viewport_pos);
    var right_edge_viewport_pos = cam.ViewportToScreenPoint(new Vector3(1f, 0f, 0f));
    var right_edge_world_pos = cam.ScreenToWorldPoint(right_edge_viewport_pos);

    Vector2 cur_vel = velocity;

    var bump_force = Vector2.zero;

    float min_time_between_bumps = 0.125f;

    if (!is_launching && GetComponent<StateMachine>().GetCurrentStateName() != "Misfire") {
      // also handle the "bump" he takes when he hits the left edge
      if (GetComponent<CircleCollider2D>().OverlapPoint(new Vector2(left_edge_world_pos.x, transform.position.y))) {
        bump_force.x = 1f;
        // last_bump_time is refreshed on every fixed step while the body touches an edge. A new
        // bumper effect therefore appears only after at least 0.125 s without contact.
        if (Time.time - last_bump_time > min_time_between_bumps) {
          var bumper_go = GameObject.Instantiate(bumper_fab);
          bumper_go.transform.SetParent(gui_canvas.transform, false);
        }
      } else if (GetComponent<CircleCollider2D>().OverlapPoint(new Vector2(right_edge_world_pos.x, transform.position.y))) {
        bump_force.x = -1f;
        if (Time.time - last_bump_time > min_time_between_bumps) {
          var bumper_go = GameObject.Instantiate(bumper_fab);
          bumper_go.transform.SetParent(gui_canvas.transform, false);
          bumper_go.GetComponent<ScreenSideBumper>().SetIsLeft(false);
        }
      }

      if (bump_force != Vector2.zero) {
        // The horizontal speed is sent back toward the screen, with a floor of 1.5. Hitting the
        // left edge at vx = -0.4 gives 1.5, and at vx = -3 gives 3. The vertical velocity is kept.
        var new_vel_x = bump_force.x * Mathf.Abs(cur_vel.x) * 1f;
        if (Mathf.Abs(new_vel_x) < 1.5f) {   // make sure to add in min bump to allow a bounce-off the walls
          new_vel_x = bump_force.x * 1.5f;
        }
        velocity = new Vector2(new_vel_x, cur_vel.y);
        last_bump_time = Time.time;
        last_bump_direction = (int)bump_force.x;
      }
    }
  }

  void OnDestroy() {
    if (fg_fx_go != null) {
      LeanPool.Despawn(fg_fx_go, 0f);
    }
  }

  public void SetAura() {

    // Every id other than HELICOPTER, NONE included, uses the normal aura prefab. This needs
    // InitDef to have set current_yoyo_def.
    var fab_to_use = (this.current_yoyo_def.id == YoyoID.NONE || this.current_yoyo_def.id != YoyoID.HELICOPTER) ? this.aura_prefab : this.aura_large_prefab;
    var aura_go = LeanPool.Spawn (fab_to_use);
    this.aura = aura_go.GetComponent<Aura>();
    this.aura.Init();
    this.aura.transform.SetParent(transform, false);
  }

  public bool HasAura() {
    // Checks activeInHierarchy as well as null, because a despawned aura stays referenced while it
    // sits inactive in the pool.
    return this.aura != null && this.aura.gameObject.activeInHierarchy;
  }

  public void UnsetAura(bool is_instant = false) {
    if (this.aura == null || !this.aura.gameObject.activeInHierarchy) {
      return;
    }
    this.aura.PrettyDespawn(is_instant);
  }

  public void ClearExplosion() {

    if (this.explosion_go == null || !this.explosion_go.activeInHierarchy) {
      return;
    }
    LeanPool.Despawn(this.explosion_go, 0f);
  }

  public void InitDef(YoyoDef def) {

    this.current_yoyo_def = def;

    var animator_provider = root_go.GetComponent<RuntimeAnimatorControllerProvider>();
    // Controllers are looked up by the lowercase name of the definition's id. When none is found,
    // the current controller stays.
    var yoyo_animator = animator_provider.Find(def.id.ToString().ToLower());
    if (yoyo_animator != null) {
      GetComponent<Animator>().runtimeAnimatorController = yoyo_animator;
    }

    // An active aura is replaced instantly, so that its prefab matches the new definition.
    if (HasAura()) {
      this.UnsetAura(true);  // instant
      this.SetAura();
    }
  }

  public void Squirt(bool do_attach, Vector2 initial_vel){
    
    var animator_provider = root_go.GetComponent<RuntimeAnimatorControllerProvider>();
    var parent_yoyo = this.transform.parent.GetComponent<Yoyo>();
    var def = parent_yoyo.GetDef();

    // no particles for this yoyo
    if (def.num_particles <= 0) {
      return;
    }

    // create random num of particles
    for (int i=0; i<UnityEngine.Random.Range(5,7); i++){
      // Picks one of the definition's particle animators at random, with an index from 0 to
      // num_particles - 1.
      var yoyo_particle_animator = animator_provider.Find(def.id.ToString().ToLower() + "_particle_" + UnityEngine.Random.Range(0, def.num_particles));
    
      if (yoyo_particle_animator != null) {
        var trail_go = Instantiate (trail_particle_fab);
        trail_go.GetComponent<Animator>().runtimeAnimatorController = yoyo_particle_animator;
        
        if (do_attach) {
          trail_go.transform.SetParent (transform, false);
        } else {
          trail_go.transform.SetParent (Util.GetSceneRoot().transform, false);
          trail_go.transform.position = transform.position;
        }

        // An angle of 45° to 135° aims the particle upward, within 45° of vertical, at a speed of
        // 1 to 2. The given initial velocity is then added.
        var angle = UnityEngine.Random.Range(45f, 135f);
        var particle_vel = Quaternion.Euler (0, 0, angle) * Vector2.right * UnityEngine.Random.Range(1f, 2f);
        particle_vel += (Vector3)initial_vel;

        trail_go.GetComponent<YoyoTrailParticle>().Init(particle_vel);
      }
    }


  }

  public void Squirt() {
    this.Squirt(true, Vector2.zero);
  }

  public void ScaleBounce(float duration = 0.25f) {
    StartCoroutine("DoScaleBounce", duration);
  }

  private IEnumerator DoScaleBounce(float duration) {

    // Starting a bounce claims a new id. Any earlier coroutine sees the mismatch, leaves its loop
    // and does not touch the scale.
    var scale_bounce_id = YoyoBody.next_scale_bounce_id++;
    this.cur_scale_bounce_id = scale_bounce_id;


    var zoom_start_time = Time.time;
    var start_scale = Vector3.one;

    // Example with duration 0.25: at 0.1 s, t = 0.4, the lerp factor is 0.8 and the scale is 1.1.
    // The scale peaks at 1.125 at 0.125 s, then returns toward 1.
    while (Time.time - zoom_start_time < duration && cur_scale_bounce_id == scale_bounce_id) {

      var t = (Time.time - zoom_start_time) / duration;
      if (t < 0.5f) {
        // Scale Up
        transform.localScale = Vector3.Lerp(start_scale, start_scale*1.125f, t*2f);
      } else {
        // Scale Down
        transform.localScale = Vector3.Lerp(start_scale*1.125f, start_scale, (t-0.5f)*2f);
      }

      // The scale updates about every 0.064 s rather than every frame, so the last step can stop
      // short of 1. The reset below snaps it back.
      yield return new WaitForSeconds(0.064f);
    }

    if (cur_scale_bounce_id == scale_bounce_id) {
      transform.localScale = start_scale;
    }
  }

  public void OnTriggerEnter2D(Collider2D coll){
    var sm = GetComponent<StateMachine>();
    if (sm.GetCurrentStateName() != string.Empty) {
      sm.GetState().OnTriggerEnter2D(coll);  
    }
  }

  public void OnTriggerStay2D(Collider2D coll){
    var sm = GetComponent<StateMachine>();
    if (sm.GetCurrentStateName() != string.Empty) {
      sm.GetState().OnTriggerStay2D(coll);  
    }
  }

  public float GetHeight() {
    // Grows with the square of y: y = 30 gives 900 / 10 / 30 = 3.
    return transform.position.y*transform.position.y / 10f / 30f;
  }


  // returns a range 
  public float GetProjectedLaunchQuality() {
    var relative_pos = transform.position - new Vector3(yoyo_loop.transform.position.x, yoyo_loop.transform.position.y, 0);
    // Signed angle from +x to the body as seen from the loop. The target angle is 180° when
    // last_launch_rot_dir is -1, and 0° otherwise.
    var angle = Util.AngleSigned(new Vector3(1, 0, 0), relative_pos, Vector3.forward);

    var target_angle = 0f;
    if(last_launch_rot_dir == -1f) {
      target_angle = 180;
    }
    // Quality drops by 1 for every 90° off target and can go below 0. With target 180 and angle
    // -170, the result is 1 - |-170 + 180|/90 ≈ 0.89. An angle of 0 with target 0 gives 1.
    var quality = 1f - (Mathf.Abs(angle - Mathf.Sign(angle)*target_angle)/90f);
    return quality;
  }


  public void SetSpinSpeed(SpinSpeed speed) {

    var animator = GetComponent<Animator>();


    // Any other speed value plays an empty state name with a multiplier of 0.
    float speed_multi = 0f;
    string next_state = string.Empty;
    if (speed == SpinSpeed.SLOW) {
      speed_multi = 2.0f;
      next_state = "normal";
    } else if (speed == SpinSpeed.FAST) {
      speed_multi = 4.0f;
      next_state = "smear";
    }


    // Carrying the normalized time over keeps the spin phase continuous when switching between the
    // normal and smear animations.
    var prev_anim_time = animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
    animator.Play(next_state, 0, prev_anim_time);
    animator.SetFloat("spin_speed_multi", speed_multi);
  }

  public Vector3 GetHomePos() {
    
    // always make the home position on the layer the target position is at
    var cam_bottom = Camera.main.GetComponentInParent<CameraController>().GetUsableViewBottom();
    var root_go = Util.GetRoot();
    var root_scale = root_go.transform.lossyScale.x;
    WorldObject cp_we_want_to_spawn_at = null;
    // Falls back to the first checkpoint when the Blackboard has no spawn checkpoint. Yoyo.Reset
    // sets this key.
    if (this.GetComponent<Blackboard>().Has("checkpoint_to_spawn_at")) {
      cp_we_want_to_spawn_at = this.GetComponentInParent<Blackboard>().Get<WorldObject>("checkpoint_to_spawn_at");
    } else {
      cp_we_want_to_spawn_at = world.checkpoints[0];
    }


    float y = 0f;
    if (cp_we_want_to_spawn_at != null) {
      // Takes the checkpoint's height above the usable camera bottom plus 1/16, moves it from the
      // checkpoint's layer to layer 0 and scales it by the root. A null checkpoint leaves y at 0.
      y = World.LayerToLayerTransform(cp_we_want_to_spawn_at.layer, 0, cp_we_want_to_spawn_at.position.y-cam_bottom + 1f/16f) * root_scale;
    }

    return new Vector3(0f, y, yoyo_loop.transform.position.z);
  }

  public float GetCurrentAltitude(){
    // The unscaled y, offset by the first checkpoint's y minus the radius.
    return (transform.position.y / root_go.transform.lossyScale.x) + (world.checkpoints[0].position.y - this.yoyo_radius);
  }

  public float GetAbsoluteAltitude(){	// you can have negative altitudes when your yoyo falls BELOW the initial start yoyo location
    var checkpoint_index = -1;
    // The same unscaled y, offset by a fixed -1 instead of a checkpoint position.
    return (transform.position.y / root_go.transform.lossyScale.x) + (checkpoint_index - this.yoyo_radius);
  }
}
