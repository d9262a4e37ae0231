using UnityEngine;

/// <summary>
/// Mutes the gameplay sound effects (the "affected" channel). Mute is the player's setting;
/// SoftMute mutes while an overlay is open and is remembered, so that SettingsMenu can leave the
/// setting alone meanwhile. Lifting the soft mute unmutes.
/// </summary>
public class SFX : MonoBehaviour {

	bool is_muted;
	bool is_soft_muted;

	public void Mute (bool mute) {
		is_muted = mute;
		Apply();
	}

	public void SoftMute (bool mute) {
		is_soft_muted = mute;
		Mute(mute);
	}

	public bool IsSoftMuted () {
		return is_soft_muted;
	}

	// AudioPlayer routes a pooled source to a new channel on each play, so this runs every frame.
	void LateUpdate () {
		Apply();
	}

	void Apply () {
		// Music (BGMusic) is left alone.
		foreach (AudioSource source in GetComponentsInChildren<AudioSource>(true)) {
			string channel = source.outputAudioMixerGroup != null ? source.outputAudioMixerGroup.name : null;
			if (channel == ChannelNames.affected || channel == ChannelNames.unaffected || channel == ChannelNames.gui) {
				source.mute = is_muted && channel == ChannelNames.affected;
			}
		}
	}
}
