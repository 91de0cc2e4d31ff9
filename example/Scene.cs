// The host's part of scene 0: Unity is not served here and no scene file is written, so this composes in code the
// objects that the game's scene would hold and wires their public fields, as the editor would.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Holds scene 0's objects. Build reassigns every field on each load, so after a reload they point
/// at the new objects and not at the destroyed ones.
/// </summary>
public static class Scene
{
	public static GameObject player, ground, title, selection;
	public static Collider playerCollider;
	public static RoadManager road;
	// The scene's buttons under the commands that tap them.
	public static Dictionary<string, Button> buttons;

	/// <summary>
	/// Registered as scene 0's builder and run by LoadScene while Awake is held back, so every
	/// public field below is wired before any script's Awake or Start reads it; the order of the
	/// sections does not matter for that.
	/// </summary>
	public static void Build()
	{
		// A fresh dictionary on each build, since the buttons of an earlier load were destroyed
		// with their scene.
		buttons = new Dictionary<string, Button>();
		player = new GameObject("Player") { tag = "Player" };
		// Touch hands this collider to each OnTriggerEnter it sends.
		playerCollider = player.AddComponent<Collider>();
		PlayerController controller = player.AddComponent<PlayerController>();
		PlayerAnimator animator = controller.playerAnimator = player.AddComponent<PlayerAnimator>();
		animator.animator = player.AddComponent<Animator>();
		// Three models, one for each purchaseable character built below. PlayerAnimator shows the
		// model whose index equals the saved selectedCharacter, so the two counts must stay equal.
		animator.characters = Enumerable.Range(0, 3).Select(i => Make("Model " + i, player.transform)).ToArray();
		Make("Coin point", player.transform).tag = "coinPoint";

		ground = Make("Ground");
		ground.transform.position = new Vector3(0f, -1f, 0f);
		ground.AddComponent<BelowGround>();
		GameObject camera = Make("Camera");
		// SmoothFollowCSharp takes its offset at Start as camera minus player, here (0, 5, -10)
		// with the player at the origin, and keeps that distance from then on.
		camera.transform.position = new Vector3(0f, 5f, -10f);
		camera.AddComponent<SmoothFollowCSharp>().target = player.transform;

		GameManager gm = new GameObject("GameManager").AddComponent<GameManager>();
		gm.gameStartSpeed = 20f;
		gm.scoreTxt = Make("Score", gm.transform).AddComponent<Text>();
		gm.coinsTxt = Make("Coins", gm.transform).AddComponent<Text>();
		gm.magnetIndicator = Make("Magnet", gm.transform);
		gm.coinsIndicator = Make("Double coins", gm.transform);
		gm.scoreIndicator = Make("Double score", gm.transform);
		gm.showToast = gm.gameObject.AddComponent<ShowToast>();

		AdsManager ads = new GameObject("AdsManager").AddComponent<AdsManager>();
		ads.gameTitle = "Endless Runner";
		ads.socialMessage = "Can you beat my score?";

		AudioManager audio = new GameObject("AudioManager").AddComponent<AudioManager>();
		audio.audioSource = audio.gameObject.AddComponent<AudioSource>();
		// One clip per SOUNDEFFECT name, lowercased and in the enum's order, which is the order
		// PlayEffect indexes with (int)effect.
		audio.soundEffects = Enum.GetNames(typeof(SOUNDEFFECT)).Select(n => new AudioClip { name = n.ToLower() }).ToArray();

		road = new GameObject("Road").AddComponent<RoadManager>();
		// RoadManager lays these end to end from the player's z at its Start. With the player at 0
		// they sit at 0, 60 and 120, and the next patch to be relaid goes to 180.
		road.patches = Enumerable.Range(0, 3).Select(i => MakePatch("Patch " + i)).ToArray();

		title = Make("Title");
		// The title is hidden before StartGame runs, so a Status printed after the tap no longer
		// lists it.
		MakeButton("play", title, () => { title.SetActive(false); gm.StartGame(); });

		GameObject continuePanel = Make("Continue");
		ContinueHandler continueHandler = continuePanel.AddComponent<ContinueHandler>();
		continueHandler.counterTxt = Make("Counter", continuePanel.transform).AddComponent<Text>();
		continueHandler.continueBtn = MakeButton("continue", continuePanel);
		continueHandler.continuePrice = Make("Price", continueHandler.continueBtn.transform).AddComponent<Text>();
		continueHandler.watchVideo = MakeButton("video", continuePanel);
		gm.continueUI = continuePanel;

		// One Game over panel is shared by GameManager and ContinueHandler through their
		// gameOverUI fields.
		GameObject gameOver = gm.gameOverUI = continueHandler.gameOverUI = Make("Game over");
		GameOverHandler gameOverHandler = gameOver.AddComponent<GameOverHandler>();
		gameOverHandler.titleUI = title;
		gameOverHandler.gameoverStats = Make("Stats", gameOver.transform).AddComponent<Text>();
		gameOverHandler.replayBtn = MakeButton("replay", gameOver);
		gameOverHandler.homeBtn = MakeButton("home", gameOver);
		MakeButton("share", gameOver, ads.ShareScreenshot);

		selection = Make("Characters");
		CharacterSelection characterSelection = selection.AddComponent<CharacterSelection>();
		characterSelection.playerAnimator = animator;
		// Select passes the element's position as i, so character i costs 0, 100 or 250 and its
		// characterIndex matches model i on the player; character 0 costs nothing.
		characterSelection.allPurchaseableCharacters = new[] { 0, 100, 250 }.Select((price, i) =>
			new PurchaseableCharacter { character = new Sprite { name = "Character " + i }, price = price, characterIndex = i }).ToArray();
		characterSelection.character = Make("Character", selection.transform).AddComponent<Image>();
		characterSelection.characterPriceTxt = Make("Price", selection.transform).AddComponent<Text>();
		MakeButton("previous", selection, characterSelection.OnClickPreviousCharacter);
		MakeButton("next", selection, characterSelection.OnClickNextCharacter);
		// Buy, select and done are handed over as GameObjects and get their listeners here;
		// continue, video, replay and home get no listener in this method.
		characterSelection.buyBtn = MakeButton("buy", selection, characterSelection.OnClickBuyCharacter).gameObject;
		characterSelection.selectBtn = MakeButton("select", selection, characterSelection.OnClickSelectCharacter).gameObject;
		characterSelection.doneBtn = MakeButton("done", selection, characterSelection.OnClcikDone).gameObject;
		MakeButton("characters", title, () => selection.SetActive(true));
		MakeButton("leaderboard", title, ads.ShowPlayGameLeaderboards);

		// The panels are switched off while Build still runs, so after the load their scripts are
		// not awoken until a panel is first shown.
		continuePanel.SetActive(false);
		gameOver.SetActive(false);
		selection.SetActive(false);
	}

