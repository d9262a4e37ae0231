/*
 * Places the camera boom at the nearest checkpoint's height, offset by the usable view bottom and
 * converted to layer 0 in root scale, then switches straight to Home.
 */
using UnityEngine;

namespace CameraStates {
	public class Init : MonoBehaviour {
		GameObject boom_go;
		StateMachine state_machine;
		GameObject root_go;
		
		void Awake() {
			state_machine = GetComponentInParent<StateMachine>();
			boom_go = gameObject.transform.parent.gameObject;
			root_go = Util.GetRoot();

			// Home's Awake turns velocity inference back on.
			boom_go.GetComponent<InferredVelocity>().enabled = false;
			
            float cam_bottom = Camera.main.GetComponentInParent< CameraController >().GetUsableViewBottom();
            World world = Util.GetYoyoBody().world;
            float root_scale = root_go.transform.lossyScale.x;
            WorldObject checkpoint = world.FindNearestCheckpoint(Util.GetYoyoBody().transform.localPosition, 0, true);
            float target_y = 0f;
            // Without a checkpoint the boom goes to y 0; x is always reset to 0.
            if(checkpoint != null) {
                target_y = World.LayerToLayerTransform(checkpoint.layer, 0, checkpoint.position.y - cam_bottom) * root_scale;
            }
            boom_go.transform.position = new Vector3(0f, target_y, boom_go.transform.position.z);

			state_machine.SetState< Home >();
		}
	}
}
