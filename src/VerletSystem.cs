/*
 * Simulates a string of particles in 2D with Verlet integration inside a Unity component. Each
 * FixedUpdate first shifts particles, pins and the bounds box by however far the transform moved.
 * It then integrates, if enabled, and relaxes constraints num_constraint_iterations times in the
 * order pins, rods, lines and optional world bounds. Finally it raises OnAfterStep and moves the
 * debug markers. InitializeString builds the particles and rods, and pin and line constraints are
 * added by id. Integration stays off until EnableIntegration, which by default resets old
 * positions so accumulated displacement is not read as velocity.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class VerletSystem : MonoBehaviour {
    public delegate void OnAfterStepFun();

    public event OnAfterStepFun OnAfterStep;
    /// <summary>
    /// Each pass can disturb what an earlier pass fixed, so more passes converge closer and make
    /// the rods stiffer.
    /// </summary>
    public int num_constraint_iterations = 4;
    /// <summary>
    /// Each iteration is a full step of the same length, and constraints run only once after all of
    /// them.
    /// </summary>
    public int integration_iterations = 1;
    public bool approximate_sqrts = false;
    public bool is_world_bounds_enabled = false;
    /// <summary>
    /// Used only when is_world_bounds_enabled is set. FixedUpdate shifts it with the transform.
    /// </summary>
    public AABB world_aabb;
    public bool is_integration_enabled = false;
    /// <summary>
    /// Copied into every movable particle at each integration step, replacing any per-particle
    /// acceleration.
    /// </summary>
    public Vector2 gravity = new Vector2(0, -4);

    /// <summary>
    /// Particle ids are list positions, as returned by InitializeString and used by GetParticle and
    /// the debug markers.
    /// </summary>
    private List<VerletParticle> particles = new List<VerletParticle>();
    private List<RodConstraint> rod_constraints = new List<RodConstraint>();
    /// <summary>
    /// Pin and line constraints both draw keys from next_constraint_idx, so an id names at most one
    /// constraint across both dictionaries.
    /// </summary>
    private Dictionary<int, LineConstraint> line_constraints = new Dictionary<int, LineConstraint>();
    public Dictionary<int, PinConstraint> pin_constraints = new Dictionary<int, PinConstraint>();
    /// <summary>
    /// Scaled step length, read in Start and then at the end of each Integrate, so a time scale
    /// change reaches the integrator one step late.
    /// </summary>
    private float last_frame_delta = 0.0f;
    private int frames_since_time_scale_change = 0;
    private bool debug_enabled = false;
    private int next_constraint_idx = 0;
    /// <summary>
    /// Transform position at the previous FixedUpdate, compared to detect movement.
    /// </summary>
    private Vector3 old_pos;

    void Start() {
        last_frame_delta = Time.fixedDeltaTime * Util.time_scale;
        old_pos = transform.position;
        Util.OnChangeTimeScale += this.OnChangeTimeScale;
    }

    void OnDestroy() {
        // Unsubscribes from the static event so it stops calling a destroyed component.
        Util.OnChangeTimeScale -= this.OnChangeTimeScale;
    }

    void Update() {
        if (Input.GetKeyDown("i")) {
            EnableIntegration(!is_integration_enabled);
        }
    }

    void FixedUpdate() {
        Vector3 pos = transform.position;
        // Moving the object carries the whole rope along. old_pos moves with pos so the jump is not
        // read as velocity on the next integration step, and the rope keeps its own motion.
        if (pos != old_pos) {
            Vector3 delta_pos = pos - old_pos;
            foreach (VerletParticle p in particles) {
                p.pos += (Vector2)delta_pos;
                p.old_pos += (Vector2)delta_pos;
            }
            foreach (KeyValuePair<int, PinConstraint> kvp in pin_constraints) {
                kvp.Value.pos += (Vector2)delta_pos;
            }
            world_aabb.bottom_left += (Vector2)delta_pos;
            world_aabb.top_right += (Vector2)delta_pos;
            old_pos = pos;
        }

        // Movement is applied first, then integration, then relaxation, so OnAfterStep listeners
        // see relaxed positions.
        if (is_integration_enabled) Integrate();
        SatisfyConstraints();
        Util.CallIfNotNull(OnAfterStep);
        UpdateDebugDrawing();
    }

    public int AddConstraint(PinConstraint constraint) {
        pin_constraints.Add(this.next_constraint_idx++, constraint);
        // The post-increment used the current counter as the key, and this returns that key. On a
        // fresh system this returns 0, and the next line constraint gets 1.
        return next_constraint_idx - 1;
    }

    public int AddLineConstraint(VerletParticle a, Vector2 pos, Vector2 dir) {
        LineConstraint lc = new LineConstraint();
        lc.a = a;
        lc.pos = pos;
        lc.dir = dir;
        line_constraints.Add(this.next_constraint_idx++, lc);
        return next_constraint_idx - 1;
    }

    public void RemoveLineConstraint(int idx) {
        // Unknown ids are ignored.
        if (!line_constraints.ContainsKey(idx)) return;
        line_constraints.Remove(idx);
    }

    public PinConstraint GetPinConstraint(int idx) {
        // A missing id throws here, whereas GetLineConstraint lets the dictionary throw
        // KeyNotFoundException.
        if (!pin_constraints.ContainsKey(idx))
            throw new Exception("Pin constraint not found for idx: " + idx);
        return pin_constraints[idx];
    }

    public void RemovePinConstraint(int idx) {
        // Dictionary.Remove returns false for a missing id, so removing an id twice does nothing.
        pin_constraints.Remove(idx);
    }

    public LineConstraint GetLineConstraint(int idx) {
        return line_constraints[idx];
    }

    public RodConstraint GetRodConstraint(int idx) {
        return rod_constraints[idx];
    }

    public VerletParticle GetParticle(int idx) {
        return particles[idx];
    }

    private void OnChangeTimeScale(float nv, float ov) {
        frames_since_time_scale_change = 0;
    }

    private void Integrate() {
        // This approach requires that Time.deltaTime remains constant (so not as appropriate for projection, etc.)
        for (int n = 0; n < integration_iterations; n++) {
            for (int i = 0; i < particles.Count; i++) {
                VerletParticle p = particles[i];
                if (p.mass == 0)
                    continue; // Neither me nor the gravity can move me ;)
                
                p.acceleration = this.gravity;
                float damping = 0.99f;
                // Position Verlet: the implied velocity pos minus old_pos is damped by 0.99, then
                // gravity times dt squared is added. With dt 0.02 and gravity (0, -4), that adds
                // (0, -0.0016) per step.
                Vector2 new_pos = p.pos + (damping * (p.pos - p.old_pos) + p.acceleration * Mathf.Pow(last_frame_delta, 2));
                // NOTE: Unity doc says it's incorrect to use deltaTime in fixedUpdate since it uses that delta implicitly
                p.old_vel = p.vel;
                // Central difference over two steps around the current pos. It uses unscaled
                // fixedDeltaTime whatever the time scale.
                p.vel = (new_pos - p.old_pos) / (2 * Time.fixedDeltaTime);
                // old_pos must take pos before pos is overwritten, or the next step loses its
                // implied velocity.
                p.old_pos = p.pos;
                p.pos = new_pos;
            }
        }
        last_frame_delta = Time.fixedDeltaTime * Util.time_scale;
        frames_since_time_scale_change++;
    }

    private void SatisfyConstraints() {
        // Pins come first in each pass, so rod corrections in the last pass can leave a pinned
        // particle with nonzero mass slightly off its pin.
        for (int i = 0; i < num_constraint_iterations; i++) {
            this.SatisfyPinConstraints();
            this.SatisfyRodConstraints();
            this.SatisfyLineConstraints();
            if (is_world_bounds_enabled) this.SatisfyWorldBoundsConstraint();
        }
    }

    private void SatisfyWorldBoundsConstraint() {
        for (int i = 0; i < particles.Count; i++) {
            VerletParticle p = particles[i];
            // Clamps each axis to the box independently.
            p.pos =
                new Vector2(Mathf.Clamp(p.pos.x, world_aabb.bottom_left.x, world_aabb.top_right.x),
                            Mathf.Clamp(p.pos.y, world_aabb.bottom_left.y, world_aabb.top_right.y));
        }
    }

    private void SatisfyRodConstraints() {
        if (approximate_sqrts) {
            for (int i = 0; i < rod_constraints.Count; i++) {
                RodConstraint c = rod_constraints[i];
                Vector2 delta = c.b.pos - c.a.pos;
                float delta_len = delta.sqrMagnitude;
                // Percentage by which to stretch/contract the rod
                if (c.max_length_only || (!c.max_length_only && delta_len > (c.distance * c.distance))) {
                    // Inverse mass weights the correction. Mass 0 gives 0, so that end never
                    // moves.
                    float im_a = (c.a.mass == 0) ? 0 : (1.0f / c.a.mass);
                    float im_b = (c.b.mass == 0) ? 0 : (1.0f / c.b.mass);
                    // This is an approximation: (1 / sqrt(x)) * x = sqrt(x) ~~ (1.5 - 0.5 * x)
                    delta *= c.distance * c.distance / (delta_len + c.distance * c.distance) - 0.5f;
                    c.a.pos -= delta * im_a;
                    c.b.pos += delta * im_b;
                }
            }
        } else {
            for (int i = 0; i < rod_constraints.Count; i++) {
                RodConstraint c = rod_constraints[i];
                Vector2 delta = c.b.pos - c.a.pos;
                float delta_len = delta.magnitude;
                // Percentage by which to stretch/contract the rod
                if (c.max_length_only || (!c.max_length_only && delta_len > c.distance)) {
                    float im_a = (c.a.mass == 0) ? 0 : (1.0f / c.a.mass);
                    float im_b = (c.b.mass == 0) ? 0 : (1.0f / c.b.mass);
                    // Splits the length error between the ends in proportion to inverse mass. With
                    // masses 1 and 1, distance 1 and length 1.5, diff is 0.5/3, so each end moves
                    // 0.25 inward and the length returns to 1.
                    float diff = (delta_len - c.distance) / (delta_len * (im_a + im_b));
                    c.a.pos += delta * diff * im_a;
                    c.b.pos -= delta * diff * im_b;
                }
            }
        }
    }

    private void SatisfyLineConstraints() {
        var it = line_constraints.GetEnumerator();
        while (it.MoveNext()) {
            LineConstraint c = it.Current.Value;
            Vector2 P = c.a.pos;
            Vector2 A = c.pos;
            Vector2 B = c.pos + c.dir;
            // Projects the particle onto the line through pos along dir, where t = dot(P - A, dir)
            // / dot(dir, dir). Pos (0,0), dir (1,0) and particle (3,2) give t = 3 and the point
            // (3,0). Mass is ignored.
            float t = ((P.x - A.x) * (B.x - A.x) + (P.y - A.y) * (B.y - A.y)) / ((B.x - A.x) * (B.x - A.x) + (B.y - A.y) * (B.y - A.y));
            Vector2 P_prime = new Vector2(A.x + t * (B.x - A.x), A.y + t * (B.y - A.y));
            c.a.pos = P_prime;
        }
    }

    private void SatisfyPinConstraints() {
        var it = pin_constraints.GetEnumerator();
        while (it.MoveNext()) {
            PinConstraint c = it.Current.Value;
            // Snaps the particle onto the pin whatever its mass.
            c.a.pos = c.pos;
        }
    }

    public Vector2 InitializeString(float length, int num_divisions) {
        Vector2 pos_offset = new Vector2(0, 0.86f);
        VerletParticle p1 = new VerletParticle(new Vector2(0, 0) + pos_offset, 5);
        int start_idx = particles.Count;
        particles.Add(p1);
        VerletParticle last_p = p1;
        // Length 2 with 4 divisions gives seg_length 0.5 and five particles at y 0.86, 0.36,
        // -0.14, -0.64 and -1.14. The two ends have mass 5.
        float seg_length = length / num_divisions;
        for (int i = 1; i < num_divisions; i++) {
            VerletParticle p = new VerletParticle(new Vector2(0, -i * seg_length) + pos_offset, 1);
            particles.Add(p);
            rod_constraints.Add(new RodConstraint(last_p, p, seg_length, false));
            last_p = p;
        }
        VerletParticle p2 = new VerletParticle(new Vector2(0, -length) + pos_offset, 5);
        particles.Add(p2);
        rod_constraints.Add(new RodConstraint(last_p, p2, seg_length, false));
        // End-to-end rod with max_length_only false. It acts only once the ends are more than 1.25
        // times length apart, which caps the total stretch.
        rod_constraints.Add(new RodConstraint(p1, p2, length * 1.25f, false));
        // Returns the first and last particle indices as floats. On an empty system with 4
        // divisions that is (0, 4).
        return new Vector2(start_idx, start_idx + num_divisions);
    }

    public void EnableDebugDrawing() {
        this.debug_enabled = true;
        GameObject particles_gobj = new GameObject("debug_particles");
        particles_gobj.transform.SetParent(this.gameObject.transform);
        for (int i = 0; i < particles.Count; i++) {
            // Creates one marker per particle that exists now, so particles added later get none.
            GameObject p = Instantiate(Resources.Load("prefabs/debug_particle")) as GameObject;
            p.transform.SetParent(particles_gobj.transform);
        }
    }

    private void UpdateDebugDrawing() {
        if (!debug_enabled) return;
        Transform particles_gobj = this.transform.FindChild("debug_particles");
        // Child i follows particles[i], so the markers rely on child order matching the particle
        // list.
        for (int i = 0; i < particles_gobj.childCount; i++) {
            Transform par_gobj = particles_gobj.GetChild(i);
            par_gobj.position = particles[i].pos;
        }
    }

    public void EnableIntegration(bool do_enable = true, bool do_reinitialize = true) {
        // Resets only on a switch from off to on, so displacement built up by constraints while
        // integration was off is not read as velocity.
        if (!is_integration_enabled && do_enable && do_reinitialize) ReinitializeParticles();
        is_integration_enabled = do_enable;
    }

    // Set old positions to current
    public void ReinitializeParticles() {
        // Gives every particle zero implied velocity, so motion resumes from rest at the next
        // Integrate.
        foreach (VerletParticle p in particles) {
            p.old_pos = p.pos;
        }
    }
}
