/*
 * Drives the endless-runner game end to end through a scripted engine and asserts on game state,
 * PlayerPrefs and captured console output. The constructor gives each test a freshly loaded scene
 * with cleared PlayerPrefs. Tests then act through button taps, Scene.Touch and timed Engine.Run
 * steps. Sounds, ads, toasts and Android calls are checked as lines in the captured log. Many
 * assertions sit inside timing windows, so the order and length of the Engine.Run calls matter.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using GooglePlayGames;
using Xunit;
using Object = UnityEngine.Object;

// The tests share the engine's static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	/// <summary>
	/// xUnit builds a new GameTests for each test, so each log holds only that test's output, which
	/// Count relies on.
	/// </summary>
	readonly StringWriter log = new StringWriter();
	/// <summary>
	/// Read on every access because the GameManager instance can be replaced; after going home the
	/// old reference compares equal to null.
	/// </summary>
	static GameManager gm => GameManager.getInstance;
	static ContinueHandler Continue => GameManager.getInstance.continueUI.GetComponent<ContinueHandler>();
	static Vector3 PlayerPosition => Scene.player.transform.position;

	/// <summary>
	/// Order matters: the scene builder is set before LoadScene, and prefs are wiped so coins,
	/// characters and best scores from one test never leak into the next.
	/// </summary>
	public GameTests()
	{
		Console.SetOut(log);
		Application.identifier = "com.example.endlessrunner.tests";
		Engine.scenes[0] = Scene.Build;
		PlayerPrefs.DeleteAll();
		SceneManager.LoadScene(0);
		// The short run lets startup finish, including the Play Games sign-in that
		// PlayGamesSignsInAndShowsTheBestScore expects.
		Engine.Run(0.1f);
	}

	/// <summary>
	/// Fails if the button is hidden, so a test cannot reach a handler the player couldn't, then
	/// runs 0.3 s so the handler's effects settle.
	/// </summary>
	static void Tap(string button)
	{
		Assert.True(Scene.buttons[button].gameObject.activeInHierarchy, button + " is not shown");
		Scene.buttons[button].onClick.Invoke();
		Engine.Run(0.3f);
	}

	static void Shown(string button, bool shown) => Assert.Equal(shown, Scene.buttons[button].gameObject.activeInHierarchy);

	/// <summary>
	/// 1.1 s covers the death delay; AHurdleEndsTheRunOnce shows the continue screen appears
	/// between 0.9 and 1.1 s after the hit.
	/// </summary>
	static void Hit()
	{
		Assert.True(Scene.Touch("hurdle"));
		Engine.Run(1.1f);
	}

	/// <summary>
	/// Counts non-overlapping occurrences: "x a x" split on "x" gives 3 pieces, so 2.
	/// </summary>
	static int Count(string text, string part) => text.Split(part).Length - 1;

	[Fact]
	public void RunScoresAndSavesTheBest()
	{
		Tap("play");
		// With Tap's 0.3 s this is 2 s of running: about 10 points and 20 units of z per second,
		// giving score ≈ 20 and z ≈ 40; the saved best may trail by one point.
		Engine.Run(1.7f);
		Assert.InRange(gm.score, 19, 21);
		Assert.InRange(PlayerPosition.z, 39f, 41f);
		Assert.InRange(PlayerPrefs.GetInt("bestscore", 0), gm.score - 1, gm.score);
	}

	[Fact]
	public void CoinsAreCountedOnceAndPulledByTheMagnet()
	{
		Tap("play");
		// Sorted by z so coins[0] is nearest the player and coins.Last() the farthest.
		Coin[] coins = Object.FindObjectsOfType<Coin>().OrderBy(c => c.transform.position.z).ToArray();
		coins[0].gameObject.SendMessage("OnTriggerEnter", Scene.playerCollider);
		// The second trigger checks that a coin is only counted once.
		coins[0].gameObject.SendMessage("OnTriggerEnter", Scene.playerCollider);
		Engine.Run(0.1f);
		Assert.False(coins[0].gameObject.activeSelf);
		Assert.Equal("1", gm.coinsTxt.text);
		Assert.Equal(1, PlayerPrefs.GetInt("totalcoins", 0));
		Assert.Contains("Sound: coinpickup", log.ToString());

		gm.ActivateDoubleCoinsPower();
		coins[1].gameObject.SendMessage("OnTriggerEnter", Scene.playerCollider);
		// A non-player collider still hides coin 2 but adds nothing: 1 from coin 0 plus 2 from the
		// doubled coin 1 gives 3, while the saved total rises by 1 per coin to 2.
		coins[2].gameObject.SendMessage("OnTriggerEnter", new GameObject("Wall").AddComponent<Collider>());
		Engine.Run(0.1f);
		Assert.False(coins[2].gameObject.activeSelf);
		Assert.Equal(3, gm.coins);
		Assert.Equal(2, PlayerPrefs.GetInt("totalcoins", 0));

		Vector3 far = coins.Last().transform.position;
		float near = Vector3.Distance(coins[3].transform.position, PlayerPosition);
		gm.ActivateMagnetPower();
		Engine.Run(0.05f);
		// Within 0.05 s the magnet pulls a nearby coin more than 3 units closer but leaves the
		// farthest coin's z unchanged.
		Assert.True(Vector3.Distance(coins[3].transform.position, PlayerPosition) < near - 3f);
		Assert.Equal(far.z, coins.Last().transform.position.z);
	}

	[Fact]
	public void PowerUpsLastTheirTimeAndDoubleScoreDoublesTheRise()
	{
		// With magnet level 2, the doubles end by 5.1 s, but the magnet is still on at 7.8 s and
		// off by 8.1 s.
		PlayerPrefs.SetInt("magnet", 2);
		Tap("play");
		gm.ActivateMagnetPower();
		gm.ActivateDoubleCoinsPower();
		gm.ActivateDoubleScorePower();
		Assert.True(gm.magnetIndicator.activeSelf && gm.coinsIndicator.activeSelf && gm.scoreIndicator.activeSelf);
		int score = gm.score;
		Engine.Run(1f);
		// Double score gives about 20 points per second, against about 10 once it ends.
		Assert.InRange(gm.score - score, 19, 21);

		Engine.Run(4.1f);
		Assert.False(gm.isDoubleCoinsActivated || gm.coinsIndicator.activeSelf);
		Assert.False(gm.isDoubleScoreActivated || gm.scoreIndicator.activeSelf);
		score = gm.score;
		Engine.Run(1f);
		Assert.InRange(gm.score - score, 9, 11);
		Engine.Run(1.7f);
		Assert.True(gm.isMagnetActivated && gm.magnetIndicator.activeSelf);
		Engine.Run(0.3f);
		Assert.False(gm.isMagnetActivated || gm.magnetIndicator.activeSelf);
	}

	[Fact]
	public void AHurdleEndsTheRunOnceAndRampsTurnTheCamera()
	{
		Tap("play");
		float z = PlayerPosition.z;
		Assert.True(Scene.Touch("hurdle"));
		Assert.Equal("DIE", Scene.player.GetComponent<Animator>().state);
		// The hit pushes the player back about 5 units.
		Assert.Equal(z - 5f, PlayerPosition.z, 0.5f);
		Engine.Run(0.9f);
		Assert.False(gm.continueUI.activeSelf);
		int score = gm.score;
		Engine.Run(0.2f);
		Assert.True(gm.continueUI.activeSelf);
		Assert.Equal(score, gm.score);
		z = PlayerPosition.z;
		// A second hurdle during the death neither moves the player nor plays the dying sound
		// again.
		Assert.True(Scene.Touch("hurdle"));
		Engine.Run(0.5f);
		Assert.Equal(z, PlayerPosition.z);
		Assert.Equal(1, Count(log.ToString(), "Sound: dying"));

		Assert.True(Scene.Touch("rampstart"));
		Assert.True(SmoothFollowCSharp.followYAxis);
		Assert.True(Scene.Touch("rampend"));
		Assert.False(SmoothFollowCSharp.followYAxis);
	}

	[Fact]
	public void ContinueWithCoinsOrVideoElseTheGameEnds()
	{
		// Continue prices rise 200, 400, 600 across the three hits; 700 coins covers the first.
		PlayerPrefs.SetInt("totalcoins", 700);
		Tap("play");
		Engine.Run(1f);
		Hit();
		Shown("continue", true);
		Shown("video", false);
		Assert.Equal("200", Continue.continuePrice.text);
		int score = gm.score;
		// The untimed press plus Tap deduct 200 only once: 700 becomes 500.
		Scene.buttons["continue"].onClick.Invoke();
		Tap("continue");
		Assert.Equal(500, PlayerPrefs.GetInt("totalcoins", 0));
		Assert.False(gm.continueUI.activeSelf);
		Assert.Equal(GAMESTATE.PLAYING, gm.gameState);
		Assert.True(gm.score > score);
		Assert.Empty(Object.FindObjectsOfType<Hurdle>());

		// 300 coins is below the 400 price, so only the video option shows.
		PlayerPrefs.SetInt("totalcoins", 300);
		Engine.Run(8f);
		Hit();
		Shown("continue", false);
		Assert.Equal("400", Continue.continuePrice.text);
		Tap("video");
		Assert.Contains("Ad: rewarded video shown", log.ToString());
		Assert.Equal(300, PlayerPrefs.GetInt("totalcoins", 0));
		Assert.Equal(GAMESTATE.PLAYING, gm.gameState);

		Engine.Run(3f);
		Hit();
		Assert.Equal("600", Continue.continuePrice.text);
		// Availability is restored right after, so the toast comes from this one tap.
		NativeMediation.getInstance.isRewardedVideAvailable = false;
		Tap("video");
		NativeMediation.getInstance.isRewardedVideAvailable = true;
		Assert.Contains("Toast: Video not available", log.ToString());
		Engine.Run(1.5f);
		// After a failed video the countdown shows 2 and then runs out. The continue screen
		// closes, an interstitial follows a second later and game over a second after that.
		AdsManager.getInstance.OnFailedRewardedVideoEvent();
		Engine.Run(1.1f);
		Assert.Equal("2", Continue.counterTxt.text);
		Engine.Run(2f);
		Assert.False(gm.continueUI.activeSelf);
		Assert.DoesNotContain("Ad: interstitial shown", log.ToString());
		Engine.Run(1f);
		Assert.Contains("Ad: interstitial shown", log.ToString());
		Assert.False(gm.gameOverUI.activeSelf);
		Engine.Run(1f);
		Assert.True(gm.gameOverUI.activeSelf);
	}

	[Fact]
	public void GameOverShowsTheRunThenReplaysOrGoesHome()
	{
		Tap("play");
		Assert.True(Scene.Touch("coin"));
		Engine.Run(1f);
		Hit();
		Engine.Run(5f);
		// After the 5 s wait the stats list the single coin, and the best score equals this first
		// run's score.
		Assert.Equal("Coins : 1\nScore : " + gm.score + "\nBest Score : " + gm.score, gm.gameOverUI.GetComponent<GameOverHandler>().gameoverStats.text);

		Tap("replay");
		Assert.False(gm.gameOverUI.activeSelf);
		// Replay resets coins and restarts scoring; 0.3 s of running gives a score of about 3.
		Assert.InRange(gm.score, 1, 5);
		Assert.Equal(0, gm.coins);
		// The player is back within 6 units of the first patch and all 15 coins are restored.
		Assert.Equal(PlayerPosition.z, Scene.road.patches[0].transform.position.z, 6f);
		Assert.Equal(15, Object.FindObjectsOfType<Coin>().Length);

		int best = PlayerPrefs.GetInt("bestscore", 0);
		Hit();
		Engine.Run(5f);
		GameManager before = gm;
		Tap("home");
		// Unity's == reports the destroyed GameManager as null, showing home reloads the scene.
		Assert.True(before == null);
		Assert.True(Scene.title.activeSelf);
		Assert.False(gm.gameOverUI.activeSelf);
		Assert.Equal(GAMESTATE.READYTOSTART, gm.gameState);
		Assert.Equal(best, PlayerPrefs.GetInt("bestscore", 0));
		Assert.Equal(1, PlayerPrefs.GetInt("totalcoins", 0));
		// Prefs are flushed to PlayerPrefs.txt under persistentDataPath.
		Assert.Contains("bestscore=" + best, File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt")));
	}

	[Fact]
	public void CharactersAreBoughtSelectedAndShown()
	{
		CharacterSelection selection = Scene.selection.GetComponent<CharacterSelection>();
		Tap("characters");
		Shown("done", true);
		// Previous at index 0 stays at 0, and three taps of next stop at 2.
		Tap("previous");
		Assert.Equal(0, selection.currentCharacter);
		Tap("next");
		Tap("next");
		Tap("next");
		Assert.Equal(2, selection.currentCharacter);
		Assert.Equal("250", selection.characterPriceTxt.text);

		Tap("buy");
		Assert.Contains("Not enough coins", log.ToString());
		Shown("buy", true);

		PlayerPrefs.SetInt("totalcoins", 300);
		Tap("buy");
		// 300 minus the price of 250 leaves 50, and the character is marked owned.
		Assert.Equal(50, PlayerPrefs.GetInt("totalcoins", 0));
		Assert.Equal(1, PlayerPrefs.GetInt("character2", 0));
		Shown("buy", false);
		Tap("select");
		Assert.Equal(2, PlayerPrefs.GetInt("selectedCharacter", 0));
		Shown("done", true);
		PlayerAnimator animator = Scene.player.GetComponent<PlayerAnimator>();
		Assert.True(animator.characters[2].activeSelf);
		Assert.False(animator.characters[0].activeSelf);
		Tap("done");
		Assert.False(Scene.selection.activeSelf);
	}

	[Fact]
	public void HomeSceneStandsThePlayerStill()
	{
		Tap("play");
		Engine.Run(1f);
		// Called mid-run, it must stop movement, reset the score and return to READYTOSTART.
		gm.InitializeHomeScene();
		Engine.Run(0.2f);
		float z = PlayerPosition.z;
		Engine.Run(0.5f);
		Assert.Equal(z, PlayerPosition.z);
		Assert.Equal("IDLE", Scene.player.GetComponent<Animator>().state);
		Assert.Equal(0, gm.score);
		Assert.Equal(GAMESTATE.READYTOSTART, gm.gameState);
		Assert.True(gm.isGameOver);
	}

	[Fact]
	public void PlayGamesSignsInAndShowsTheBestScore()
	{
		Assert.True(AdsManager.getInstance.isSignedInToPlayGames);
		// With Play Games signed out, the leaderboard tap signs in again instead of opening the
		// leaderboard.
		PlayGamesPlatform.Instance.SignOut();
		AdsManager.getInstance.isSignedInToPlayGames = false;
		Tap("leaderboard");
		Assert.DoesNotContain("Leaderboard", log.ToString());
		Assert.True(PlayGamesPlatform.Instance.localUser.authenticated);

		Tap("play");
		gm.score = 1000000;
		Engine.Run(0.3f);
		Hit();
		// Pressed without Tap, so no time passes before checking that the run's score was
		// submitted.
		Scene.buttons["leaderboard"].onClick.Invoke();
		Assert.Contains("Leaderboard YOUR_LEADERBOARD_ID: you " + gm.score, log.ToString());
	}

	[Fact]
	public void ShareWritesAScreenshotAndStartsAChooser()
	{
		Scene.buttons["share"].onClick.Invoke();
		// The screenshot is written only at the end of the frame.
		Assert.DoesNotContain("startActivity", log.ToString());
		Engine.Run(0.1f);
		string text = log.ToString();
		string png = Regex.Match(text, @"parse\(file://(.+\.png)\)").Groups[1].Value;
		Assert.StartsWith(Application.persistentDataPath, png);
		// 0x89 is the first byte of the PNG signature.
		Assert.Equal(0x89, File.ReadAllBytes(png)[0]);
		Assert.Contains("EXTRA_TEXT, Can you beat my score?\n https://play.google.com/store/apps/details?id=" + Application.identifier, text);
		Assert.Contains("startActivity(android.content.Intent.createChooser)", text);
	}

	[Fact]
	public void InterstitialsReachTheAdPlugIn()
	{
		AdsManager.getInstance.ShowGameOverInterstitial();
		AdsManager.getInstance.ShowCrosspromotionInterstitial();
		Assert.Contains("Ad: interstitial shown", log.ToString());
		Assert.Contains("Ad: cross-promotion interstitial shown", log.ToString());
	}

	[Fact]
	public void PassedPatchesComeBackAheadAndTheGroundFollows()
	{
		Transform patch = Scene.road.patches[0].transform;
		// Hurdles hang directly under the patch, coins one level deeper.
		Component[] onPatch = Object.FindObjectsOfType<Hurdle>().Where(h => h.transform.parent == patch)
			.Concat<Component>(Object.FindObjectsOfType<Coin>().Where(c => c.transform.parent.parent == patch)).ToArray();
		Vector3[] stones = Stones(patch);
		Tap("play");
		RoadManager.getInstance.ResetAllTiles();
		// Lane 2 keeps the player clear of the patch's hurdles while it is passed.
		PlayerController.getInstance.currentLane = 2;
		Engine.Run(3.2f);
		// After 3.5 s the passed patch has been moved ahead to z 180, with its 9 hurdles and coins
		// active again.
		Assert.Equal(180f, patch.position.z);
		Assert.Equal(9, onPatch.Length);
		Assert.All(onPatch, c => Assert.True(c.gameObject.activeInHierarchy));
		Assert.All(Object.FindObjectsOfType<Hurdle>(), h => Assert.Equal(patch, h.transform.parent));
		Assert.NotEqual(stones, Stones(patch));
		// The stones are re-rotated on reuse but keep an x tilt of 7.5.
		Assert.All(Stones(patch), euler => Assert.Equal(7.5f, euler.x));
		Vector3 ground = Scene.ground.transform.position;
		// The ground keeps x 3 and y -1 and tracks the player's z.
		Assert.Equal(new[] { 3f, -1f, PlayerPosition.z }, new[] { ground.x, ground.y, ground.z });
	}

	/// <summary>
	/// The patch's first two children, taken as the stones, as Euler angles.
	/// </summary>
	static Vector3[] Stones(Transform patch) => Enumerable.Range(0, 2).Select(i => patch.GetChild(i).rotation.eulerAngles).ToArray();
}
