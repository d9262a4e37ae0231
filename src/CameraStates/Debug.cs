using UnityEngine;

namespace CameraStates {
    /// <summary>
    /// Empty camera state with no behaviour.
    /// </summary>
    public class Debug : MonoBehaviour {
        // Use this for initialization
        void Start () {
        }
    }
}
