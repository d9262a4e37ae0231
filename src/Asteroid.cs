/*
 * Asteroid that the yoyo smashes only while in its Fly state. The smash spawns a large explosion,
 * slows the yoyo's climb, shakes the camera and briefly near-freezes time. It then plays a sound,
 * squirts the yoyo and removes the asteroid from the world.
 */
using UnityEngine;

public class Asteroid : MonoBehaviour 
{
	public AudioClip smash_clip;
    public GameObject explosion_fab;

	public AudioPlayer audio_player;

	private GameObject root_go;

    void Start()
    {
        root_go = Util.GetRoot();
        audio_player = root_go.GetComponent<AudioPlayer>();

        GetComponent<CircularYoyoCollider>().on_collision_begin += (YoyoBody yoyo) =>
        {
            if (yoyo.GetComponent<StateMachine>().GetCurrentStateName() == "Fly")
			{
				ShatterAndEffectYoyo(yoyo);
            }
        };

		// A random normalized start time keeps asteroids from animating in step.
		this.GetComponent<Animator>().Play("asteroid_large", 0, UnityEngine.Random.value);
    }

    void ShatterAndEffectYoyo(YoyoBody yoyo)
    {
		var explosion = Instantiate(explosion_fab);
		explosion.transform.SetParent(this.transform.parent, false);
		explosion.transform.position = this.transform.position;
		explosion.GetComponent<AsteroidExplosion>().SetSize(AsteroidSize.LARGE);

		// Upward speed drops by 8 and is floored at 0: 10 becomes 2, while 5 or any downward speed
		// becomes 0.
		yoyo.velocity = new Vector2(yoyo.velocity.x , Mathf.Max(yoyo.velocity.y - 8, 0));

		Camera.main.GetComponentInParent<CameraController>().Shake(0.5f);

		Util.time_scale = 0.01f;
		root_go.GetComponent<FunctionScheduler>().CallDelayed(() =>
			{
				Util.time_scale = 1;
			}, 0.35f);

		audio_player.Play(smash_clip, 1, ChannelNames.unaffected);
        yoyo.Squirt();

        yoyo.world.KillWorldObject(this.gameObject);
    }
}
