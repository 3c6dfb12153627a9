/*
 * Plays music and sound effects through the AudioSource on this object, reached by other scripts
 * through the static Instance property. The first Instance lookup finds the scene's AudioManager,
 * keeps it across scene loads and asks the ad handler to show a banner. The mute flag is stored in
 * PlayerPrefs under Music_Off and applies to every clip this source plays.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioManager : MonoBehaviour {
    #region Audio
    [SerializeField]
    private AudioClip menuMusic;
    [SerializeField]
    private AudioClip gameMusic;
    [SerializeField]
    private AudioClip pressPlay;
    [SerializeField]
    private AudioClip pressButton;
    [SerializeField]
    private AudioClip hitRightShape;
    [SerializeField]
    private AudioClip hitWrongShape;
    [SerializeField]
    private AudioClip clearBlocks;
    [SerializeField]
    private AudioClip gameOver;
    [HideInInspector]
    public bool isMuted;
    
    #endregion

    private static AudioManager instance;

    /// <summary>
    /// Needs an AudioManager in the loaded scene; the lookup, DontDestroyOnLoad and banner call run
    /// only on an access that finds instance null.
    /// </summary>
    public static AudioManager Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType (typeof (AudioManager)) as AudioManager;
                DontDestroyOnLoad (instance.gameObject);
                AdmobHandler.admob.ShowBanner();
            }
            return instance;
        }
    }

    private AudioManager () { }

    private void Awake () {
        // Music starts on Instance, which may be an earlier kept copy; GetInt returns 0 for a
        // missing key, so audio starts unmuted.
        Instance.MenuMusic ();
        if (PlayerPrefs.GetInt ("Music_Off") == 1) {
            isMuted = true;
        } else {
            isMuted = false;
        }
        GetComponent<AudioSource> ().mute = isMuted;
        // A second copy from a reloaded scene removes itself, leaving the kept instance playing.
        if (instance != null && instance != this) {
            Destroy (this.gameObject);
        }
    }

    public void MenuMusic () {
        GetComponent<AudioSource> ().clip = menuMusic;
        GetComponent<AudioSource> ().Play ();
    }
    public void GameMusic () {
        GetComponent<AudioSource> ().clip = gameMusic;
        GetComponent<AudioSource> ().Play ();
        GetComponent<AudioSource> ().PlayOneShot(pressPlay);
    }
    public void PressButton () {
        GetComponent<AudioSource> ().PlayOneShot (pressButton);
    }
    public void HitRightShape () {
        GetComponent<AudioSource> ().PlayOneShot (hitRightShape);
    }
    public void HitWrongShape () {
        GetComponent<AudioSource> ().PlayOneShot (hitWrongShape);
    }
    public void ClearBlock () {
        GetComponent<AudioSource> ().PlayOneShot (clearBlocks);
    }
    public void GameOver () {
        GetComponent<AudioSource>().clip = gameOver;
        GetComponent<AudioSource>().PlayOneShot(gameOver);
    }
    public void MuteAudio () {
        isMuted = !isMuted;
        PlayerPrefs.SetInt ("Music_Off", isMuted == true ? 1 : 0);
        GetComponent<AudioSource> ().mute = isMuted;
        // The click plays only when unmuting, because a muted source would silence it.
        if (!isMuted) {
            PressButton();
        }
    }

}
