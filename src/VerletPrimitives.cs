/*
 * Holds the plain data for a 2D Verlet simulation. A particle stores its current and previous
 * positions, and its velocity is implied by their difference. Rod, line and pin constraints hold
 * references to particles, so a solver that moves a constraint's particle moves the same object
 * every other constraint sees. The constructors start a particle at rest, because old_pos equals
 * pos.
 */
using UnityEngine;

public class RodConstraint {
    public VerletParticle a, b;
    public float distance;
    /// <summary>
    /// Defaults to true in the constructor, and VerletSystem reads it to decide when to correct a
    /// rod.
    /// </summary>
    public bool max_length_only;
    public RodConstraint(VerletParticle a, VerletParticle b, float distance, bool max_length_only=true) {
        this.a = a;
        this.b = b;
        this.distance = distance;
        this.max_length_only = max_length_only;
    }
}

public class LineConstraint {
    // Particle constrained to a line
    public VerletParticle a;
    // Line direction & some point on the line
    public Vector2 dir, pos;
}

public class PinConstraint {
    public VerletParticle a;
    public Vector2 pos;
    public PinConstraint(VerletParticle a, Vector2 pos) { this.a = a; this.pos = pos; }
}

public class VerletParticle {
    public Vector2 pos, old_pos, vel, old_vel;
    public Vector2 acceleration;
    /// <summary>
    /// VerletSystem treats mass 0 as immovable: it skips integration and gives rods an inverse mass
    /// of 0.
    /// </summary>
    public float mass;
    public VerletParticle(Vector2 pos, float mass = 1) {
        this.pos = pos;
        this.old_pos = pos;
        // Overwritten by VerletSystem's gravity at each integration step.
        this.acceleration = new Vector2(0, -4);
        this.mass = mass;
        vel = new Vector2(0, 0);
        old_vel = vel;
    }
    public VerletParticle(Vector2 pos, Vector2 old_pos, Vector2 acceleration) {
        this.pos = pos;
        this.old_pos = old_pos;
        this.acceleration = acceleration;
        this.mass = 1;
        vel = new Vector2(0, 0);
        old_vel = vel;
    }
}
