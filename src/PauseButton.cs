/*
 * Swaps the button's sprite between pause and play icons to follow Util's pause state, and
 * forwards clicks to the play screen's overlay toggle.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour
{
	public PlayScreen play_screen;
	public Sprite pause_sprite;
	public Sprite play_sprite;

	private bool is_paused;

	private void Start()
	{
		SetState(Util.is_paused);
		GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => {
			
			play_screen.TogglePauseOverlay();
		});

		Util.OnChangePauseState += OnChangePauseStateListener;
	}

	private void SetState(bool is_paused)
	{
		// is_paused starts false, so an unpaused start keeps the editor sprite.
		if(is_paused == this.is_paused)
			return;

		if(!is_paused)
		{
			GetComponent<UnityEngine.UI.Image>().sprite = pause_sprite;
		}
		else
		{
			GetComponent<UnityEngine.UI.Image>().sprite = play_sprite;
		}

		this.is_paused = is_paused;
	}

	// Event Handling
	private void OnChangePauseStateListener(bool is_paused)
	{
		SetState(is_paused);
	}

	private void OnDestroy()
	{
		Util.OnChangePauseState -= OnChangePauseStateListener;
	}
}
