/*
 * Small chooser that titles itself with the platform name and opens either the leaderboard view or
 * the achievements view, then destroys itself after either button is pressed.
 */
using UnityEngine;
using UnityEngine.Events;

public class SocialEntrypointSelector : MonoBehaviour {
	public OutlinedText heading;
	public PPButton leaderboards_button;
	public PPButton achievements_button;

	void Start () {
		heading.text = PPSocial.GetPlatformName().ToUpper();

		leaderboards_button.onClick.AddListener( () => {
			Social.ShowLeaderboardUI();
			Destroy(gameObject);
		});
		achievements_button.onClick.AddListener( () => {
			Social.ShowAchievementsUI();
			Destroy(gameObject);
		});
	}
}
