using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// The tests share the engine's static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	readonly StringWriter log = new StringWriter();
	static GameManager gm => GameManager.getInstance;
	static Vector3 PlayerPosition => Scene.player.transform.position;

	public GameTests()
	{
		Console.SetOut(log);
		Application.identifier = "com.example.endlessrunner.tests";
		Engine.scenes[0] = Scene.Build;
		PlayerPrefs.DeleteAll();
		SceneManager.LoadScene(0);
		Engine.Run(0.1f);
	}

	static void Tap(string button)
	{
		Assert.True(Scene.buttons[button].gameObject.activeInHierarchy, button + " is not shown");
		Scene.buttons[button].onClick.Invoke();
		Engine.Run(0.3f);
	}

	[Fact]
	public void RunScoresAndSavesTheBest()
	{
		Tap("play");
		Engine.Run(1.7f);
		Assert.InRange(gm.score, 19, 21);
		Assert.InRange(PlayerPosition.z, 39f, 41f);
		Assert.InRange(PlayerPrefs.GetInt("bestscore", 0), gm.score - 1, gm.score);
	}
}
