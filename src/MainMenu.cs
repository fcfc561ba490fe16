/*
 * Runs the main menu. On start it loads options and stars from GameData, mutes sources and swaps
 * button sprites to match, and wires a listener onto each unlocked encounter button that stores
 * the chosen encounter and loads scene 2. Options and encounter panels slide in and out through
 * coroutines, and leaving a panel stops any slide still running first. Escape and the quit button
 * close the open panel or show the quit confirmation.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;


public class MainMenu : MonoBehaviour 
{
	public AudioSource audioSource, musicSource;
	public AudioClip buttonClick;

	public Transform OptionsMenu, EncountersMenu, MainMenuTr;
	public GameObject musicButton, soundButton, encountersContent;
	public GameObject blackBG;

	Sprite off_sprite, on_sprite;
	
	void Start()
	{
		// Because of this cap, each 0.01s wait in the slide coroutines lasts about a frame.
		Application.targetFrameRate = 30;

		audioSource = GameObject.Find("Menu").GetComponent<AudioSource>();
		musicSource = GameObject.Find("musicSource").GetComponent<AudioSource>();

		off_sprite = Resources.Load<Sprite>("Sprites/OptionsPauseHint/text_off");
		on_sprite = Resources.Load<Sprite>("Sprites/OptionsPauseHint/text_on");
		GameData.LoadData();

		// LoadData runs first, and LoadEncounterStars then rereads currentEncounter from the same
		// key to size the stars array.
		GameData.LoadEncounterStars();
		

		if( GameData.musicEnable == 0)
		{
			musicSource.mute = true;
			musicButton.transform.GetChild(0).GetComponent<Image>().sprite = off_sprite;
		}

		if( GameData.soundEnable == 0)
		{
			audioSource.mute = true;
			soundButton.transform.GetChild(0).GetComponent<Image>().sprite = off_sprite;
		}

		// The first encounter is always playable, and unlike the loop's buttons it plays no click
		// sound.
		encountersContent.transform.GetChild(0).gameObject.GetComponent<Button>().onClick.AddListener(()=>
			{
				GameData.selectedEncounter = 1;
				
				Application.LoadLevel(2);
			});


		// Buttons from index 1 up to currentEncounter-1 are unlocked; a button at child index i
		// starts encounter i+1; once the last one is cleared, currentEncounter is past the last button.
		for(int i=1; i<GameData.currentEncounter && i<GameData.totalEncounters; i++)
		{
			GameObject btn = encountersContent.transform.GetChild(i).gameObject;

			// A per-iteration copy, so each listener keeps its own encounter number rather than
			// the loop's final value.
			int idx = i+1;
			
			btn.GetComponent<Button>().onClick.AddListener(()=>
			     {
					playButtonSound();
					
					GameData.selectedEncounter = idx;
					
					Application.LoadLevel(2);
				});
			
			// Children 2 and 3 are turned off only on the buttons this loop reaches.
			btn.transform.GetChild(2).gameObject.SetActive(false);
			btn.transform.GetChild(3).gameObject.SetActive(false);

			// Stars go on the previous button, child i-1, because stars[i-1] belongs to encounter
			// i; the last unlocked encounter gets its stars after the loop.
			GameObject prevBtn = encountersContent.transform.GetChild(i-1).gameObject;

			Transform starsTr = prevBtn.transform.GetChild(1);
			
			for(int ii=0; ii<GameData.stars[i-1]; ii++)
			{

				starsTr.GetChild(ii).gameObject.SetActive(true);
			}
		}

		// The last unlocked encounter has stars only once the last encounter is cleared.
		int last = Mathf.Min(GameData.currentEncounter, GameData.totalEncounters) - 1;
		// stars has currentEncounter entries and last is at most currentEncounter-1, so the index
		// stays in range. Example: currentEncounter 3 gives last 2, after the loop has filled
		// buttons 0 and 1.
		for(int ii=0; ii<GameData.stars[last]; ii++)
		{
			encountersContent.transform.GetChild(last).GetChild(1).GetChild(ii).gameObject.SetActive(true);
		}
	}

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			QuitButton();
		}
	}

	public void onEncounterClick()
	{
		playButtonSound();
		GameData.gameMode = 1;//encounters

		// The coroutine is kept running by this component, so StopAllCoroutines here can end it.
		StartCoroutine(slideEncountersMenu(true));
		
	}


	public void onDungeonClick()
	{
		playButtonSound();
		GameData.gameMode = 2;//dungeons mode
		Application.LoadLevel(2);
	}

	public void onOptionsClick()
	{
		playButtonSound();
		StartCoroutine(slideOptionsMenu(true));
	}

	#region open_url

	public void onFBButton()
	{
		playButtonSound();
		Application.OpenURL("https://www.facebook.com/belratia");
	}

	public void onTTButton()
	{
		playButtonSound();
		Application.OpenURL("https://www.twitter.com/belratia");
	}

	#endregion open_url

	public void onEncountersBack()
	{
		playButtonSound();
		
		// Stops a slide still under way, which would otherwise pull against this one forever.
		StopAllCoroutines();
		StartCoroutine(slideEncountersMenu(false));
		
	}


	public void onSoundClick()
	{
		if(GameData.soundEnable== 1)
		{
			soundButton.transform.GetChild(0).GetComponent<Image>().sprite = off_sprite;
			GameData.soundEnable = 0;
			audioSource.mute = true;
		}
		else
		{
			soundButton.transform.GetChild(0).GetComponent<Image>().sprite = on_sprite;

			GameData.soundEnable = 1;
			audioSource.mute = false;
		}

		// The click plays after the toggle, so turning sound off is silent and turning it on is
		// heard.
		playButtonSound();
	}

	public void onMusicClick()
	{
		if(GameData.musicEnable== 1)
		{
			musicButton.transform.GetChild(0).GetComponent<Image>().sprite = off_sprite;
			GameData.musicEnable = 0;
			musicSource.mute = true;
		}
		else
		{
			musicButton.transform.GetChild(0).GetComponent<Image>().sprite = on_sprite;
			GameData.musicEnable = 1;
			musicSource.mute = false;
		}

		playButtonSound();
	}
	
	public void onOptionBack()
	{
		playButtonSound();
		StopAllCoroutines();
		StartCoroutine(slideOptionsMenu(false));
		// Options are written to PlayerPrefs only when the panel is left this way.
		GameData.StoreOptionsData();
	}

	void playButtonSound()
	{
		audioSource.PlayOneShot(buttonClick);
	}


	public void QuitButton()
	{
		playButtonSound();


		// Canvas children 3 and 4 are checked in that order, and the first active one is closed;
		// with neither active, child 5 is shown.
		if(GameObject.Find("Canvas").transform.GetChild(3).gameObject.activeInHierarchy)
		{
			onOptionBack();
		}
		else if(GameObject.Find("Canvas").transform.GetChild(4).gameObject.activeInHierarchy)
		{
			onEncountersBack();
		}
		else
		{
			GameObject.Find("Canvas").transform.GetChild(5).gameObject.SetActive(true);

		}
	}

	public void onQuitCancel()
	{
		playButtonSound();
		
		GameObject.Find("Canvas").transform.GetChild(5).gameObject.SetActive(false);
	}

	public void onQuitConfirm()
	{
		playButtonSound();
		
		Application.Quit();
	}

	IEnumerator slideOptionsMenu(bool show)
	{
		if(show)
		{
			blackBG.SetActive(true);
			OptionsMenu.gameObject.SetActive(true);
			
			// The panel moves 200 units per step. From x=1500 it passes 100, reaches -100, leaves
			// the loop and is snapped to 0.
			while(OptionsMenu.localPosition.x > 0)
			{
				OptionsMenu.localPosition -= Vector3.right * 200;
				
				yield return new WaitForSeconds(.01f);
			}
			
			OptionsMenu.localPosition = Vector3.zero;
		}
		else
		{
			// From 0 it stops at 1600 after eight steps and is snapped back to 1500 before being
			// hidden.
			while(OptionsMenu.localPosition.x < 1500)
			{
				OptionsMenu.localPosition += Vector3.right * 200;
				
				
				yield return new WaitForSeconds(.01f);
			}
			
			OptionsMenu.localPosition = Vector3.zero + Vector3.right * 1500;
			

			OptionsMenu.gameObject.SetActive(false);
			blackBG.SetActive(false);
		}
	}

	IEnumerator slideEncountersMenu(bool show)
	{
		if(show)
		{
			blackBG.SetActive(true);
			EncountersMenu.gameObject.SetActive(true);
			
			while(EncountersMenu.localPosition.x > 0)
			{
				EncountersMenu.localPosition -= Vector3.right * 200;
				// The main menu moves the opposite way by the same step, so the two panels slide
				// together.
				MainMenuTr.localPosition += Vector3.right*200;
				
				yield return new WaitForSeconds(.01f);
			}
			
			EncountersMenu.localPosition = Vector3.zero;
			MainMenuTr.localPosition = Vector3.zero + Vector3.right * 1500;
			
			MainMenuTr.gameObject.SetActive(false);
		}
		else
		{
			// The main menu is reactivated before it slides back into view.
			MainMenuTr.gameObject.SetActive(true);
			while(EncountersMenu.localPosition.x < 1500)
			{
				EncountersMenu.localPosition += Vector3.right * 200;
				MainMenuTr.localPosition -= Vector3.right*200;
				
				
				yield return new WaitForSeconds(.01f);
			}
			
			EncountersMenu.localPosition = Vector3.zero + Vector3.right * 1500;
			MainMenuTr.localPosition = Vector3.zero;
			
			
			blackBG.SetActive(false);
			EncountersMenu.gameObject.SetActive(false);
		}
	}
}
