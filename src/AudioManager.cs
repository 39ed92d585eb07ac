/*
 * Stores the mute choice in the shared save data and writes it at once, then sets this object's
 * AudioSource volume to 0 or 1.
 */
using UnityEngine;

public class AudioManager : SingleMonoDontDestroyOnLoad<AudioManager>
{
	public void VoiceOn()
	{
		SingleMono<GameManager>.Instance.developData.voiceMute = false;
		SingleMono<GameManager>.Instance.SaveData(true);
		base.GetComponent<AudioSource>().volume = 1f;
	}

	public void VoiceOff()
	{
		SingleMono<GameManager>.Instance.developData.voiceMute = true;
		SingleMono<GameManager>.Instance.SaveData(true);
		base.GetComponent<AudioSource>().volume = 0f;
	}
}
