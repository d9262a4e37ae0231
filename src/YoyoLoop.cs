/*
 * Positions and orients the loop sprite at the head of the yoyo string, picking one sprite from a
 * ring of directional sprites by the angle toward either the yoyo body or the next string
 * particle. Pointer events arrive through PPTouchKit, registered in Start and removed in
 * OnDestroy, and go to whichever state the attached StateMachine holds.
 */
using System.Collections.Generic;

using UnityEngine;

public class YoyoLoop : MonoBehaviour {

    public delegate void OnGrabFunction();

    public Camera main_camera;
    public AudioProvider audio_provider;
    public YoyoBody yoyo_body;
    public YoyoString yoyo_string;
    public GameObject diminishing_circle_fab;
    public int constraint_idx = -1;
    public List<Sprite> sprites;

    public AudioClip catch_sound;
    public AudioClip catch_sound_0;
    public AudioClip catch_sound_1;
    public AudioClip catch_sound_2;

    public bool is_held;
    public int body_constraint_idx = -1;

    public bool can_interact = true;
    public OnGrabFunction on_grab;
    public TKTouch touch;

    StateMachine state_machine;

    void Start() {
        main_camera = Camera.main;

        state_machine = GetComponent<StateMachine>();

        PPTouchKit.RegisterForEvents(gameObject);
    }

    void OnDestroy() {
        PPTouchKit.UnregisterForEvents(gameObject);
    }
	
	/// <summary>
	/// Places the loop at the head particle advanced by one fixed step of the given velocity.
	/// Vector3.Angle is unsigned, so when the body is to the right the angle becomes 360 minus
	/// itself, giving a full 0 to 360 range.
	/// </summary>
	public void PositionRelativeToBody(Vector2 velocity) {
        transform.position = yoyo_string.GetHeadParticle().pos + velocity * Time.fixedDeltaTime * Util.time_scale;
        Vector3 dir = (yoyo_body.transform.position - transform.position);
        float angle = Vector3.Angle(Vector3.up, dir);
        if (yoyo_body.transform.position.x > transform.position.x) {
            angle = 360 - angle;
        }
        
        GetComponent<SpriteRenderer>().sprite = sprites[RotToSpriteIdx(angle)];
    }

    public void PositionRelativeToBody() {
        PositionRelativeToBody(Vector2.zero);
    }

    /// <summary>
    /// Same angle rule, aimed at the particle after the head index; interpolate advances the
    /// position by one fixed step of the head's own velocity, also scaled by the root scale.
    /// </summary>
    public void PositionRelativeToNextNode(bool interpolate = false) {
        VerletSystem verlet = yoyo_string.verlet;

        transform.position = yoyo_string.GetHeadParticle().pos;
        if (interpolate) {
            transform.position += (Vector3) yoyo_string.GetHeadParticle().vel * Time.fixedDeltaTime * Util.time_scale * Util.GetRootScale();
        }

        VerletParticle next_particle = verlet.GetParticle((int) yoyo_string.string_indices.x + 1);

        Vector2 dir = (next_particle.pos - yoyo_string.GetHeadParticle().pos).normalized;
        float angle = Vector3.Angle(Vector3.up, dir);
        if (next_particle.pos.x > yoyo_string.GetHeadParticle().pos.x) {
            angle = 360 - angle;
        }
        
        GetComponent<SpriteRenderer>().sprite = sprites[RotToSpriteIdx(angle)];
    }

    void OnPointerDown(TKTouch touch) {
        if (!can_interact) return;

        State state = state_machine.GetState();
        state.OnPointerDown(touch);
    }

    void OnPointerDrag() {
        if (!can_interact) return;

        State state = state_machine.GetState();
        state.OnPointerDrag();
    }

    /// <summary>
    /// Unlike press and drag, releases are forwarded even when can_interact is false, so a state
    /// that saw a press still sees its release.
    /// </summary>
    void OnPointerUp(TKTouch touch) {
        State state = state_machine.GetState();
        state.OnPointerUp(touch);
    }

    /// <summary>
    /// Shifts by half a sprite's sector so each sprite is centred on its angle. With 8 sprites, 100
    /// becomes 122.5 and maps to index 2, while 350 becomes 372.5, then -12.5, and clamps to 0.
    /// </summary>
    int RotToSpriteIdx(float rot) {
        rot += 1f / sprites.Count * 360 * 0.5f;

        if (rot > 360) {
            rot = -rot + 360;
        }

        int idx = (int) (sprites.Count * (rot / 360));
        return Mathf.Clamp(idx, 0, sprites.Count - 1);
    }
}
