/*
 * Keeps the on and off icons in step with AudioManager's mute flag, at start and after each
 * toggle.
 */
using UnityEngine;

public class ToggleAudio : MonoBehaviour
{
	public GameObject imageOff;
	public GameObject imageOn;

	void Start ()
	{
		imageOff.SetActive (AudioManager.Instance.isMuted);
		imageOn.SetActive (!AudioManager.Instance.isMuted);
	}

	public void Toggle ()
	{
		AudioManager.Instance.MuteAudio ();
		
		imageOff.SetActive (AudioManager.Instance.isMuted);
		imageOn.SetActive (!AudioManager.Instance.isMuted);
	}
}
