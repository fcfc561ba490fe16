/*
 * Keeps game-wide state in static fields and moves options, the unlocked encounter number and
 * per-encounter stars to and from PlayerPrefs. Both load methods read currentEncounter, and both
 * default it to 1.
 */
using UnityEngine;

public class GameData
{
	public const int totalEncounters = 25;
	
	public static Character[] players;
	public static Enemy enemy;
	public static int[] stars;
	public static int soundEnable;
	public static int musicEnable;
	
	public static int currentEncounter;
	public static int selectedEncounter;
	public static int gameMode;
	
	public static int firstTimePlaying;
	public static int playCounter;
	
	
	public static void LoadData()
	{
		soundEnable = PlayerPrefs.GetInt("soundEnable",1);
		musicEnable = PlayerPrefs.GetInt("musicEnable",1);
		currentEncounter = PlayerPrefs.GetInt("encounter",1);
	}
	
	public static void StoreOptionsData()
	{
		PlayerPrefs.SetInt("soundEnable",soundEnable);
		PlayerPrefs.SetInt("musicEnable",musicEnable);
	}
	
	public static void LoadEncounterStars()
	{
		currentEncounter = PlayerPrefs.GetInt("encounter",1);
		// There is one entry per unlocked encounter, stored under keys counted from 1. Example:
		// encounter 3 fills stars[0..2] from "stars1" to "stars3", and a missing key gives 0.
		stars = new int[currentEncounter];

		for(int i=0; i<stars.Length; i++)
		{
			stars[i] = PlayerPrefs.GetInt("stars"+(i+1),0);
		}
		
	}
}
