using UnityEngine;

public class PizzaBox : MonoBehaviour
{
    public AudioClip pickup_clip;

    private void Start()
    {
        // Only the first child bounces, leaving the collider's object still.
        UIHelper.MakeBounceSequence(transform.GetChild(0), 0.01f, 1);
        GetComponent<CircularYoyoCollider>().on_collision_begin += CollisionBeginCallback;
    }

    private void CollisionBeginCallback(YoyoBody body)
    {
        // Should only collide if the player is flying at the box from below.
        if (body.velocity.y < 0 || body.GetComponent<StateMachine>().GetCurrentStateName() != "Fly")
            return;

        // Destroy the pizza box.
		body.world.KillWorldObject(gameObject);
        
        // The pickup sound is played after pausing, on the unaffected channel.
        Util.time_scale = 0;	// pause the game.
        
        FindObjectOfType<AudioPlayer>().Play(pickup_clip, 1, ChannelNames.unaffected, false, true);

        GameObject notification = Instantiate(Resources.Load("prefabs/gui/vipizza_notification")) as GameObject;         // Spawn notification screen.
        // false keeps the prefab's UI layout, and the last sibling draws above the rest of the
        // canvas.
        notification.transform.SetParent(GameObject.Find("gui_canvas").transform, false);
        notification.transform.SetAsLastSibling();
    }
}
