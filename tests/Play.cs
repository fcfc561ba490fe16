using System;
using System.IO;
using System.Linq;
using Facebook;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine is one static world: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the game through the example host, with fresh saved preferences and scores.</summary>
static class Play
{
	static StringWriter output;

	public static string Output => output.ToString();

	public static void Start(int level, params (string key, int value)[] prefs)
	{
		string dir = Directory.CreateTempSubdirectory().FullName;
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(dir, "prefs.txt"));
		Environment.SetEnvironmentVariable("FB_SCORES", Path.Combine(dir, "scores.txt"));
		Environment.SetEnvironmentVariable("FB_PLAYER", "Ann Lee");
		FB.LogOut();
		foreach (var p in prefs)
			PlayerPrefs.SetInt(p.key, p.value);
		GameData.playCounter = 0;
		GameData.selectedEncounter = 0;
		ShowAds.interstitial = new GoogleMobileAds.Api.InterstitialAd("test");
		Console.SetOut(output = new StringWriter());
		Levels.Register();
		Engine.Load(level);
	}

	/// <summary>Starts encounter n from the menu and reads its hints through.</summary>
	public static void Fight(int n, params (string key, int value)[] prefs)
	{
		Start(1, prefs.Append(("encounter", n)).ToArray());
		Do("click onEncounterClick", "wait 1", "click Encounter" + n);
		for (int i = n == 1 ? 5 : n == 2 ? 1 : 0; i > 0; i--)
			Do("click OnNextHint");
	}

	public static void Endless()
	{
		Start(1);
		Do("click onDungeonClick", "click OnNextHint");
	}

	public static void Do(params string[] commands)
	{
		foreach (string c in commands)
			Assert.True(Host.Command(c), c);
	}

	/// <summary>Runs frames until done, or fails after the given seconds of game time.</summary>
	public static void Until(Func<bool> done, float seconds = 120)
	{
		for (float t = 0; !done(); t += Host.FrameTime)
		{
			Assert.True(t < seconds, "timed out");
			Engine.Frame(Host.FrameTime);
		}
	}

	public static bool Active(string name) => GameObject.Find(name) != null;

	public static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;

	public static string Log => string.Join("\n", GameObject.Find("text_box").GetComponentsInChildren<Text>().Select(t => t.text));

	/// <summary>The enemy and the party leave each other's HP as it is.</summary>
	public static void Harmless()
	{
		GameData.enemy.minDamage = GameData.enemy.maxDamage = 0;
		GameData.players[0].minDamage = GameData.players[0].maxDamage = 0;
	}
}
