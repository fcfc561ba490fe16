// The three levels as the scripts expect to find them, built with only the objects and fields they
// use: 0 the splash, 1 the main menu, 2 the battle.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Levels
{
	public static void Register()
	{
		// The keys are the level numbers that Engine.Load and Application.LoadLevel take.
		Engine.Levels[0] = Splash;
		Engine.Levels[1] = Menu;
		Engine.Levels[2] = Battle;
	}

	/// <summary>
	/// Every object starts as a root of the level and leaves the roots only once it is given a
	/// parent.
	/// </summary>
	static GameObject Make(string name, GameObject parent = null, bool active = true)
	{
		var g = new GameObject(name);
		if (parent != null) g.transform.parent = parent.transform;
		g.SetActive(active);
		return g;
	}

	static Text Label(string name, GameObject parent, string text, bool active = true)
	{
		Text t = Make(name, parent, active).AddComponent<Text>();
		t.text = text;
		return t;
	}

	// The sound and music buttons: the on/off image is child 0.
	static GameObject IconButton(string name, GameObject parent, string label)
	{
		// The icon is made before the label so that it stays child 0.
		GameObject button = Make(name, parent);
		Make("Icon", button).AddComponent<Image>();
		Label("Label", button, label);
		return button;
	}

	// A hit or heal effect: hidden until shown, hidden again by its animation's deactivateObject event.
	static GameObject Effect(string name, GameObject parent)
	{
		// It starts inactive, so GetComponentsInChildren skips its deactivate script until the
		// effect is shown.
		GameObject effect = Make(name, parent, false);
		effect.AddComponent<deactivate>();
		Make("Sparkle", effect).AddComponent<Image>();
		return effect;
	}

	static void Splash()
	{
		GameObject splash = Make("Splash");
		splash.AddComponent<showSplashScreen>().image = splash.AddComponent<Image>();
		Label("Title", splash, "SPLASH SCREEN");
	}

	static void Menu()
	{
		GameObject canvas = Make("Canvas");
		GameObject panel = Make("MainMenu", canvas);
		foreach (string button in new[] { "ENCOUNTERS", "ENDLESS", "OPTIONS", "FACEBOOK", "TWITTER" })
			Label(button, panel, button);
		GameObject blackBG = Make("blackBG", canvas, false);
		Label("Title", canvas, "MAIN MENU");
		GameObject options = Make("OptionsMenu", canvas, false);
		GameObject encounters = Make("EncountersMenu", canvas, false);
		// Both menus start 1500 units to the right of the canvas origin.
		options.transform.localPosition = encounters.transform.localPosition = Vector3.right * 1500;
		Label("Question", Make("QuitDialog", canvas, false), "QUIT THE GAME?");

		// Each encounter button: its number, three stars under child 1, lock marks at children 2 and 3.
		GameObject content = Make("encountersContent", encounters);
		for (int i = 1; i <= GameData.totalEncounters; i++)
		{
			GameObject button = Make("Encounter" + i, content);
			button.AddComponent<Button>();
			Label("Number", button, "ENCOUNTER " + i);
			GameObject stars = Make("Stars", button);
			for (int s = 0; s < 3; s++)
				Label("Star", stars, "*", false);
			// Only encounter 1 starts without its lock marks; the stars start hidden.
			Label("Lock", button, "LOCKED", i > 1);
			Make("LockIcon", button, i > 1).AddComponent<Image>();
		}

		GameObject menuObj = Make("Menu");
		menuObj.AddComponent<AudioSource>();
		MainMenu menu = menuObj.AddComponent<MainMenu>();
		Make("musicSource").AddComponent<AudioSource>();
		menu.buttonClick = Resources.Load<AudioClip>("Sounds/Button_Push");
		menu.OptionsMenu = options.transform;
		menu.EncountersMenu = encounters.transform;
		menu.MainMenuTr = panel.transform;
		menu.soundButton = IconButton("SoundButton", options, "SOUND");
		menu.musicButton = IconButton("MusicButton", options, "MUSIC");
		menu.encountersContent = content;
		menu.blackBG = blackBG;
	}

	static readonly string[] hints =
	{
		"Your party fights the enemy on its own. You are its healer.",
		"Tap a skill, then tap a hero to heal them.",
		"Group heal acts at once on every living hero.",
		"Resurrect brings a dead hero back. Keep everyone standing for three stars.",
		"Hold a skill button to read what it does.",
		"Endless mode: the enemy never falls. Survive as long as you can.",
		"Heal over time heals a hero four times, once a second."
	};

	static readonly string[] skills = { "LOW HEAL", "HIGH HEAL", "GROUP HEAL", "HEAL OVER TIME", "RESURRECT" };

	static readonly string[] skillDescriptions =
	{
		"LOW HEAL: heals a hero 15 to 20 HP. Cooldown 1 second.",
		"HIGH HEAL: heals a hero 60 HP. Cooldown 3 seconds.",
		"GROUP HEAL: heals every living hero 10 to 20 HP. Cooldown 8 seconds.",
		"HEAL OVER TIME: heals a hero 10 HP a second, four times. Cooldown 10 seconds.",
		"RESURRECT: brings a dead hero back with full HP. Cooldown 12 seconds."
	};

	static void Battle()
	{
		GameObject canvas = Make("Canvas");
		GameObject game = Make("Game");
		EncountersGame eg = game.AddComponent<EncountersGame>();
		eg.soundSource = game.AddComponent<AudioSource>();
		eg.musicSource = Make("Music").AddComponent<AudioSource>();
		eg.off_sprite = Resources.Load<Sprite>("Sprites/OptionsPauseHint/text_off");
		eg.on_sprite = Resources.Load<Sprite>("Sprites/OptionsPauseHint/text_on");
		// Each band sprite is named for its colour, so the tests can tell from the sprite's name
		// which band a bar shows.
		eg.greenHpBar = new Sprite { name = "green" };
		eg.orangeHpBar = new Sprite { name = "orange" };
		eg.redHpBar = new Sprite { name = "red" };

		// A panel for each hero, then the enemy's: the bar's fill (Image, CanvasRenderer) is its
		// child 0, and the damage effect is child 4 of the bar's grandparent.
		eg.hpBars = new RectTransform[5];
		// This array has six entries, against five in the others: index 5 is the enemy's text,
		// since the loop below runs for i = 0 to 5.
		eg.hpBarsText = new Text[6];
		eg.hpBarsHealffectsObj = new GameObject[5];
		eg.hpBarsCanvasRenderer = new CanvasRenderer[5];
		eg.hpBarsDamageEffectsObj = new GameObject[5];
		eg.hpBarsDamageSparkles = new Image[5];
		for (int i = 0; i <= 5; i++)
		{
			// GameObject.Find finds a hero's panel by its class name.
			GameObject panel = Make(i < 5 ? Character.charClasses[i] : "ENEMY", canvas);
			GameObject bar = Make("HpBar", Make("HpFrame", panel));
			GameObject fill = Make("HpFill", bar);
			fill.AddComponent<Image>();
			fill.AddComponent<CanvasRenderer>();
			// Keep this order: HpFrame, HpText, Portrait, HealEffect, DamageEffect. It puts the
			// damage effect at child 4.
			eg.hpBarsText[i] = Label("HpText", panel, "");
			Make("Portrait", panel).AddComponent<Image>();
			GameObject heal = Effect("HealEffect", panel);
			GameObject damage = Effect("DamageEffect", panel);
			if (i < 5)
			{
				eg.hpBars[i] = (RectTransform)bar.transform;
				eg.hpBarsHealffectsObj[i] = heal;
			}
			else
			{
				eg.enemyHpBar = (RectTransform)bar.transform;
				eg.enemyDamageEffect = damage;
			}
		}

		GameObject textBox = Make("text_box", canvas);
		for (int i = 0; i < 6; i++)
			Label("Line" + i, textBox, "");

		// Each skill button: cooldown mark, selected mark, then the cooldown seconds at child 2.
		eg.skillButtons = new GameObject[5];
		eg.skillButtonCoolDownObj = new GameObject[5];
		eg.skillButtonSelectedObj = new GameObject[5];
		for (int k = 0; k < 5; k++)
		{
			GameObject button = eg.skillButtons[k] = Make("Skill" + k, canvas);
			// Children in order: CoolDown 0, Selected 1, Timer 2, Name 3. Index k matches
			// skills[k] and skillDescriptions[k].
			eg.skillButtonCoolDownObj[k] = Make("CoolDown", button, false);
			eg.skillButtonSelectedObj[k] = Label("Selected", button, "SELECTED", false).gameObject;
			Label("Timer", button, "");
			Label("Name", button, skills[k]);
		}

		GameObject hintPanel = Make("Hints", canvas, false);
		// Hint i holds hints[i] and skill description i holds skillDescriptions[i]. All of them
		// start hidden.
		eg.hints = hints.Select((h, i) => Label("Hint" + i, hintPanel, h, false).gameObject).ToArray();
		GameObject descriptionPanel = Make("SkillDescriptions", canvas, false);
		eg.skillDescription = skillDescriptions.Select((d, i) => Label("Skill" + i, descriptionPanel, d, false).gameObject).ToArray();

		eg.pausePopUp = Make("Pause", canvas, false);
		Label("Title", eg.pausePopUp, "PAUSED");
		eg.optionsPopUp = Make("Options", canvas, false);
		eg.soundButton = IconButton("SoundButton", eg.optionsPopUp, "SOUND");
		eg.musicButton = IconButton("MusicButton", eg.optionsPopUp, "MUSIC");
		eg.quitPopUp = Make("Quit", canvas, false);
		Label("Question", eg.quitPopUp, "QUIT TO THE MENU?");

		// The encounter result is child 1 and the endless result child 2 of the game-over popup.
		eg.gameoverPopUp = Make("GameOver", canvas, false);
		Label("Title", eg.gameoverPopUp, "GAME OVER");
		GameObject result = Make("EncounterResult", eg.gameoverPopUp, false);
		Label("Title", result, "ENCOUNTER RESULT");
		// Keep Stars as child 1 of the result, because the star count is read from its children.
		GameObject stars = Make("Stars", result);
		for (int s = 0; s < 3; s++)
		{
			GameObject star = Label("Star", stars, "*").gameObject;
			star.AddComponent<Animator>();
			star.AddComponent<deactivateAnimation>();
		}
		Label("Retry", result, "RETRY");
		Label("Time", result, "");
		Label("Defeat", result, "DEFEATED", false);
		Label("Next", result, "NEXT", false);
		GameObject endless = Make("EndlessResult", eg.gameoverPopUp, false);
		Label("Title", endless, "YOU SURVIVED");
		Label("Leaderboard", endless, "LEADERBOARD");
		Label("Menu", endless, "MENU");
		Label("Time", endless, "");

		// Outside the level until OnFaceBookLeaderboard instantiates it: the board, whose score rows
		// lie under child 6, then 0, then 0, and its loading overlay.
		GameObject prefabs = Make("Prefabs", null, false);
		GameObject loading = Make("Loading", prefabs);
		Label("Text", loading, "LOADING...");
		GameObject board = Make("Leaderboard", prefabs);
		// Instantiate copies this reference as it is, so a board's copy still points at the
		// Loading object here.
		board.AddComponent<FacebookLeaderBoard>().loadingPrefab = loading;
		Label("Title", board, "SURVIVAL TIMES");
		Label("Back", board, "BACK");
		Label("Post", board, "POST TO TIMELINE");
		// Frames 3 to 5 fill children 3 to 5, so Scores lands at child 6.
		for (int i = 3; i < 6; i++)
			Make("Frame" + i, board);
		GameObject rows = Make("Content", Make("Viewport", Make("Scores", board)));
		for (int i = 0; i < 10; i++)
		{
			// The ten rows start hidden.
			GameObject row = Make("Row" + i, rows, false);
			Make("Picture", row).AddComponent<Image>();
			Label("Name", row, "");
			GameObject score = Make("Score", row);
			score.AddComponent<Button>();
			score.AddComponent<Image>();
			Label("Time", score, "");
		}
		eg.facebookLeaderBoardPopUp = board;
	}
}
