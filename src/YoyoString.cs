/*
 * Draws the yoyo string as a ribbon mesh shaped by a run of particles in a VerletSystem, and moves
 * or stiffens those particles on request. Init builds the fixed mesh topology, has the verlet
 * system create the string and keeps the returned head and tail indices; verlet and yoyo_body must
 * be set before it, and it must run before FixedUpdate calls GenerateMesh. Each physics step
 * GenerateMesh centres the object between loop and body and rebuilds the vertices along a
 * Catmull-Rom curve. Rigid mode adds line constraints that StepRigidity re-aims and MakeLimp
 * removes.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class YoyoString : MonoBehaviour {
    // Private GameObjects
    GameObject root_go;

    // Public GameObjects
    public Camera main_camera;

    // Scripts to set
    public VerletSystem verlet;
    public YoyoBody yoyo_body;

    /// <summary>
    /// x is the head particle index at the loop end, y the tail at the body end; kept as floats and
    /// cast where used.
    /// </summary>
    public Vector2 string_indices;

    // Number of particles in line
    public int num_string_particles = 16;
    public float segment_aabb_padding = 0.0625f;

    // Length of string when not squeezed
    private float string_length;

    public Material string_mat;
    private Vector3[] new_vertices;
    private Vector3[] new_normals;
    private int[] new_indices;
    private Vector2[] new_uvs;
    public bool is_rigid = false;
    private List<int> line_constraints = new List<int>();

    private int segment_density = 4;
    private int num_segments = -1;

    // 1---------3
    // ---------5
    // |
    // |
    // 0---------2
    public void Init() {
        this.root_go = Util.GetRoot();
        this.main_camera = Camera.main;

        // Example with 16 particles: 15 gaps times 4 gives 60 segments, 122 vertices, normals and
        // uvs, and 360 triangle indices.
        this.num_segments = this.segment_density * (this.num_string_particles - 1);
        this.new_vertices = new Vector3[2 + 2 * this.num_segments];
        this.new_uvs = new Vector2[2 + 2 * this.num_segments];
        this.new_normals = new Vector3[2 + 2 * this.num_segments];
        this.new_indices = new int[6 * this.num_segments];

        // Extremities
        this.new_uvs[0] = new Vector2(0f, 0f);
        this.new_uvs[1] = new Vector2(1f, 0f);

        this.new_normals[0] = -Vector3.forward;
        this.new_normals[1] = -Vector3.forward;

        for (int i = 0; i < this.num_segments; i++) {
            // Movable
            bool alternate = ((i + 1) % 2 == 0);
            this.new_uvs[i * 2 + 2] = alternate ? new Vector2(0f, 0f) : new Vector2(0f, 1f);
            this.new_uvs[i * 2 + 3] = alternate ? new Vector2(1f, 0f) : new Vector2(1f, 1f);

            this.new_normals[i * 2 + 2] = -Vector3.forward;
            this.new_normals[i * 2 + 3] = -Vector3.forward;

            // Triangle One
            this.new_indices[i * 6 + 0] = i * 2;
            this.new_indices[i * 6 + 1] = i * 2 + 2;
            this.new_indices[i * 6 + 2] = i * 2 + 1;

            // Triangle Two
            this.new_indices[i * 6 + 3] = i * 2 + 2;
            this.new_indices[i * 6 + 4] = i * 2 + 3;
            this.new_indices[i * 6 + 5] = i * 2 + 1;
        }

        // Vertices are assigned before triangles because Unity rejects triangle indices beyond the
        // current vertex count; they stay at zero until GenerateMesh fills them.
        this.GetComponent<MeshFilter>().mesh.vertices = this.new_vertices;
        this.GetComponent<MeshFilter>().mesh.triangles = this.new_indices;
        this.GetComponent<MeshFilter>().mesh.normals = this.new_normals;
        this.GetComponent<MeshFilter>().mesh.uv = this.new_uvs;
        this.GetComponent<MeshRenderer>().sortingLayerName = "yoyo";
        this.GetComponent<MeshRenderer>().sortingOrder = -3;

        this.string_length = 0.625f * this.root_go.transform.lossyScale.x;
        this.string_indices = this.verlet.InitializeString(this.string_length, this.num_string_particles - 1);
    }

    void FixedUpdate () {
        this.GenerateMesh();
    }

    public void GenerateMesh() {
        Vector2 loop_to_body_offset = this.yoyo_body.yoyo_loop.transform.position - Util.GetYoyoBody().transform.position;
        Transform loop_transform = this.yoyo_body.yoyo_loop.transform;
        // Loop position minus half the loop-to-body offset is the midpoint of loop and body; this
        // object's z is kept.
        this.transform.position = new Vector3(loop_transform.position.x, loop_transform.position.y, this.transform.position.z) - (Vector3) loop_to_body_offset * 0.5f;

        int start_idx = (int) this.string_indices.x;
        int num_points = this.num_string_particles - 1;
        for (int i = 0; i < num_points; i++) {
            Vector3 cr_points_one, cr_points_two , cr_points_three, cr_points_four;
            // Span i uses particles i-1, i, i+1 and i+2 from the head as control points; the first
            // span repeats the head and the last repeats the tail, where no particle lies beyond.
            if (i == 0) {
                cr_points_one = this.verlet.GetParticle(start_idx).pos;
                cr_points_two = this.verlet.GetParticle(start_idx).pos;
                cr_points_three = this.verlet.GetParticle(start_idx + i + 1).pos;
                cr_points_four = this.verlet.GetParticle(start_idx + i + 2).pos;
            } else if (i == num_points - 1) {
                cr_points_one = this.verlet.GetParticle(start_idx + i - 1).pos;
                cr_points_two = this.verlet.GetParticle(start_idx + i).pos;
                cr_points_three = this.verlet.GetParticle(start_idx + i + 1).pos;
                cr_points_four = this.verlet.GetParticle(start_idx + i + 1).pos;
            } else {
                cr_points_one = this.verlet.GetParticle(start_idx + i - 1).pos;
                cr_points_two = this.verlet.GetParticle(start_idx + i).pos;
                cr_points_three = this.verlet.GetParticle(Mathf.Min(this.num_string_particles - 1, start_idx + i + 1)).pos;
                cr_points_four = this.verlet.GetParticle(Mathf.Min(this.num_string_particles - 1, start_idx + i + 2)).pos;
            }

            for (int j = 0; j < this.segment_density; j++) {
                // With the default density each span is cut at t = j/4 and (j+1)/4; points go to
                // local space because mesh vertices are local.
                Vector3 start_point = this.transform.InverseTransformPoint(Util.CatmullRom(j / (float) this.segment_density, cr_points_one, cr_points_two, cr_points_three, cr_points_four));
                Vector3 end_point = this.transform.InverseTransformPoint(Util.CatmullRom((j + 1) / (float) this.segment_density, cr_points_one, cr_points_two, cr_points_three, cr_points_four));
                Vector3 segment_dir = end_point - start_point;

                // The direction rotated 90 degrees in the xy plane; a zero-length segment gives a
                // zero normal, collapsing both vertices onto the point.
                Vector2 line_normal = (new Vector2(-segment_dir.y, segment_dir.x)).normalized;

                float string_width = 0.015f;

                // The start pair is written once, using the first segment's normal.
                if (i == 0 && j == 0) {
                    Vector3 start_left = start_point + (Vector3) line_normal * string_width;
                    Vector3 start_right = start_point - (Vector3) line_normal * string_width;

                    this.new_vertices[0] = start_left;
                    this.new_vertices[1] = start_right;
                }

                // Second vertex
                Vector3 end_left = end_point + (Vector3) line_normal * string_width;
                Vector3 end_right = end_point - (Vector3) line_normal * string_width;

                // Pair number is i times density plus j; for example span 1, piece 2 writes
                // vertices 14 and 15, the end of segment 6.
                this.new_vertices[i * this.segment_density * 2 + j * 2 + 2] = end_left;
                this.new_vertices[i * this.segment_density * 2 + j * 2 + 3] = end_right;
            }
        }

        this.GetComponent<MeshFilter>().mesh.vertices = this.new_vertices;
        // Bounds are recomputed because the vertices move every step; stale bounds can cull the
        // string.
        this.GetComponent<MeshFilter>().mesh.RecalculateBounds();
    }

    public void StepRigidity() {
        if (!this.is_rigid) {
            return;
        }

        foreach (int line_con_id in this.line_constraints) {
            // Each constraint is re-aimed along body-to-loop and anchored at the body, so the
            // straight string follows the yoyo.
            this.verlet.GetLineConstraint(line_con_id).dir = ((Vector2) (this.yoyo_body.yoyo_loop.transform.position - this.yoyo_body.transform.position)).normalized;
            this.verlet.GetLineConstraint(line_con_id).pos = this.yoyo_body.transform.position;
        }
    }

    // Apply a small impulse to the string that is finely checked for collisions (use this at all times other than
    // left side interactions)
    public void ApplyImpulse(Vector2 impulse) {
        // A Verlet particle's motion comes from pos minus old_pos, so moving old_pos back by the
        // impulse adds it to the tail's next step.
        this.GetTailParticle().old_pos = this.GetTailParticle().old_pos - impulse;
    }

    public void ApplyLoopImpulse(Vector2 impulse) {
        this.GetHeadParticle().old_pos = this.GetHeadParticle().old_pos - impulse;
    }

    public VerletParticle GetHeadParticle() {
        return this.verlet.GetParticle((int) this.string_indices.x);
    }

    public VerletParticle GetTailParticle() {
        return this.verlet.GetParticle((int) this.string_indices.y);
    }

    public RodConstraint GetLengthLimiter() {
        return this.verlet.GetRodConstraint((int) (this.string_indices.y - this.string_indices.x));
    }

    public void MakeRigid() {
        if (this.is_rigid) {
            // Already rigid, no need to do it again
            return;
        }

        this.is_rigid = true;
        // The loop bound works out to y minus 1, so constraints go on particles head+1 to tail-2.
        for (int i = (int) this.string_indices.x + 1; i < this.string_indices.x + (this.string_indices.y - this.string_indices.x) - 1; i++) {
            // Each line starts at the tail's position along the tail-to-head direction at this
            // moment; StepRigidity later replaces both.
            this.line_constraints.Add(this.verlet.AddLineConstraint(this.verlet.GetParticle(i), this.GetTailParticle().pos, (this.GetHeadParticle().pos - this.GetTailParticle().pos).normalized));
        }
    }

    public void MakeLimp() {
        if (!this.is_rigid) {
            // Already limp, no need to do it again
            return;
        }

        this.is_rigid = false;
        foreach (int line_con_id in this.line_constraints) {
            this.verlet.RemoveLineConstraint(line_con_id);
        }
        this.line_constraints.Clear();
    }

    public void Compress() {
        Vector3 head = this.yoyo_body.yoyo_loop.transform.position;
        Vector3 tail = this.yoyo_body.transform.position;

        int j = 0;
        for (int i = (int) this.string_indices.x; i <= this.string_indices.y; i++) {
            // Fraction j over the index span, in float since the indices are floats: with a span
            // of 15, particle k goes k/15 of the way from loop to body.
            this.verlet.GetParticle(i).pos = Vector3.Lerp(head, tail, j / (this.string_indices.y - this.string_indices.x));
            j++;
        }
    }

    public float GetLength() {
        return this.string_length;
    }
}
