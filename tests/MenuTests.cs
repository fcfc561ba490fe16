/*
 * Walks the front of the game: the splash and its banner ad, the encounter picker fed by saved
 * progress, the sound and music toggles saved on leaving options, and Escape handling in the menu.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
	[Fact]
	public void SplashFadesThenLoadsAdsAndTheMenu()
	{
		// By 1.9 s the splash alpha is under 0.1, the banner ad follows by 2.1 s, and the menu
		// level loads between 2.1 s and 4.1 s.
		Play.Start(0);
		Play.Do("wait 1.9");
		Assert.True(GameObject.Find("Splash").GetComponent<Image>().color.a < 0.1f);
		Assert.DoesNotContain("[ad] banner", Play.Output);
		Play.Do("wait 0.2");
		Assert.Contains("[ad] banner", Play.Output);
		Assert.Equal(0, Engine.LoadedLevel);
		Play.Do("wait 2");
		Assert.Equal(1, Engine.LoadedLevel);
		Assert.True(Play.Active("MainMenu"));
	}

	/// <summary>
	/// Counts the Text components under an encounter button's second child as its stars.
	/// </summary>
	static int Stars(int encounter) => GameObject.Find("Encounter" + encounter).transform.GetChild(1).gameObject.GetComponentsInChildren<Text>().Length;

	[Fact]
	public void MenuShowsSavedProgressAndStartsTheChosenEncounter()
	{
		// With encounter 3 reached, buttons 1 to 3 are unlocked; child 2 is active only on button
		// 4. Clicking 4 keeps the menu level, while 3 loads level 2 with a level-3 enemy and
		// gameMode 1.
		Play.Start(1, ("encounter", 3), ("stars1", 2), ("stars2", 3));
		Play.Do("click onEncounterClick", "wait 1");
		Assert.Equal(new[] { 2, 3, 0, 0 }, Enumerable.Range(1, 4).Select(Stars));
		Assert.False(GameObject.Find("Encounter3").transform.GetChild(2).gameObject.activeSelf);
		Assert.True(GameObject.Find("Encounter4").transform.GetChild(2).gameObject.activeSelf);
		Play.Do("click Encounter4", "wait 0.5");
		Assert.Equal(1, Engine.LoadedLevel);
		Play.Do("click Encounter3");
		Assert.Equal(2, Engine.LoadedLevel);
		Assert.Equal(3, GameData.enemy.Level);
		Assert.Equal(1, GameData.gameMode);

		// Once the last encounter is cleared, every button is unlocked and shows its stars.
		Play.Start(1, ("encounter", GameData.totalEncounters + 1), ("stars25", 3));
		Play.Do("click onEncounterClick", "wait 1");
		Assert.Equal(3, Stars(25));
		Assert.False(GameObject.Find("Encounter25").transform.GetChild(2).gameObject.activeSelf);
	}

	[Fact]
	public void SoundAndMusicTogglesMuteAndAreSavedOnLeavingOptions()
	{
		Play.Start(1);
		Play.Do("click onOptionsClick", "wait 1", "click onSoundClick", "click onMusicClick");
		Assert.True(GameObject.Find("Menu").GetComponent<AudioSource>().mute);
		Assert.True(GameObject.Find("musicSource").GetComponent<AudioSource>().mute);
		Assert.Equal("text_off", GameObject.Find("SoundButton").transform.GetChild(0).GetComponent<Image>().sprite.name);
		Assert.Equal(1, PlayerPrefs.GetInt("soundEnable", 1));
		Play.Do("click onOptionBack", "wait 1");
		Assert.Equal(0, PlayerPrefs.GetInt("soundEnable", 1));
		Assert.Equal(0, PlayerPrefs.GetInt("musicEnable", 1));

		Engine.Load(1);
		Play.Do("wait 0.1");
		Assert.True(GameObject.Find("Menu").GetComponent<AudioSource>().mute);
		Assert.True(GameObject.Find("musicSource").GetComponent<AudioSource>().mute);
		Play.Do("click onOptionsClick", "wait 1", "click onSoundClick");
		Assert.False(GameObject.Find("Menu").GetComponent<AudioSource>().mute);
		Assert.Equal("text_on", GameObject.Find("SoundButton").transform.GetChild(0).GetComponent<Image>().sprite.name);
	}

	[Fact]
	public void EscapeClosesTheOpenMenuElseAsksToQuit()
	{
		Play.Start(1);
		Play.Do("click onOptionsClick", "wait 1", "key escape", "wait 1");
		Assert.False(Play.Active("OptionsMenu"));
		Play.Do("click onEncounterClick", "wait 1", "key escape", "wait 1");
		Assert.False(Play.Active("EncountersMenu"));
		Assert.True(Play.Active("MainMenu"));
		Assert.Equal(1500, GameObject.Find("Canvas").transform.GetChild(4).localPosition.x);
		Play.Do("key escape");
		Assert.True(Play.Active("QuitDialog"));
		Play.Do("click onQuitCancel");
		Assert.False(Play.Active("QuitDialog"));
	}
}