	/// <summary>
	/// A new object starts at the world origin and SetParent keeps that world position, so its
	/// local position becomes minus the parent's. Callers that care set localPosition afterwards,
	/// as MakeHurdle and the coin row do.
	/// </summary>
	static GameObject Make(string name, Transform parent = null)
	{
		GameObject g = new GameObject(name);
		g.transform.SetParent(parent);
		return g;
	}

	static Button MakeButton(string command, GameObject panel, Action onClick = null)
	{
		// Buttons are keyed by the command that taps them; a second button with the same command
		// would replace the first in the dictionary.
		Button button = buttons[command] = Make(command, panel.transform).AddComponent<Button>();
		button.gameObject.AddComponent<Animator>();
		if (onClick != null) button.onClick.AddListener(onClick);
		return button;
	}

	// A road patch with two stones, a row of coins, a hurdle and a ramp.
	static BuildingsPatch MakePatch(string name)
	{
		// Children along the 60-unit patch: a coin row at local z 10 with coins at 10 to 18, 2
		// apart, a hurdle at 30, the ramp start at 40 and the ramp end at 50.
		BuildingsPatch patch = Make(name).AddComponent<BuildingsPatch>();
		patch.patchLength = 60f;
		Make("Stone", patch.transform).tag = "stone";
		Make("Stone", patch.transform).tag = "stone";
		Hurdle coins = MakeHurdle(patch, HURDLTYPE.COINS, 10f);
		for (int i = 0; i < 5; i++) Make("Coin", coins.transform).AddComponent<Coin>().transform.localPosition = new Vector3(0f, 0f, 2f * i);
		MakeHurdle(patch, HURDLTYPE.HURDLE, 30f);
		// Both ramp ends are OTHER hurdles, told apart only by tag, which is what Touch matches
		// for rampstart and rampend.
		MakeHurdle(patch, HURDLTYPE.OTHER, 40f).tag = "rampstart";
		MakeHurdle(patch, HURDLTYPE.OTHER, 50f).tag = "rampend";
		return patch;
	}

