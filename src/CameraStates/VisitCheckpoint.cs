using UnityEngine;
using DG.Tweening;

namespace CameraStates {
	public class VisitCheckpoint : MonoBehaviour {
		// HM: Boom
		GameObject boom_go;
		Vector3 boom_start_pos;
		float tween_time;

		GameObject root_go;
		float target_y;

		void Start() {
			// HM: Boom
			boom_go = gameObject.transform.parent.gameObject;
			root_go = Util.GetRoot();
			boom_start_pos = boom_go.transform.position;
			
            float root_scale = root_go.transform.lossyScale.x;
            target_y = 0f;

            // The extra 0.01 lowers the view bottom a little. Its negation becomes the base
            // display offset.
            float cam_bottom = Camera.main.GetComponentInParent< CameraController >().GetUsableViewBottom() - 0.01f;

            // Go to selected checkpoint's Y position
            Blackboard bb = GetComponentInParent< Blackboard >();
            WorldObject checkpoint = bb.Get< WorldObject >("checkpoint_to_visit");
            if(checkpoint != null) {
            	float display_offset = -cam_bottom; // Objects being at the edge of the screen, really.
            	// Only checkpoint 0 skips the 0.5 shift.
            	if(((CheckpointData) checkpoint.data).idx != 0) {
            		// This is all a bit silly...
            		// Checkpoints that are higher than the primary (0) have a 'screen offset', which is cancelled out here.
            		// But for some reason, checkpoint 0's position in the GUI does not entail such a shift to begin with.
            		display_offset += 0.5f; // Screen offset, really.
            	}

                target_y = World.LayerToLayerTransform(checkpoint.layer, 0, checkpoint.position.y + display_offset) * root_scale;
            }

            // Time the tween and start the tween
            float cam_speed = 20f; // world units per second
            // The time is distance over speed in scaled units. For example, a 10 unit move at root
            // scale 1 takes 10 / 20 = 0.5 s.
            tween_time = Vector3.Distance(boom_start_pos, new Vector3(0f, target_y, boom_go.transform.position.z)) / (cam_speed * 1f * root_scale);
            // Long trips never take more than 3 s, so the glide speeds up instead.
            tween_time = Mathf.Min(3f, tween_time); // Max at 3 seconds transition time.

            // SetUpdate(true) runs the tween on unscaled time, so the glide still plays while the
            // game is paused.
            boom_go.transform.DOMoveY(target_y, tween_time, false).SetUpdate(true).SetEase(Ease.InOutQuad);
		}
	}
}
