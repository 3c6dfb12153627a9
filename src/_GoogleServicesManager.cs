using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// A plain class created lazily on first access to Instance. Creating it seeds PlayerPrefs and
/// activates Play Games.
/// </summary>
public class _GoogleServicesManager
{
	private static _GoogleServicesManager instance;
	public string leaderboardID = "YOUR_LEADERBOARD_ID";

	public string[] achievementIDs = {
		"YOUR_ACHIEVEMENT_ID_1",
		"YOUR_ACHIEVEMENT_ID_2",
		"YOUR_ACHIEVEMENT_ID_3",
		"YOUR_ACHIEVEMENT_ID_4",
		"YOUR_ACHIEVEMENT_ID_5"
	};

	private _GoogleServicesManager ()
	{
		Debug.Log ("_GoogleServicesManager");

		// An existing positive best score is kept.
		if (PlayerPrefs.GetInt ("best_score") <= 0)
			PlayerPrefs.SetInt("best_score", 0);

		// These keys are overwritten each time the instance is created.
		PlayerPrefs.SetInt ("lives", 3);
		PlayerPrefs.SetInt ("max_lives", 5);
		PlayerPrefs.SetFloat ("max_speed", 200);
		PlayerPrefs.SetFloat ("max_time", 5.2f);
		PlayerPrefs.SetFloat ("max_volume", 1f);
		PlayerPrefs.SetFloat ("min_time", 2f);
		PlayerPrefs.SetFloat ("min_speed", 0f);
		PlayerPrefs.SetInt ("interval", 3);
		PlayerPrefs.SetFloat ("min_volume", 0f);
		PlayerPrefs.SetFloat ("flag", 1f);

		GooglePlayGames.PlayGamesPlatform.Activate ();
	}

	public void Authenticate(GameObject panelConnectionError, bool showLeaderboard, string leaderboardID)
	{
		// On success, the leaderboard is only shown when showLeaderboard is true. On failure the
		// error panel is shown.
		Social.localUser.Authenticate ((bool signInSuccessed) => {
			if(!signInSuccessed) {
				panelConnectionError.SetActive(true);
			} else {
				if(showLeaderboard) {
					PostShowLeaderboard (panelConnectionError, leaderboardID);
				}
			}
		});
	}

	public void PostShowLeaderboard (GameObject panelConnectionError,string leaderboardID)
	{
		// Verifica se o jogador esta logado no google play
		// se for passado a identificacao do ranking para o metodo
		// mostra o ranking.
		
		if (Social.localUser.authenticated) {
			int achieveScore = PlayerPrefs.GetInt ("best_score");
			if (leaderboardID != null) {
				// The stored best is only re-reported when it matches random_speed and is nonzero.
				// The leaderboard opens after the report callback whether or not it succeeded.
				if (achieveScore == PlayerPrefs.GetInt("random_speed") && achieveScore != 0) {
					Social.ReportScore (achieveScore, leaderboardID, (bool success) => {
						GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI (leaderboardID);
					});
				} else {
					GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI (leaderboardID);
				}
			}
		} else {
			// After a successful sign-in, Authenticate calls back into this method.
			Authenticate (panelConnectionError, true, leaderboardID);
		}
	}

	public void PostLeaderboard(int score)
	{
		// Verifica se o jogador esta logado no google play, 
		// caso esta logado, faz o envio do socore para
		// o ranking passado por parametro, quem nao
		// estiver logado nada acontecera e nenhum
		// score sera enviado
		if (Social.localUser.authenticated && leaderboardID != null) {
			// Zero scores are never posted.
			if (score == 0)
				return;
			Social.ReportScore(score, leaderboardID, (bool success) => {});
		} 
	}

	public void ShowAchievement(GameObject panelConnectionError)
	{
		// Verifica se o jogador esta logado, caso nao, tenta fazer o login
		// se conseguir fazer o login, mostra a tela de conquistas, caso contrario
		// mostra uma mensagem de falha.
		if (Social.localUser.authenticated) {
			Social.ShowAchievementsUI();
		} else {
			Social.localUser.Authenticate ((bool signInSuccessed) => {
				if(!signInSuccessed) {
					panelConnectionError.SetActive(true);
				} else {
					Social.ShowAchievementsUI();
				}
			});
		}
	}

	public void UnlockAchievement(string AchievementID)
	{
		// Progress 100 unlocks the achievement.
		Social.ReportProgress(AchievementID, 100.0, (bool success) => {});
	}

	public void RevealAchievement(string AchievementID)
	{
		// Progress 0 reveals a hidden achievement without unlocking it.
		Social.ReportProgress(AchievementID, 0.0, (bool success) => {});
	}

	public bool IsAuthenticated()
	{
		return Social.localUser.authenticated;
	}

	public static _GoogleServicesManager Instance {
		get {
			if(instance == null)
				instance = new _GoogleServicesManager();

			return instance;
		}
	}
}
