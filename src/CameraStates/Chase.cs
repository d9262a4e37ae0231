/*
 * Moves the camera rig (this object's parent) vertically each physics step to follow a yoyo body
 * found through the parent's Follower. The target sits above the yoyo while its combined vertical
 * speed (velocity plus turbo) is upward, and otherwise puts the yoyo near the top of the view. The
 * rig eases toward that target at a rate tied to the speed and snaps to whole pixels. It is then
 * pushed so the yoyo stays in view, and held above a floor set by the nearest checkpoint.
 */
using UnityEngine;

namespace CameraStates {
    public class Chase : MonoBehaviour {
        private Camera cam;
        private YoyoBody to_follow;
        private GameObject root_go;

        void Start () {
            this.root_go = Util.GetRoot();
            this.cam = this.transform.parent.GetComponentInChildren<Camera>();
            this.to_follow = this.gameObject.GetComponentInParent<Follower>().to_follow.GetComponent<YoyoBody>();
            this.to_follow.GetComponent<StateMachine>().OnChangeState += OnChangeStateListener;
        }

        void FixedUpdate () {
            var cam_parent_transf = this.transform.parent.transform;

            Vector2 to_focus = new Vector2(0, 0);
            if (this.to_follow.GetComponent<YoyoBody>().velocity.y + this.to_follow.turbo.y > 0f) {
                // Target centre a quarter of the half-height above the yoyo, leaving more of the
                // view above it.
                to_focus = new Vector2(0f, this.cam.orthographicSize / 4f);
            } else {
                float offset_num = 0.24f;
                float bottom_margin = offset_num * Util.GetRootScale();
                // Centre goes half-height minus string length minus margin below the yoyo, so the
                // yoyo sits string length plus margin under the top edge.
                to_focus = new Vector2(0, -this.cam.orthographicSize + this.to_follow.yoyo_string.GetLength() + bottom_margin);
            }

            float yoyo_dist = (this.to_follow.transform.position.y + to_focus.y - cam_parent_transf.position.y);

            if (Mathf.Abs(yoyo_dist) > 0f) {
                float min_speed = 0.01f;

                float sign = Mathf.Sign(this.to_follow.velocity.y + this.to_follow.turbo.y);
                // The 0.01 floor takes the speed's sign; Mathf.Sign gives 1 for a speed of 0.
                float chase_speed = Util.MaxAbs(sign * min_speed, this.to_follow.velocity.y + this.to_follow.turbo.y);

                // Seconds to close the gap at the scaled speed, turned into a count of physics
                // steps (at least 1); each step closes 1/count of what remains. Example: gap 2,
                // effective speed 10, step 0.02 s gives 0.2 s, 10 steps, so the rig moves 0.2 now
                // and recomputes next step.
                float time_to_catch = Mathf.Abs(yoyo_dist / (chase_speed * this.root_go.transform.lossyScale.x * 1.75f * Util.time_scale));
                float num_corrections = Mathf.Max(time_to_catch / Time.fixedDeltaTime, 1f);
                cam_parent_transf.position += new Vector3(0, (yoyo_dist / num_corrections), 0);

                // Round to nearest PPU
                cam_parent_transf.position = new Vector3(
                    cam_parent_transf.position.x,
                    RoundToNearestPixel(cam_parent_transf.position.y, Camera.main),
                    cam_parent_transf.position.z
                );
            }

            // When the yoyo is at or past the top or bottom edge of the view, the rig shifts by
            // the overshoot so the yoyo sits on that edge; this runs after easing and snapping.
            Vector3 top_corner_pos = this.cam.ViewportToScreenPoint(new Vector3(0, 1, 0));
            Vector3 top_corner_world = this.cam.ScreenToWorldPoint(top_corner_pos);
            Vector3 bot_corner_pos = this.cam.ViewportToScreenPoint(new Vector3(0, 0, 0));
            Vector3 bot_corner_world = this.cam.ScreenToWorldPoint(bot_corner_pos);
            if (this.to_follow.transform.position.y >= top_corner_world.y) {
                cam_parent_transf.position = new Vector3(cam_parent_transf.position.x, cam_parent_transf.position.y + (this.to_follow.transform.position.y - top_corner_world.y), cam_parent_transf.position.z);
            } else if (this.to_follow.transform.position.y <= bot_corner_world.y) {
                cam_parent_transf.position = new Vector3(cam_parent_transf.position.x, cam_parent_transf.position.y - (bot_corner_world.y - this.to_follow.transform.position.y), cam_parent_transf.position.z);
            }

            YoyoBody body = Util.GetYoyoBody();
            World world = body.world;
            float root_scale = this.root_go.transform.lossyScale.x;
            WorldObject current_checkpoint = world.FindNearestCheckpoint(body.transform.localPosition, -1, true);

            // Floor stays 0 unless a checkpoint was found and the body is alive, so the rig never
            // goes below y 0.
            float current_extremity = 0f;
            if ((current_checkpoint != null) && body.is_alive) {
                float cam_bottom = this.cam.GetComponentInParent<CameraController>().GetUsableViewBottom();
                // Checkpoint y minus the usable view bottom, converted from the checkpoint's layer
                // to layer 0 and scaled by root scale.
                current_extremity = World.LayerToLayerTransform(current_checkpoint.layer, 0, current_checkpoint.position.y - cam_bottom) * root_scale;

                body.catch_height = this.cam.GetComponentInParent<CameraController>().GetUsableViewHeight();
            }

            cam_parent_transf.position = new Vector3(cam_parent_transf.position.x, Mathf.Max(current_extremity, cam_parent_transf.position.y), cam_parent_transf.position.z);
        }

        public static float RoundToNearestPixel(float unityUnits, Camera viewingCamera) {
            // Pixels per world unit is screen height over the full orthographic height. Example:
            // 1080 px and size 5 give 108; 1.234 becomes 133.272 px, rounds to 133, and returns as
            // about 1.2315.
            float valueInPixels = (Screen.height / (viewingCamera.orthographicSize * 2)) * unityUnits;
            valueInPixels = Mathf.Round (valueInPixels);
            float roundedUnityUnits = valueInPixels / (Screen.height / (viewingCamera.orthographicSize * 2));
            return roundedUnityUnits;
        }

        void OnDestroy() {
            if (this.to_follow == null) {
                return;
            }

            this.to_follow.GetComponent<StateMachine>().OnChangeState -= OnChangeStateListener;
        }

        void OnChangeStateListener(string nv, string ov) {
        }
    }
}
