/*
 * Runs one round of a shape-matching game. A coroutine spawns pooled blocks at a shrinking
 * interval while Update raises their speed, and the spawned blocks form a chain from targetBlock
 * through each block's nextTargetBlock to the newest one. Clicks on shape buttons reach
 * CheckToRemoveBlock, which removes the head on a match and moves the target along the chain,
 * while missed blocks reach DecreaseMissingObject, which takes a life and locks that shape's
 * button. At zero lives GameOver stops every coroutine, scores the round and plays the panel, and
 * ReplayGame resets state and restarts both coroutines.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using ChartboostSDK;

public class BlockManager : MonoBehaviour
{
	#region Singleton

	private static BlockManager instance;

	/// <summary>
	/// Unity creates this component, so Instance returns the object stored in Awake and is null
	/// before Awake runs.
	/// </summary>
	private BlockManager ()
	{
	}

	public static BlockManager Instance {
		get {
			return instance;
		}
	}

	#endregion

	#region Fields

	private const string BEST_SCORE = "best_score";

	/// <summary>
	/// Seconds between spawns, which Update lowers from MAX_FIRE_TIME toward MIN_FIRE_TIME.
	/// </summary>
	private float fireTime = MAX_FIRE_TIME;
	private float blockSpeed = MIN_BLOCK_SPEED;
	/// <summary>
	/// Per-second steps set in Awake so that both ramps finish together after DELTA_MUSIC_TIME
	/// seconds.
	/// </summary>
	private float deltaBlockSpeed;
	private float deltaFireTime;

	private const float MAX_FIRE_TIME = 0.41f;
	private const float MIN_FIRE_TIME = 0.26f;
	private const float MIN_BLOCK_SPEED = 3f;
	private const float MAX_BLOCK_SPEED = 4.6f;
	private const float DELTA_MUSIC_TIME = 240;

	public ObjectPooler blockPooler;

	public Text UITextRightTouches;
	public Text UITextWrongTouches;
	public Text UITextScoreValue;
	public Text UITextBestScoreValue;
	public Text UITextLives;
	public Button[] UIButtons;

	public Animation amtTextLives;
	public Animation amtFrontBackground;
	public Animation amtPanelGameOver;
	public Animation amtImageRightTouches;
	public Animation amtImageWrongTouches;
	public Animation amtTextWrongTouches;
	public Animation amtTextScore;
	public Animation amtTextScoreValue;
	public Animation amtTextBestScore;
	public Animation amtTextBestScoreValue;

	public GameObject gameoverButtons;

	[HideInInspector]
	public Block targetBlock;

	private Color
		veryLightBrown = new Color (0.46f, 0.29f, 0.13f, 0.1f),
		lightBrown = new Color (0.46f, 0.29f, 0.13f, 0.69f),
		darkBrown = new Color (0.46f, 0.29f, 0.13f, 1f);

	private int rightTouches;
	private int wrongTouches;
	private int lives = 3;

	/// <summary>
	/// Newest spawned block, the tail of the chain that Fire appends to.
	/// </summary>
	private Block needNextTargetBlock;

	private bool gameIsOver;

	private int bestScore;

	/// <summary>
	/// Minutes of play counted by DealWithAchievement, up to 5.
	/// </summary>
	private int countForUnlockAchievement;

	#endregion

	#region Properties

	public float BlockSpeed {
		get {
			return blockSpeed;
		}
		private set {
			blockSpeed = value;
		}
	}

	#endregion

	#region MonoBehaviour implementation

	void OnEnable(){
		Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
	}

	void OnDisable(){
		Chartboost.didFailToLoadInterstitial -= didFailToLoadInterstitial;
	}

	/// <summary>
	/// When the interstitial for a location fails to load, the other ad handler is asked to request
	/// its own interstitial instead.
	/// </summary>
	void didFailToLoadInterstitial(CBLocation location, CBImpressionError error){
		AdmobHandler.admob.RequestInterstitial ();
	}
	
	void Awake ()
	{
		instance = this;

		AudioManager.Instance.GameMusic ();

		bestScore = PlayerPrefs.GetInt (BEST_SCORE);

		// Example: (4.6 - 3) / 240 ≈ 0.00667 speed per second and (0.41 - 0.26) / 240 = 0.000625 s
		// per second, so after 240 s the speed is 4.6 and blocks spawn every 0.26 s.
		deltaBlockSpeed = (MAX_BLOCK_SPEED - MIN_BLOCK_SPEED) / DELTA_MUSIC_TIME;
		deltaFireTime = (MAX_FIRE_TIME - MIN_FIRE_TIME) / DELTA_MUSIC_TIME;

		// Preloads the game-over interstitial so PlayNextAnimations can show it when the round
		// ends.
		Chartboost.cacheInterstitial (CBLocation.GameOver);
	}

	void Start ()
	{
		StartCoroutine (WaitForFire ());
		StartCoroutine (DealWithAchievement ());
	}

	/// <summary>
	/// Every 60 s of play bumps the counter and unlocks achievementIDs[counter - 1], and the fourth
	/// minute also reveals achievementIDs[4] ahead of its unlock in the fifth. GameOver stops this
	/// coroutine, so a partial minute is lost, and the count restarts from 0 on replay.
	/// </summary>
	private IEnumerator DealWithAchievement ()
	{
		while (countForUnlockAchievement < 5) {
			float timer = 0;
			while (timer < 60){
				yield return null;
				timer += Time.deltaTime;
			}

			countForUnlockAchievement++;

			if (countForUnlockAchievement == 4){
				_GoogleServicesManager.Instance.RevealAchievement(_GoogleServicesManager.Instance.achievementIDs[4]);
			}

			if (countForUnlockAchievement <= 5 && countForUnlockAchievement > 0){
				_GoogleServicesManager.Instance.UnlockAchievement(_GoogleServicesManager.Instance.achievementIDs[countForUnlockAchievement - 1]);
			}
		}
	}
	
	/// <summary>
	/// Waits 1 s, then spawns a block every fireTime seconds; fireTime is read on each cycle, so
	/// the Update ramp shortens later gaps.
	/// </summary>
	private IEnumerator WaitForFire ()
	{
		float timer = 0;
		while (timer < 1.0f){
			yield return null;
			timer += Time.deltaTime;
		}

		while (true) {
			timer = 0;
			while (timer < fireTime) {	
				yield return null;
				timer += Time.deltaTime;
			}

			Fire ();
		}
	}

	private void Fire ()
	{
		GameObject go = blockPooler.GetPooledObject ();

		// On null no block spawns this cycle, and the chain is left unchanged.
		if (go == null)
			return;

		go.SetActive (true);

		Block block = go.GetComponent<Block> ();
		block.isClearable = true;
		block.SetRandomShape ();
		block.GetComponent<Renderer> ().material.color = lightBrown;

		// Random x in [-2.7, 2.7] at y 4.1, keeping the pooled object's z.
		block.transform.position = new Vector3 (Random.Range (-2.7f, 2.7f), 4.1f, block.transform.position.z);

		// A reused object may still hold a link from its last use, so it is cleared to make this
		// block the end of the chain.
		block.nextTargetBlock = null;

		// With a live target the block is appended after the tail; with none (at start, after
		// matches empty the chain, or after ClearAllActiveBlocks) it becomes the new target.
		if (targetBlock != null) {
			needNextTargetBlock.nextTargetBlock = block;
		} else {
			SetTargetBlock (block);
		}

		needNextTargetBlock = block;
	}

	/// <summary>
	/// Ignored after game over, so no block is recolored as the target once the panel shows.
	/// </summary>
	public void SetTargetBlock (Block block)
	{
		if (gameIsOver)
			return;

		targetBlock = block;		
		targetBlock.GetComponent<Renderer> ().material.color = darkBrown;
	}

	/// <summary>
	/// Fades every active pooled block and marks it not clearable, then drops the target so clicks
	/// do nothing until the next spawn starts a new chain; the blocks stay active. After game over
	/// only the fading runs, without sound or background animation.
	/// </summary>
	public void ClearAllActiveBlocks ()
	{
		targetBlock = null;

		for (int i = 0; i < blockPooler.Pooler.Count; i++) {
			if (blockPooler.Pooler [i].activeInHierarchy == true) {
				Block block = blockPooler.Pooler [i].GetComponent<Block>();
				block.GetComponent<Renderer> ().material.color = veryLightBrown;
				block.isClearable = false;
			}
		}

		if (gameIsOver)
			return;

		AudioManager.Instance.ClearBlock ();

		amtFrontBackground.Play ();
	}

	/// <summary>
	/// A matching shape hides the target, counts and shows a right touch, and passes the target to
	/// the next chained block, or to null so the next spawn becomes the target. A mismatch only
	/// counts a wrong touch, which is shown at game over.
	/// </summary>
	public void CheckToRemoveBlock (int shapeIndex)
	{
		if (!targetBlock)
			return;

		if (targetBlock.ShapeIndex == shapeIndex) {

			AudioManager.Instance.HitRightShape ();

			rightTouches++;
			UITextRightTouches.text = rightTouches.ToString ();

			targetBlock.gameObject.SetActive (false);
			
			if (!targetBlock.nextTargetBlock) {
				targetBlock = null;
				return;
			}

			SetTargetBlock (targetBlock.nextTargetBlock);

		} else {

			AudioManager.Instance.HitWrongShape ();

			wrongTouches++;
		}
	}

	/// <summary>
	/// Takes a life for a missed block and locks that shape's button, unless a countdown is already
	/// running for it.
	/// </summary>
	public void DecreaseMissingObject (int shapeIndex)
	{
		if (gameIsOver)
			return;

		lives--;

		UITextLives.text = lives.ToString ();

		amtTextLives.Play ();

		if (UIButtons[shapeIndex].interactable)
			CountDownTimeForButton (shapeIndex);

		if (lives <= 0) {
			GameOver ();
		}
	}

	private void CountDownTimeForButton (int shapeIndex)
	{
		UIButtons [shapeIndex].interactable = false;
		Text txtCountDown = UIButtons [shapeIndex].GetComponentInChildren<Text> ();
		StartCoroutine (CountSeconds (txtCountDown, shapeIndex));
	}

	/// <summary>
	/// Shows 3, 2 and 1 for about a second each, then re-enables the button and clears its text
	/// after the last second.
	/// </summary>
	private IEnumerator CountSeconds (Text txtCountDown, int shapeIndex)
	{
		for (int i = 3; i > 0; i--) {
			
			txtCountDown.text = i.ToString ();

			float timer = 0;
			while (timer < 1){
				yield return null;
				timer += Time.deltaTime;
			}

			if (i == 1) {
				UIButtons [shapeIndex].interactable = true;
				txtCountDown.text = string.Empty;
			}
		}
	}

	/// <summary>
	/// Stores the score under both keys; the leaderboard display compares them to decide whether to
	/// report before showing.
	/// </summary>
	private void SetBestScore (int score)
	{
		bestScore = score;
		PlayerPrefs.SetInt (BEST_SCORE, bestScore);
		PlayerPrefs.SetInt("random_speed", bestScore);
		_GoogleServicesManager.Instance.PostLeaderboard (bestScore);
	}

	private void GameOver ()	
	{

		AudioManager.Instance.GameOver ();


		gameIsOver = true;
		// Stops spawning, the achievement timer and any button countdowns, which is why every
		// button is disabled and its countdown text cleared below.
		StopAllCoroutines ();

		// Right minus wrong touches, floored at 0: 12 right and 5 wrong give 7, while 3 right and
		// 5 wrong give 0.
		int currentScore = rightTouches - wrongTouches > 0 ? rightTouches - wrongTouches : 0;

		if (currentScore > bestScore) {
			SetBestScore (currentScore);
			UITextScoreValue.color = Color.red;
		} else {
			UITextScoreValue.color = UITextBestScoreValue.color;
		}

		UITextWrongTouches.text = wrongTouches + string.Empty;
		UITextScoreValue.text = currentScore + string.Empty;
		UITextBestScoreValue.text = bestScore + string.Empty;

		foreach (Button b in UIButtons){
			b.interactable = false;
				b.GetComponentInChildren<Text>().text = string.Empty;
		}

		amtPanelGameOver.SetSpeed (1f);

		amtPanelGameOver.Play ();
	}

	/// <summary>
	/// Resets counters, lives, speed and spawn interval and re-enables the buttons, but leaves
	/// existing blocks alone. The right-touch text goes back to centered at x 0, undoing
	/// PlayNextAnimations.AlignTextRightTouches.
	/// </summary>
	public void ResetGame ()
	{
		countForUnlockAchievement = 0;
		rightTouches = 0;
		lives = 3;
		wrongTouches = 0;
		gameIsOver = false;

		BlockSpeed = MIN_BLOCK_SPEED;
		fireTime = MAX_FIRE_TIME;

		UITextRightTouches.text = rightTouches.ToString ();
		UITextRightTouches.alignment = TextAnchor.MiddleCenter;
		UITextRightTouches.rectTransform.SetLocalPositionX (0);

		UITextLives.text = lives.ToString ();

		foreach (Button b in UIButtons) {
			b.interactable = true;
		}
	}

	public void ReplayGame ()
	{
		AudioManager.Instance.GameMusic();

		// Each game-over animation gets speed -1 before it is played again.
		amtPanelGameOver.SetSpeed (-1f);
		amtImageRightTouches.SetSpeed (-1f);
		amtImageWrongTouches.SetSpeed (-1f);
		amtTextWrongTouches.SetSpeed (-1f);
		amtTextScore.SetSpeed (-1f);
		amtTextScoreValue.SetSpeed (-1f);
		amtTextBestScore.SetSpeed (-1f);
		amtTextBestScoreValue.SetSpeed (-1f);

		amtPanelGameOver.Play ();
		amtImageRightTouches.Play ();
		amtImageWrongTouches.Play ();
		amtTextWrongTouches.Play ();
		amtTextScore.Play ();
		amtTextScoreValue.Play ();
		amtTextBestScore.Play ();
		amtTextBestScoreValue.Play ();
		gameoverButtons.SetActive(false);

		// The reset runs before the coroutines restart, so the first spawns use the starting
		// interval.
		ResetGame ();
		StartCoroutine (WaitForFire ());

		StartCoroutine (DealWithAchievement ());
	}

	void Update(){
		// Ramps speed up and the spawn interval down each frame until either passes its bound; the
		// last step can overshoot slightly.
		if (BlockSpeed <= MAX_BLOCK_SPEED && fireTime >= MIN_FIRE_TIME) {
			BlockSpeed += deltaBlockSpeed * Time.deltaTime;
			fireTime -= deltaFireTime * Time.deltaTime;
		}
	}

	#endregion
}