	static Hurdle MakeHurdle(BuildingsPatch patch, HURDLTYPE type, float z)
	{
		// Named coins, hurdle or other after the lowercased type.
		Hurdle hurdle = Make(type.ToString().ToLower(), patch.transform).AddComponent<Hurdle>();
		hurdle.type = type;
		hurdle.transform.localPosition = new Vector3(0f, 0f, z);
		return hurdle;
	}

	/// <summary>
	/// Reports the player's contact with the next active coin, hurdle or ramp ahead, as the physics engine would;
	/// false when there is none.
	/// </summary>
	public static bool Touch(string what)
	{
		// Only objects active in the hierarchy are found, so coins and hurdles already switched
		// off are skipped. Of the rest, the nearest one at or ahead of the player's z wins.
		// Example: a player at z 12 on a patch at 0 picks the coin at 12, not the one at 10.
		float z = player.transform.position.z;
		Component next = (what == "coin" ? (IEnumerable<Component>)Object.FindObjectsOfType<Coin>()
			: Object.FindObjectsOfType<Hurdle>().Where(h => what == "hurdle" ? h.type == HURDLTYPE.HURDLE : h.tag == what))
			.Where(c => c.transform.position.z >= z).OrderBy(c => c.transform.position.z).FirstOrDefault();
		if (next == null) return false;
		// SendMessage calls OnTriggerEnter on every script of that object with the player's
		// collider, as a contact would.
		next.gameObject.SendMessage("OnTriggerEnter", playerCollider);
		return true;
	}

	/// <summary>One line of what the screen shows.</summary>
	public static string Status()
	{
		GameManager gm = GameManager.getInstance;
		// Counts saved in PlayerPrefs read as 0 until they are first stored, and a Text that was
		// never written prints as empty.
		string line = "score " + gm.scoreTxt.text + " | coins " + gm.coinsTxt.text + " | total " + PlayerPrefs.GetInt("totalcoins", 0)
			+ " | best " + PlayerPrefs.GetInt("bestscore", 0) + " | speed " + PlayerController.getInstance.maxSpeed
			+ " | camera follows height: " + (SmoothFollowCSharp.followYAxis ? "yes" : "no");
		// Indicators are checked by their own flag, not their parents'.
		foreach (GameObject indicator in new[] { gm.magnetIndicator, gm.coinsIndicator, gm.scoreIndicator })
			if (indicator.activeSelf) line += " | " + indicator.name + " on";
		// Panels use activeInHierarchy, so a panel is listed only when it and all its parents are
		// on.
		foreach (GameObject panel in new[] { title, gm.continueUI, gm.gameOverUI, selection })
			if (panel.activeInHierarchy) line += " | " + panel.name + ":" + Shown(panel.transform);
		return line;
	}

	/// <summary>
	/// Walks the children depth first and skips an inactive child together with everything below
	/// it. For example, the title at start yields " [play] [characters] [leaderboard]".
	/// </summary>
	static string Shown(Transform t)
	{
		string shown = "";
		for (int i = 0; i < t.childCount; i++)
		{
			GameObject child = t.GetChild(i).gameObject;
			if (!child.activeSelf) continue;
			// Newlines in a text are shown as commas so the status stays on one line.
			if (child.GetComponent<Text>() != null) shown += " " + child.name + " \"" + child.GetComponent<Text>().text?.Replace("\n", ", ") + "\"";
			if (child.GetComponent<Image>() != null) shown += " " + child.GetComponent<Image>().sprite.name;
			if (child.GetComponent<Button>() != null) shown += " [" + child.name + "]";
			shown += Shown(child.transform);
		}
		return shown;
	}
}
