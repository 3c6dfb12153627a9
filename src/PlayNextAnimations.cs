/*
 * Chains UI animations: PlayNexts plays each listed animation at speed 1, and a link with an empty
 * list ends the chain by showing a game-over interstitial and the game-over buttons.
 */
using UnityEngine;
using ChartboostSDK;

public class PlayNextAnimations : MonoBehaviour
{
	public Animation[] nextAnimations;

	public void PlayNexts ()
	{
		for (int i = 0; i < nextAnimations.Length; i++) {
			nextAnimations [i].SetSpeed (1f);
			nextAnimations [i].Play ();
		}

		if (nextAnimations.Length > 0)
			return;

		// A cached interstitial is shown; otherwise one is cached for next time and the other ad
		// handler's interstitial is shown.
		if (Chartboost.hasInterstitial (CBLocation.GameOver)) {
			Chartboost.showInterstitial (CBLocation.GameOver);
		} else {
			Chartboost.cacheInterstitial (CBLocation.GameOver);
			AdmobHandler.admob.ShowInterstitial ();
		}

		BlockManager.Instance.gameoverButtons.SetActive(true);
	}


	/// <summary>
	/// Left-aligns the right-touch count at x 15, which ResetGame undoes.
	/// </summary>
	public void AlignTextRightTouches ()
	{
		BlockManager.Instance.UITextRightTouches.alignment = TextAnchor.MiddleLeft;
		BlockManager.Instance.UITextRightTouches.rectTransform.SetLocalPositionX (15);
	}
}
