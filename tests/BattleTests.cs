/*
 * Plays whole battles through the Play helper, which starts each test from fresh saved preferences
 * and drives frames, clicks and keys as command strings. Each test then checks the outcome in the
 * GameData and EncountersGame statics, in scene objects found by name, in PlayerPrefs and in the
 * console output. The helpers pin damage ranges or HP so that a fight ends the way the test needs.
 * Because the engine is one static world, each test begins with Play.Fight, Play.Start or
 * Play.Endless, which reload it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BattleTests
{
	/// <summary>
	/// A GameObject.Find hit counts as shown, so this is true once the end-of-game panel is active.
	/// </summary>
	static bool Over => Play.Active("GameOver");

	static void Win()
	{
		// The enemy deals nothing, hero 0 deals exactly 5 and the enemy sits at 1 HP, so the first
		// hit that lands ends the fight with the party untouched. Misses only delay it until
		// Play.Until's time limit.
		GameData.enemy.minDamage = GameData.enemy.maxDamage = 0;
		GameData.players[0].minDamage = GameData.players[0].maxDamage = 5;
		GameData.enemy.HealthPoints = 1;
		Play.Until(() => Over);
		// Runs 0.1 s more of frames after GameOver first appears, so the assertions see what the
		// following frames set up.
		Play.Do("wait 0.1");
	}

	static void KillOneHero()
	{
		// At 1 HP, any hit that lands kills. Healing the survivors right after the first death
		// keeps the count of dead at one for the rest of the fight.
		foreach (Character hero in GameData.players)
			hero.HealthPoints = 1;
		Play.Until(() => GameData.players.Any(h => h.HealthPoints == 0));
		foreach (Character hero in GameData.players.Where(h => h.HealthPoints > 0))
			hero.HealthPoints = hero.MaxHealthPoints;
	}

	/// <summary>
	/// Counts the children under the result panel's second child; the tests read this as the stars
	/// shown.
	/// </summary>
	static int EarnedStars => GameObject.Find("EncounterResult").transform.GetChild(1).childCount;

	/// <summary>
	/// Returns the sprite name of the bar image three levels under the hero object named by class,
	/// or null when there is no sprite. The tests expect "red", "orange" or "green".
	/// </summary>
	static string Bar(int hero) => GameObject.Find(Character.charClasses[hero]).transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Image>().sprite?.name;

	/// <summary>
	/// A press and a release fire the skill. With the default -1, no hero is clicked, so a skill
	/// that needs a target stays selected.
	/// </summary>
	static void Tap(int skill, int hero = -1)
	{
		Play.Do("click onSkillButton1Down " + skill, "click onSkillButton1Up " + skill);
		if (hero >= 0) Play.Do("click onCharClick " + hero);
	}

	[Fact]
	public void VictoryKeepsTheBestStarsAndUnlocksOnlyFromTheFurthest()
	{
		Play.Fight(1);
		Play.Do("wait 2");
		Win();
		Assert.True(Play.Active("Next"));
		Assert.Equal(3, EarnedStars);
		Assert.Matches("0 MINUTES [0-9]+ SECONDS", Play.Text("Time"));
		Assert.Equal(2, PlayerPrefs.GetInt("encounter", 1));
		Assert.Equal(3, PlayerPrefs.GetInt("stars1", 0));

		// Retrying encounter 1 shows its five hints again, so all five are clicked through before
		// play resumes.
		Play.Do("click OnRetry", "click OnNextHint", "click OnNextHint", "click OnNextHint", "click OnNextHint", "click OnNextHint");
		KillOneHero();
		Win();
		Assert.Equal(1, EncountersGame.stars);
		Assert.Equal(1, EarnedStars);
		Assert.Equal(3, PlayerPrefs.GetInt("stars1", 0));
		Assert.Equal(2, PlayerPrefs.GetInt("encounter", 1));
	}

	[Fact]
	public void DefeatWhenAllFiveAreDown()
	{
		Play.Fight(3);
		GameData.enemy.HealthPoints = 100000;
		foreach (Character hero in GameData.players)
			hero.HealthPoints = 1;
		Play.Until(() => Over);
		Assert.True(GameData.players.All(h => h.HealthPoints == 0));
		Assert.True(Play.Active("Defeat"));
		Assert.False(Play.Active("Next"));
		Assert.Equal(3, PlayerPrefs.GetInt("encounter", 1));
		Assert.Contains("[sound] LoseJingle", Play.Output);
	}

	[Fact]
	public void HealOverTimeTicksFourTimesThroughTheHpBands()
	{
		Play.Fight(3);
		Play.Harmless();
		GameData.players[0].HealthPoints = 5;
		Tap(3, 0);
		Assert.Equal(15, GameData.players[0].HealthPoints);
		Assert.Equal("red", Bar(0));
		// This overload of Assert.Contains passes if any of the formatted health-drop lines
		// appears in the log.
		Assert.Contains(GameStrings.healthDrop.Select(s => string.Format(s, "WARRIOR")), Play.Log.Contains);
		Play.Do("wait 1");
		Assert.Equal(25, GameData.players[0].HealthPoints);
		Assert.Equal("orange", Bar(0));
		Play.Do("wait 2");
		Assert.Equal(45, GameData.players[0].HealthPoints);
		Assert.Equal("green", Bar(0));
		Assert.Equal("45/85", Play.Text("HpText"));
		Play.Do("wait 3");
		Assert.Equal(45, GameData.players[0].HealthPoints);
	}

	[Fact]
	public void EnemyHpLinesAtHalfQuarterAndFivePercent()
	{
		Play.Fight(3);
		GameData.enemy.minDamage = GameData.enemy.maxDamage = 0;
		GameData.players[0].minDamage = GameData.players[0].maxDamage = 1;
		foreach ((int hp, string[] lines) in new[] { (100, GameStrings.enemy50hp), (50, GameStrings.enemy25hp), (10, GameStrings.enemy5hp) })
		{
			GameData.enemy.HealthPoints = hp;
			Play.Do("wait 1.3");
			Assert.Contains(lines.Select(s => string.Format(s, "ENEMY")), Play.Log.Contains);
		}
	}

	[Fact]
	public void SingleHealsClampRespectCooldownAndSkipTheDead()
	{
		Play.Fight(3);
		Play.Harmless();
		GameData.players[1].HealthPoints = 50;
		Tap(1);
		Assert.True(Play.Active("Selected"));
		Play.Do("click onCharClick 1");
		Assert.Equal(65, GameData.players[1].HealthPoints);
		Assert.Contains("PALADIN is HEALED for 15 HP.", Play.Log);
		Assert.False(Play.Active("Selected"));
		// The cooldown label under the skill reads 3 right after use.
		Assert.Equal("3", GameObject.Find("Skill1").transform.GetChild(2).GetComponent<Text>().text);

		GameData.players[2].HealthPoints = 10;
		// Tapped again while on cooldown, skill 1 leaves hero 2 at 10.
		Tap(1, 2);
		Assert.Equal(10, GameData.players[2].HealthPoints);
		Play.Do("wait 3.1");
		GameData.players[3].HealthPoints = 0;
		// Skill 0 aimed at a dead hero does nothing and stays selected, so the following click on
		// hero 2 heals by 15 to 20.
		Tap(0, 3);
		Assert.Equal(0, GameData.players[3].HealthPoints);
		Play.Do("click onCharClick 2");
		Assert.InRange(GameData.players[2].HealthPoints, 25, 30);
	}

	[Fact]
	public void GroupHealActsAtOnceOnTheLiving()
	{
		Play.Fight(3);
		Play.Harmless();
		foreach (Character hero in GameData.players)
			hero.HealthPoints = 1;
		GameData.players[4].HealthPoints = 0;
		Tap(2);
		Assert.All(GameData.players.Take(4), h => Assert.InRange(h.HealthPoints, 11, 21));
		Assert.Equal(0, GameData.players[4].HealthPoints);
	}

	[Fact]
	public void ResurrectBringsTheDeadBackToFullAndCountsThemAlive()
	{
		Play.Fight(3);
		KillOneHero();
		int dead = System.Array.FindIndex(GameData.players, h => h.HealthPoints == 0);
		Play.Harmless();
		Tap(4, (dead + 1) % 5);
		Assert.True(Play.Active("Selected"));
		Play.Do("click onCharClick " + dead);
		Assert.Equal(GameData.players[dead].MaxHealthPoints, GameData.players[dead].HealthPoints);
		Win();
		Assert.Equal(2, EncountersGame.stars);
	}

	[Fact]
	public void HoldingASkillShowsItsDescriptionAndPauses()
	{
		Play.Fight(3);
		Play.Do("click onSkillButton1Down 2", "wait 1.1");
		Assert.True(GameObject.Find("SkillDescriptions").transform.GetChild(2).gameObject.activeInHierarchy);
		float time = EncountersGame.gameTime;
		Play.Do("click onSkillButton1Up 2", "wait 1");
		Assert.Equal(time, EncountersGame.gameTime);
		Play.Do("click clickSkillDesc", "wait 1");
		Assert.False(Play.Active("SkillDescriptions"));
		Assert.True(EncountersGame.gameTime > time);
	}

	[Fact]
	public void HintsComeBeforePlay()
	{
		Play.Start(1, ("encounter", 2));
		Play.Do("click onEncounterClick", "wait 1", "click Encounter1");
		for (int i = 0; i < 5; i++)
		{
			Assert.True(Play.Active("Hint" + i));
			Play.Do("wait 1");
			Assert.Equal(0, EncountersGame.gameTime);
			Play.Do("click OnNextHint");
		}
		Assert.False(Play.Active("Hints"));
		Play.Do("wait 1");
		Assert.True(EncountersGame.gameTime > 0);

		Play.Start(1, ("encounter", 2));
		Play.Do("click onEncounterClick", "wait 1", "click Encounter2");
		Assert.True(Play.Active("Hint6"));
		Play.Do("click OnNextHint");
		Assert.False(Play.Active("Hints"));

		Play.Start(1);
		Play.Do("click onDungeonClick");
		Assert.True(Play.Active("Hint5"));
	}

	[Fact]
	public void PauseOptionsAndQuit()
	{
		Play.Fight(3);
		Play.Do("key escape");
		Assert.True(Play.Active("Pause"));
		float time = EncountersGame.gameTime;
		Play.Do("wait 1", "click onOptionClick", "click onSoundClick", "click onMusicClick");
		Assert.Equal(time, EncountersGame.gameTime);
		Assert.True(GameObject.Find("Game").GetComponent<AudioSource>().mute);
		Assert.True(GameObject.Find("Music").GetComponent<AudioSource>().mute);
		Play.Do("click onOptionReturn", "click onQuitButton");
		Assert.True(Play.Active("Quit") && !Play.Active("Pause"));
		Play.Do("click onCancelQuit", "click onPauseClick", "wait 1");
		Assert.False(Play.Active("Pause"));
		Assert.True(EncountersGame.gameTime > time);
		Play.Do("click onPauseClick", "click onQuitButton", "click onConfirmQuit");
		Assert.Equal(1, Engine.LoadedLevel);
	}

	[Fact]
	public void EndlessLevelsUpEveryFifteenSecondsAndShowsTheSurvivalTime()
	{
		Play.Endless();
		Assert.Equal(100000, GameData.enemy.MaxHealthPoints);
		Assert.Equal(195, GameData.players[0].MaxHealthPoints);
		Play.Harmless();
		Play.Do("wait 14.9");
		Assert.Equal(10, GameData.enemy.Level);
		Play.Do("wait 0.2");
		Assert.Equal(11, GameData.enemy.Level);
		Play.Do("wait 15");
		Assert.Equal(12, GameData.enemy.Level);
		// minDamage is still 0 from Harmless, so enemy hits roll from 0 to 100 until the 1-HP
		// party falls.
		GameData.enemy.maxDamage = 100;
		foreach (Character hero in GameData.players)
			hero.HealthPoints = 1;
		Play.Until(() => Over);
		Assert.True(Play.Active("EndlessResult"));
		// The cast truncates, so the shown seconds are whole seconds of gameTime.
		Assert.Equal("0 MINUTES " + (int)EncountersGame.gameTime + " SECONDS", Play.Text("Time"));
	}

	[Fact]
	public void AnimationEventsHideTheEffectAndStopTheStar()
	{
		Play.Fight(3);
		Play.Until(() => Play.Active("DamageEffect"));
		Play.Do("key escape");
		deactivate[] effects = Engine.Roots.SelectMany(r => r.GetComponentsInChildren<deactivate>()).ToArray();
		Play.Do("click deactivateObject");
		Assert.False(effects[0].gameObject.activeSelf);
		Assert.Equal(effects.Length - 1, Engine.Roots.SelectMany(r => r.GetComponentsInChildren<deactivate>()).Count());

		Play.Do("click onPauseClick");
		Win();
		// After the win, the deactivate command stops the Star animator.
		Play.Do("click deactivate");
		Assert.False(GameObject.Find("Star").GetComponent<Animator>().enabled);
	}

	[Fact]
	public void AfterGameOverTheInterstitialShowsFromTheSecondPlay()
	{
		Play.Fight(3);
		Win();
		Play.Do("click onNext");
		Assert.Equal(4, GameData.enemy.Level);
		Assert.DoesNotContain("[ad] interstitial", Play.Output);
		Win();
		Play.Do("click OnRetry");
		Assert.Contains("[ad] interstitial", Play.Output);
		Assert.Equal(4, GameData.enemy.Level);
		Assert.False(Over);
		Win();
		Play.Do("click onMenu");
		Assert.Equal(1, Engine.LoadedLevel);
		// Splitting on the marker and skipping the first piece counts its occurrences; exactly one
		// interstitial shows over the three games.
		Assert.Single(Play.Output.Split("[ad] interstitial").Skip(1));
	}

	[Fact]
	public void BattleKeepsSoundAndMusicOffWhenSavedOff()
	{
		Play.Fight(3, ("soundEnable", 0), ("musicEnable", 0));
		Play.Do("wait 5");
		Assert.True(GameObject.Find("Game").GetComponent<AudioSource>().mute);
		Assert.True(GameObject.Find("Music").GetComponent<AudioSource>().mute);
		Assert.DoesNotContain("[music]", Play.Output);
		Assert.DoesNotContain("[sound]", Play.Output);
	}
}
