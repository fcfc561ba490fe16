/*
 * Runs a real-time battle between a five-member party and one enemy, keeping the combatants in
 * static GameData fields that other scenes also read. OnEnable must run first: it loads saved
 * settings and audio, builds the enemy and characters for the selected mode, and finds the HP bar
 * effect objects and log lines in the scene hierarchy. While the pause flag is clear, Update
 * advances timers, makes the enemy hit a random living character, makes the party hit the enemy,
 * and ends the game when either side is wiped out. Skill buttons arm a skill, and onCharClick then
 * applies it to the character the player clicks. Coroutines run cooldowns, heals over time and bar
 * shakes, all gated by the same pause flag. GameOver shows the result popup and saves stars and
 * progress to PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EncountersGame : MonoBehaviour
{
    /// <summary>
    /// Prefab that OnFaceBookLeaderboard instantiates under the scene's "Canvas" object.
    /// </summary>
    public GameObject facebookLeaderBoardPopUp;

    /// <summary>
    /// The icon on child 0 of this button switches between off_sprite and on_sprite in
    /// onSoundClick, and is set to off at start when sound is disabled.
    /// </summary>
    public GameObject soundButton;
    public GameObject musicButton;

    public Sprite off_sprite;
    public Sprite on_sprite;

    /// <summary>
    /// Plays every one-shot effect, so muting it silences all effects, including button clicks.
    /// </summary>
    public AudioSource soundSource;
    public AudioSource musicSource;

    //Menus
    public GameObject pausePopUp;
    public GameObject optionsPopUp;
    public GameObject quitPopUp;
    /// <summary>
    /// Index layout used by showHint and OnNextHint: 0 to 4 are the encounter 1 tutorial steps, 5
    /// is the mode 2 hint and 6 is the encounter 2 hint. Each hint's parent panel is shown and
    /// hidden along with it.
    /// </summary>
    public GameObject[] hints;
    /// <summary>
    /// Indexed by skill button index; an entry is opened by showSkillDesc after a one-second press
    /// and closed by clickSkillDesc.
    /// </summary>
    public GameObject[] skillDescription;

    //Gamepop
    public GameObject gameoverPopUp;

    public Scrollbar scrollBar;
    //GameObject list
    public GameObject[] skillButtons;
    /// <summary>
    /// Indices 0 to 4 map to the party members. UpdateHpBar moves each bar's offsetMax.x to show
    /// health, and shakeHPbar moves the bar's grandparent panel.
    /// </summary>
    public RectTransform[] hpBars;
    /// <summary>
    /// Captured in OnEnable so that UpdateHpBar can rewrite only x and keep the original y.
    /// </summary>
    private Vector2 playerBarMaxOffset;
    private Vector2 enemyBarMaxOffset;
    public CanvasRenderer[] hpBarsCanvasRenderer;

    /// <summary>
    /// Replaced in OnEnable by child 4 of each bar's grandparent, so any values assigned in the
    /// inspector are overwritten.
    /// </summary>
    public GameObject[] hpBarsDamageEffectsObj;
    /// <summary>
    /// Turned on by Heal and by a revive; nothing in this class turns them off again.
    /// </summary>
    public GameObject[] hpBarsHealffectsObj;
    public Image[] hpBarsDamageSparkles;
    public Image[] hpBarsHealSparkles;

    public GameObject enemyDamageEffect;
    public RectTransform enemyHpBar;

    /// <summary>
    /// Indices 0 to players.Length - 1 show each character's "hp/max" text, and index
    /// players.Length (5) shows the enemy's.
    /// </summary>
    public Text[] hpBarsText;

    //Variables
    private Skill[] skills;
    /// <summary>
    /// Cooldown overlays are shown for the length of StartCoolDown. Selected overlays mark the
    /// skill that is waiting for a target.
    /// </summary>
    public GameObject[] skillButtonCoolDownObj;
    public GameObject[] skillButtonSelectedObj;

    public Sprite redHpBar;
    public Sprite orangeHpBar;
    public Sprite greenHpBar;

    /// <summary>
    /// Set by onSkillButton1Down and cleared on release. While it is set, Update adds frame time to
    /// clickTimer, and reaching one second opens the skill description.
    /// </summary>
    private bool holding_button = false;
    /// <summary>
    /// -1 means no skill is armed; any other value is the skill index that the next onCharClick
    /// will apply.
    /// </summary>
    private int current_skill;
    /// <summary>
    /// Index of the button last pressed; showSkillDesc and clickSkillDesc use it to pick the
    /// description panel.
    /// </summary>
    private int current_skillDesc;
    /// <summary>
    /// Rest positions of the five bar panels. shakeHPbar always returns to these, so overlapping
    /// shakes still end in place.
    /// </summary>
    private Vector3[] hpBarsStartLocalPos;

    /// <summary>
    /// One entry per character: 0 is green, 1 orange and 2 red. Because UpdateHpBar only acts on a
    /// change of band, the sprite swap and the red warning line fire once per transition, not on
    /// every hit.
    /// </summary>
    int[] playerHpColorChangeControl;
    /// <summary>
    /// 0 at start and again after the 5% message, 1 after the 50% message, 2 after the 25% message.
    /// Starting at 0 means a single drop from above 50% straight to 5% or below posts no low-health
    /// message.
    /// </summary>
    int enemyHpColorChangeControl;
    private float clickTimer;
    //Used to controll enemy attack delay
    private float enemyTimer;
    //Used to controll player attack delay
    private float playerTimer;
    //Used to controll game duration
    public static float gameTime;

    /// <summary>
    /// Tutorial step shown for encounter 1, from 0 up to 4.
    /// </summary>
    private int currentHint;

    /// <summary>
    /// Seconds per difficulty step in mode 2. Level-ups happen when gameTime reaches 15 ×
    /// currentDifficulty, so at 15 s, 30 s, 45 s and so on.
    /// </summary>
    private float timeToChangeLevel;
    private float currentDifficulty = 1;

    /// <summary>
    /// Stops combat in Update, character clicks, skill arming and cooldown countdowns. It starts
    /// true and is cleared when the hints finish or, when no hints are shown, at the end of
    /// OnEnable.
    /// </summary>
    private bool pause;
    /// <summary>
    /// False while hints are shown. It blocks the HP bar shake and stops clickSkillDesc from
    /// unpausing the game before the fight has begun.
    /// </summary>
    private bool gamestarted;

    private int[] availableCharacters;

    /// <summary>
    /// Combat log lines, taken from the children of "text_box" in hierarchy order; the last element
    /// holds the newest line.
    /// </summary>
    private Text[] textBox;

    /// <summary>
    /// Indices of characters at 0 HP. A revive removes the index, and a count of 5 ends the game.
    /// </summary>
    private System.Collections.ArrayList deadPlayers;
    /// <summary>
    /// Once set, onPauseClick is ignored, so the pause popup cannot cover the result screen.
    /// </summary>
    private bool gameover;

    /// <summary>
    /// Result of the last win, from 1 to 3; reset to 0 in OnEnable.
    /// </summary>
    public static int stars;

    private AudioClip music;
    private AudioClip[] attackS;
    private AudioClip[] deathS;
    private AudioClip[] missS;
    private AudioClip[] enemyAtkS;
    private AudioClip[] skillSounds;
    private AudioClip buttonS;
    private AudioClip enemyDeathS;
    private AudioClip victoryS;
    private AudioClip defeatS;

    private int enemySoundSet;
    /// <summary>
    /// Stays true after any death, even if the character is later revived, which separates a 3-star
    /// win from a 2-star win.
    /// </summary>
    private bool someoneDied;

    // Use this for initialization
    void OnEnable()
    {
        // Data is loaded before anything reads GameData. pause is set first so that Update does
        // nothing until the setup and the hint choice below have finished.
        GameData.LoadData();
        GameData.LoadEncounterStars();

        pause = true;

        // Random.Range with int bounds excludes the maximum, so this picks clip 0, 1 or 2; the
        // folder must hold at least three clips.
        music = Resources.LoadAll<AudioClip>("Music/Game")[UnityEngine.Random.Range(0, 3)];
        attackS = Resources.LoadAll<AudioClip>("Sounds/Attack");
        deathS = Resources.LoadAll<AudioClip>("Sounds/Death");
        // r is 1 to 4. The same set folder is used for both enemy attack and enemy death sounds,
        // and only the first death clip of that set is kept.
        int r = UnityEngine.Random.Range(1, 5);
        enemyAtkS = Resources.LoadAll<AudioClip>("Sounds/Enemy_Attack/Set" + r);
        enemyDeathS = Resources.LoadAll<AudioClip>("Sounds/Enemy_Death/Set" + r)[0];
        skillSounds = Resources.LoadAll<AudioClip>("Sounds/Heals");
        missS = Resources.LoadAll<AudioClip>("Sounds/Miss");
        victoryS = Resources.Load<AudioClip>("Sounds/victory_fanfare");
        defeatS = Resources.Load<AudioClip>("Sounds/LoseJingle");
        buttonS = Resources.Load<AudioClip>("Sounds/Button_Push");

        // A flag value of 0 means disabled; any other value leaves the source unmuted.
        soundSource.mute = GameData.soundEnable == 0;
        musicSource.mute = GameData.musicEnable == 0;
        musicSource.clip = music;
        musicSource.Play();

        // Read before the first UpdateHpBar call, while the bars still have their scene layout.
        playerBarMaxOffset = hpBars[0].offsetMax;
        enemyBarMaxOffset = enemyHpBar.offsetMax;

        //Reset Player and Enemy
        int level;
        // Mode 1 builds the selected encounter at its own level. Every other mode builds a level
        // 10 endurance fight against a 100000 HP enemy and calls recalcHP(25, true) on each
        // character.
        if (GameData.gameMode == 1)
        {
            level = GameData.selectedEncounter;
            GameData.enemy = new Enemy(level);
            GameData.players = new Character[5];
            GameData.players[0] = new Character(level, Character.Warrior);
            GameData.players[1] = new Character(level, Character.Paladin);
            GameData.players[2] = new Character(level, Character.Rogue);
            GameData.players[3] = new Character(level, Character.Archer);
            GameData.players[4] = new Character(level, Character.Mage);
        }
        else
        {
            level = 10;
            GameData.enemy = new Enemy(level);
            GameData.players = new Character[5];
            GameData.players[0] = new Character(level, Character.Warrior);
            GameData.players[1] = new Character(level, Character.Paladin);
            GameData.players[2] = new Character(level, Character.Rogue);
            GameData.players[3] = new Character(level, Character.Archer);
            GameData.players[4] = new Character(level, Character.Mage);
            GameData.enemy.HealthPoints = 100000;
            GameData.enemy.MaxHealthPoints = 100000;
            for (int i = 0; i < GameData.players.Length; i++)
            {
                GameData.players[i].recalcHP(25, true);
            }
        }
        //Create basic skills

        skills = new Skill[5];
        for (int i = 0; i < skills.Length; i++)
        {
            skills[i] = new Skill(i + 1);
        }
        current_skill = -1;

        //Set hpBar canvas Renderer
        //Set HpBarsDamageEffectsObj
        for (int i = 0; i < hpBars.Length; i++)
        {
            // Depends on the prefab layout. Each bar's grandparent must have a fifth child, the
            // damage effect, whose first child has an Image, and the bar's first child must have a
            // CanvasRenderer; otherwise GetChild or the later uses fail.
            hpBarsDamageEffectsObj[i] = hpBars[i].transform.parent.parent.GetChild(4).gameObject;
            hpBarsDamageSparkles[i] = hpBarsDamageEffectsObj[i].transform.GetChild(0).GetComponent<Image>();
            hpBarsCanvasRenderer[i] = hpBars[i].transform.GetChild(0).GetComponent<CanvasRenderer>();
        }

        // If no object is named "text_box", Find returns null and the next line throws.
        GameObject textBoxObj = GameObject.Find("text_box");

        textBox = textBoxObj.GetComponentsInChildren<Text>();

        deadPlayers = new System.Collections.ArrayList();

        playerHpColorChangeControl = new int[GameData.players.Length];
        for (int i = 0; i < GameData.players.Length; i++)
        {
            playerHpColorChangeControl[i] = 0;
        }
        enemyHpColorChangeControl = 0;

        // Draws every bar once at full health; -1 selects the enemy bar. No shake happens, because
        // attacked defaults to false.
        for (int i = 0; i < GameData.players.Length; i++)
            UpdateHpBar(i);
        UpdateHpBar(-1);

        // These statics survive scene reloads, so they are reset for each new fight.
        gameTime = 0;
        timeToChangeLevel = 15.0f;
        stars = 0;

        if (GameData.musicEnable == 0)
            musicButton.transform.GetChild(0).GetComponent<Image>().sprite = off_sprite;
        if (GameData.soundEnable == 0)
            soundButton.transform.GetChild(0).GetComponent<Image>().sprite = off_sprite;

        gamestarted = false;

        // Fixed at five entries, matching the five characters built above.
        hpBarsStartLocalPos = new Vector3[5];

        for (int i = 0; i < 5; ++i)
        {
            hpBarsStartLocalPos[i] = hpBars[i].parent.parent.localPosition;
        }

        // Encounters 1 and 2 (and any value up to 2) open hint panels and stay paused until
        // OnNextHint finishes them; later encounters start immediately.
        if (GameData.selectedEncounter <= 2)
        {
            showHint();
        }
        else
        {
            gamestarted = true;
            pause = false;
        }

        // OnRetry, onNext and onMenu show an interstitial ad once this reaches 2, then reset it.
        GameData.playCounter++;
    }

    // Update is called once per frame
    void Update()
    {
        // Escape only opens the pause menu; it never resumes play.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!pause)
            {
                onPauseClick();
            }
        }
        // After one second of holding, the description opens and the hold is cancelled. Because
        // showSkillDesc pauses the game, the later button release does nothing in
        // onSkillButton1Up, so a long press never arms the skill.
        if (holding_button)
        {
            clickTimer += Time.deltaTime;
        }
        if (clickTimer >= 1.0f)
        {
            showSkillDesc();
            holding_button = false;
            clickTimer = 0;
        }

        if (!pause)
        {
            // Game over when all five characters are dead or the enemy has no HP. GameOver sets
            // pause, so it runs only once.
            if (deadPlayers.Count == 5 || (GameData.enemy.HealthPoints <= 0 && !pause))
            {
                GameOver();
            }
            else
            {
                // The timers advance only while unpaused, so pauses freeze both attack timing and
                // the game clock.
                enemyTimer += Time.deltaTime;
                playerTimer += Time.deltaTime;
                gameTime += Time.deltaTime;
                if (    (enemyTimer > GameData.enemy.attackDelay)
                     && (deadPlayers.Count < GameData.players.Length) 
                     && (GameData.enemy.HealthPoints > 0)
                   )
                {
                    // Tries up to 100 random indices to find a living target. After 100 misses it
                    // keeps the last index drawn, even if that character is dead.
                    int target = UnityEngine.Random.Range(0, GameData.players.Length);
                    int t = 0;
                    while (GameData.players[target].HealthPoints == 0)
                    {
                        target = UnityEngine.Random.Range(0, GameData.players.Length);
                        t++;
                        if (t == 100)
                        {
                            break;
                        }
                    }
                    hpBarsDamageEffectsObj[target].SetActive(true);
                    int damage = GameData.enemy.Attack();
                    // Health may go below zero here; it is clamped to 0 in the death branch below.
                    GameData.players[target].HealthPoints -= damage;
                    // An attack that deals 0 damage counts as a miss and plays the miss sound
                    // instead of the hit sound.
                    if (damage == 0)
                    {
                        playSoundEffect(6);
                    }
                    else
                    {
                        playSoundEffect(3);
                    }
                    if (GameData.players[target].HealthPoints <= 0)
                    {
                        playSoundEffect(2);
                        GameData.players[target].HealthPoints = 0;
                        deadPlayers.Add(target);
                        someoneDied = true;
                    }
                    // Formats a randomly chosen template with the target's class name and the
                    // damage.
                    String hitString = String.Format(GameStrings.getHitString[UnityEngine.Random.Range(0, GameStrings.getHitString.Length)], Character.charClasses[target], damage);
                    Color color;
                    // Damage above the enemy's maxDamage is shown in orange as a heavy hit; normal
                    // hits are shown in red.
                    if (damage > GameData.enemy.maxDamage)
                    {
                        color = new Color(1, 0.6705883f, 0, 255f);
                    }
                    else
                        color = new Color(0.9372549f, 0, 0.2039216f, 255f);
                    AddText(hitString, color);

                    // attacked = true makes UpdateHpBar shake the bar, but only after gamestarted
                    // is set.
                    UpdateHpBar(target, true);
                    enemyTimer = 0;
                }
                // The whole party attacks on players[0]'s attackDelay and Attack(). The random
                // living target drawn below only names which class the log credits with the
                // damage.
                if (
                        (playerTimer > GameData.players[0].attackDelay)
                     && (deadPlayers.Count < GameData.players.Length) 
                     && (GameData.enemy.HealthPoints > 0)
                   )
                {
                    int target = UnityEngine.Random.Range(0, GameData.players.Length);
                    int t = 0;
                    while (GameData.players[target].HealthPoints == 0)
                    {
                        target = UnityEngine.Random.Range(0, GameData.players.Length);
                        t++;
                        if (t == 100)
                        {
                            break;
                        }
                    }
                    enemyDamageEffect.SetActive(true);
                    int damage = GameData.players[0].Attack();
                    if (damage == 0)
                    {
                        playSoundEffect(6);
                    }
                    else
                    {
                        playSoundEffect(1);
                    }
                    // Enemy health is clamped at 0, so the next frame's check on HealthPoints <= 0
                    // triggers GameOver.
                    GameData.enemy.HealthPoints -= damage;
                    if (GameData.enemy.HealthPoints <= 0)
                    {
                        playSoundEffect(4);
                        GameData.enemy.HealthPoints = 0;
                    }
                    UpdateHpBar(-1);
                    Color color;

                    if (damage > GameData.players[0].maxDamage)
                    {
                        color = new Color(1, 0.6705883f, 0, 255f);
                    }
                    else
                        color = new Color(0.7843137f, 0.7843137f, 0.7843137f, 255f);
                    String damageString = String.Format(GameStrings.damageString[UnityEngine.Random.Range(0, GameStrings.damageString.Length)], Character.charClasses[target], damage);
                    AddText(damageString, color);
                    playerTimer = 0;
                }
            }
            // Only mode 2 scales difficulty. With currentDifficulty starting at 1, the first
            // level-up happens at 15 s; the value then becomes 2, so the next comes at 30 s.
            if (GameData.gameMode == 2 && gameTime >= (timeToChangeLevel * currentDifficulty))
            {
                currentDifficulty++;
                GameData.enemy.levelUp();
                GameData.players[0].levelUp();
            }
        }
    }
    /// <summary>
    /// Scrolls the log up by one line. Each Text takes the text and color of the one after it, the
    /// oldest line is dropped, and the new line goes into the last slot. textBox must contain at
    /// least one element.
    /// </summary>
    private void AddText(string text, Color color)
    {
        for (int i = 0; i < textBox.Length - 1; i++)
        {
            textBox[i].text = textBox[i + 1].text;
            textBox[i].color = textBox[i + 1].color;
        }

        textBox[textBox.Length - 1].text = text;
        textBox[textBox.Length - 1].color = color;
    }

    /// <summary>
    /// A non-negative value draws that character's bar; any negative value draws the enemy bar.
    /// Worked example for a character: x = -220 + 451.2 × share, so full health gives 231.2, half
    /// gives 5.6 and zero gives -220.
    /// </summary>
    private void UpdateHpBar(int character, bool attacked = false)
    {
        if (character >= 0)
        {
            if (gamestarted && attacked)
            {
                StartCoroutine(shakeHPbar(character));
            }
            float percentualHp = (float)GameData.players[character].HealthPoints / GameData.players[character].MaxHealthPoints;
            float val = -220.0f + 451.2f * percentualHp;
            // The three checks run in order, so a single update can move a bar into any band. For
            // example, healing a red bar to 40% skips the green check, then switches it to orange
            // and sets the state to 1. Only entering red posts a log line.
            if (playerHpColorChangeControl[character] != 0)
            {
                if (percentualHp > 0.5f)
                {
                    hpBars[character].transform.GetChild(0).GetComponent<Image>().sprite = greenHpBar;
                    playerHpColorChangeControl[character] = 0;
                }
            }
            if (playerHpColorChangeControl[character] != 1)
            {
                if (percentualHp <= 0.5f && percentualHp > 0.25f)
                {
                    hpBars[character].transform.GetChild(0).GetComponent<Image>().sprite = orangeHpBar;
                    playerHpColorChangeControl[character] = 1;
                }
            }
            if (playerHpColorChangeControl[character] != 2)
            {
                if (percentualHp <= 0.25f)
                {
                    hpBars[character].transform.GetChild(0).GetComponent<Image>().sprite = redHpBar;
                    String effectString = String.Format(GameStrings.healthDrop[UnityEngine.Random.Range(0, GameStrings.healthDrop.Length)], Character.charClasses[character]);
                    AddText(effectString, new Color(0.7568628f, 0, 0));
                    playerHpColorChangeControl[character] = 2;
                }
            }
            hpBars[character].offsetMax = new UnityEngine.Vector2(val, playerBarMaxOffset.y);
            hpBarsCanvasRenderer[character].hideIfInvisible = false;
            // Shows the exact "current/max" health next to the bar.
            hpBarsText[character].text = GameData.players[character].HealthPoints + "/" + GameData.players[character].MaxHealthPoints;
        }
        else
        {
            // Enemy bar: x = 33.4 + 311 × share, so full health gives 344.4, half gives 188.9 and
            // zero gives 33.4. The enemy's messages fire at the 50%, 25% and 5% thresholds.
            float percentualHp = (float)GameData.enemy.HealthPoints / GameData.enemy.MaxHealthPoints;
            float val = 33.4f + (344.4f - 33.4f) * percentualHp;
            if (enemyHpColorChangeControl != 1)
            {
                if (percentualHp <= 0.5f && percentualHp > 0.25f)
                {
                    // The literal "ENEMY" fills the template's first placeholder.
                    String hpString = String.Format(GameStrings.enemy50hp[UnityEngine.Random.Range(0, GameStrings.enemy50hp.Length)], "ENEMY");
                    AddText(hpString, new Color(0.2352941f, 0.8431373f, 0.8431373f));
                    enemyHpColorChangeControl = 1;
                }
            }
            if (enemyHpColorChangeControl != 2)
            {
                if (percentualHp <= 0.25f && percentualHp >= 0.05f)
                {
                    String hpString = String.Format(GameStrings.enemy25hp[UnityEngine.Random.Range(0, GameStrings.enemy25hp.Length)], "ENEMY");
                    AddText(hpString, new Color(0.2352941f, 0.8431373f, 0.8431373f));
                    enemyHpColorChangeControl = 2;
                }
            }
            if (enemyHpColorChangeControl != 0)
            {
                if (percentualHp <= 0.05f)
                {
                    String hpString = String.Format(GameStrings.enemy5hp[UnityEngine.Random.Range(0, GameStrings.enemy5hp.Length)], "ENEMY");
                    AddText(hpString, new Color(0.2352941f, 0.8431373f, 0.8431373f));
                    enemyHpColorChangeControl = 0;
                }
            }
            enemyHpBar.offsetMax=new UnityEngine.Vector2(val,enemyBarMaxOffset.y);
            // The enemy's text sits in the slot after the five character slots.
            hpBarsText[GameData.players.Length].text = GameData.enemy.HealthPoints + "/" + GameData.enemy.MaxHealthPoints;

        }
    }
    /// <summary>
    /// Heals character i with skill skillType only if they are alive. UseSkill's amount is capped
    /// to the missing health, so 80/100 with a 30 heal adds 20. Skills 2 and 3 call this several
    /// times per use, so their cooldown is started by their callers and not here.
    /// </summary>
    private void Heal(int i, int skillType)
    {
        if (GameData.players[i].HealthPoints > 0)
        {
            hpBarsHealffectsObj[i].SetActive(true);

            int heal = skills[skillType].UseSkill();

            if (GameData.players[i].HealthPoints + heal > GameData.players[i].MaxHealthPoints)
            {
                heal = GameData.players[i].MaxHealthPoints - GameData.players[i].HealthPoints;
            }
            String healString = String.Format(GameStrings.healString[UnityEngine.Random.Range(0, GameStrings.getHitString.Length)],Character.charClasses[i], heal);
            AddText(healString, new Color(0.145098f, 0.9490196f, 0.1529412f, 255f));

            GameData.players[i].HealthPoints += heal;
            UpdateHpBar(i, false);
            // Clears the highlight shown while the skill waited for a target.
            skillButtonSelectedObj[skillType].SetActive(false);
            if (skillType != 2 && skillType != 3)
            {
                StartCoroutine(StartCoolDown(skillType));
            }
        }
    }
    /// <summary>
    /// Starts skill 3's cooldown once, then heals four times, time seconds apart. While paused it
    /// only waits one second at a time, without counting a tick. A tick on a dead character heals
    /// nothing but still counts.
    /// </summary>
    private IEnumerator HealOverTime(int character, int time)
    {
        StartCoroutine(StartCoolDown(3));
        // Copied before onCharClick resets current_skill to -1. StartCoroutine runs this body up
        // to the first yield, so at this point the value is still the armed skill.
        int GrowHealIdx = current_skill;
        int seconds = 0;
        while (seconds < 4)
        {
            if (!pause)
            {
                Heal(character, GrowHealIdx);
                seconds++;
                yield return new WaitForSeconds(time);
            }
            else
            {
                yield return new WaitForSeconds(1);
            }
        }

    }

    /// <summary>
    /// Plays the skill's sound, then counts the cooldown down once per unpaused second. The
    /// countdown is shown on the button and mirrored in skills[skillIdx].timer, which
    /// onSkillButton1Up checks before allowing the skill again.
    /// </summary>
    private IEnumerator StartCoolDown(int skillIdx)
    {
        playSoundEffect(5, skillIdx);

        skillButtonCoolDownObj[skillIdx].SetActive(true);
        // The cooldown is truncated to whole seconds; for example, 7.9 becomes 7.
        int seconds = (int)skills[skillIdx].cooldown;
        skills[skillIdx].timer = seconds;
        skillButtons[skillIdx].transform.GetChild(2).GetComponent<Text>().text = "" + seconds;
        while (seconds > 0)
        {
            yield return new WaitForSeconds(1);
            if (!pause)
            {
                seconds--;
                skills[skillIdx].timer = seconds;
            }
            skillButtons[skillIdx].transform.GetChild(2).GetComponent<Text>().text = "" + seconds;
        }
        skillButtonCoolDownObj[skillIdx].SetActive(false);
        skillButtons[skillIdx].transform.GetChild(2).GetComponent<Text>().text = "";
    }
    /// <summary>
    /// Applies the armed skill to the clicked character. Skills 0, 1 and 3 need a living target,
    /// and skill 4 needs a dead one. Clicking a character in the wrong state leaves the skill
    /// armed. Skill 2 is applied when its button is released, so it is not handled here.
    /// </summary>
    public void onCharClick(int charIdx)
    {
        if (!pause)
        {
            if (current_skill == 0 || current_skill == 1)
            {
                if (GameData.players[charIdx].HealthPoints > 0)
                {
                    Heal(charIdx, current_skill);
                    current_skill = -1;
                }
            }
            if (current_skill == 3)
            {
                if (GameData.players[charIdx].HealthPoints > 0)
                {
                    StartCoroutine(HealOverTime(charIdx, 1));
                    current_skill = -1;
                }
            }
            if (current_skill == 4)
            {
                if (GameData.players[charIdx].HealthPoints == 0)
                {
                    hpBarsHealffectsObj[charIdx].SetActive(true);
                    // A revive restores full health and removes one entry equal to charIdx from
                    // deadPlayers, so that character counts as alive again for game over.
                    GameData.players[charIdx].HealthPoints = GameData.players[charIdx].MaxHealthPoints;
                    UpdateHpBar(charIdx, false);
                    deadPlayers.Remove(charIdx);
                    skillButtonSelectedObj[current_skill].SetActive(false);
                    StartCoroutine(StartCoolDown(current_skill));
                    current_skill = -1;
                }
            }
        }
    }
    /// <summary>
    /// Starts timing a long press for the description and removes the highlight of any previously
    /// armed skill.
    /// </summary>
    public void onSkillButton1Down(int ButIdx)
    {
        clickTimer = 0;
        holding_button = true;
        if (current_skill >= 0)
        {
            skillButtonSelectedObj[current_skill].SetActive(false);
        }
        current_skillDesc = ButIdx;
    }
    /// <summary>
    /// On release, an unpaused press arms the skill if its timer has run out; presses during
    /// cooldown do nothing. Skill 2 needs no target, so it starts its cooldown and immediately
    /// heals every living character.
    /// </summary>
    public void onSkillButton1Up(int ButIdx)
    {
        clickTimer = 0;
        holding_button = false;
        if (!pause)
        {
            if (clickTimer < 1.5f)
            {
                if (skills[ButIdx].timer <= 0)
                {
                    current_skill = ButIdx;
                    if (ButIdx == 2)
                    {
                        StartCoroutine(StartCoolDown(2));
                        for (int i = 0; i < GameData.players.Length; i++)
                        {
                            if (GameData.players[i].HealthPoints > 0)
                            {
                                Heal(i, 2);
                            }
                        }
                    }
                    else
                    {
                        skillButtonSelectedObj[ButIdx].SetActive(true);
                    }
                }
            }
            else
            {
                holding_button = false;
            }
        }
    }
    /// <summary>
    /// Toggles pause together with its popup. This is the only way to resume after Escape.
    /// </summary>
    public void onPauseClick()
    {
        if (!gameover)
        {
            playButtonSound();
            pause = !pause;
            pausePopUp.SetActive(pause);
        }
    }

    /// <summary>
    /// Shows the result popup. In mode 1 it also shows the time and either a win or a loss; in
    /// other modes it shows only the survival time.
    /// </summary>
    void GameOver()
    {
        pause = true;
        gameover = true;
        gameoverPopUp.SetActive(true);
        GameObject popUp;

        if (GameData.gameMode == 1)
        {
            popUp = gameoverPopUp.transform.GetChild(1).gameObject;
            popUp.SetActive(true);
            // The time is cast to int before dividing, so 125.7 s shows as 2 MINUTES 5 SECONDS.
            int minutes = (int)gameTime / 60;
            int seconds = (int)gameTime % 60;
            popUp.transform.GetChild(3).GetComponent<Text>().text = minutes + " MINUTES " + seconds + " SECONDS";
            if (GameData.enemy.HealthPoints <= 0)
            {
                musicSource.mute = true;
                playSoundEffect(7);
                // Unlocks the next encounter only when the furthest reached one is won, so
                // replaying an earlier encounter does not change saved progress.
                if (GameData.selectedEncounter == GameData.currentEncounter)
                {
                    PlayerPrefs.SetInt("encounter", GameData.currentEncounter + 1);
                }
                // 3 stars if nobody ever died, 2 if someone died but everyone was revived by the
                // end, 1 if anyone is still dead.
                if (deadPlayers.Count == 0 && !someoneDied)
                {
                    stars = 3;
                }
                if (deadPlayers.Count == 0 && someoneDied)
                {
                    stars = 2;
                }
                if (deadPlayers.Count > 0)
                {
                    stars = 1;
                }
                // The saved star count is only raised, never lowered. GameData.stars is zero-based
                // while encounters start at 1.
                if (GameData.stars[GameData.selectedEncounter - 1] < stars)
                {
                    PlayerPrefs.SetInt("stars" + GameData.selectedEncounter, stars);
                }

                popUp.transform.GetChild(5).gameObject.SetActive(true);
                if (stars > 0)
                {
                    // Destroys the star images from index stars up to 2. For example, 2 stars
                    // destroys only child 2, leaving two stars.
                    for (int i = stars; i < 3; i++)
                    {
                        Destroy(popUp.transform.GetChild(1).GetChild(i).gameObject);
                    }
                    popUp.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                }
                else
                {
                    popUp.transform.GetChild(3).gameObject.SetActive(true);
                }
            }
            else
            {
                playSoundEffect(8);
                popUp.transform.GetChild(4).gameObject.SetActive(true);
                popUp.transform.GetChild(3).gameObject.SetActive(true);
            }
        }
        else
        {
            popUp = gameoverPopUp.transform.GetChild(2).gameObject;
            popUp.SetActive(true);
            int minutes = (int)gameTime / 60;
            int seconds = (int)gameTime % 60;
            popUp.transform.GetChild(3).GetComponent<Text>().text = minutes + " MINUTES " + seconds + " SECONDS";
        }
    }

    /// <summary>
    /// Places a new leaderboard popup under "Canvas" at unit scale, offset 15 units to the right.
    /// </summary>
    public void OnFaceBookLeaderboard()
    {
        GameObject requestObj;
        requestObj = Instantiate(facebookLeaderBoardPopUp);

        requestObj.transform.parent = GameObject.Find("Canvas").transform;
        requestObj.transform.localScale = Vector3.one;
        requestObj.transform.localPosition = new Vector3(15f, 0, 0);
    }

    /// <summary>
    /// Reloads build index 2. After two plays, the load happens inside the ad's AdClosing handler
    /// instead. The AdClosed handler removes it, so later ad closings do not trigger a load again.
    /// </summary>
    public void OnRetry()
    {
        playButtonSound();
        if (GameData.playCounter >= 2)
        {
            EventHandler<EventArgs> handler = delegate (System.Object sender, EventArgs args)
            {
                Application.LoadLevel(2);
                ShowAds.loadInterstitial();
            };
            ShowAds.interstitial.AdClosing += handler;
            ShowAds.interstitial.AdClosed += delegate (System.Object sender, EventArgs args)
            {
                ShowAds.interstitial.AdClosing -= handler;
            };
            ShowAds.ShowInterstitial();
            GameData.playCounter = 0;

        }
        else
        {
            UnityEngine.Application.LoadLevel(2);
        }
    }
    /// <summary>
    /// Same ad flow as OnRetry, but it advances selectedEncounter before loading, inside the
    /// handler when an ad is shown.
    /// </summary>
    public void onNext()
    {
        playButtonSound();
        if (GameData.playCounter >= 2)
        {
            EventHandler<EventArgs> handler = delegate (System.Object sender, EventArgs args)
            {
                GameData.selectedEncounter++;
                Application.LoadLevel(2);
                ShowAds.loadInterstitial();
            };
            ShowAds.interstitial.AdClosing += handler;
            ShowAds.interstitial.AdClosed += delegate (System.Object sender, EventArgs args)
            {
                ShowAds.interstitial.AdClosing -= handler;
            };
            ShowAds.ShowInterstitial();
            GameData.playCounter = 0;

        }
        else
        {
            GameData.selectedEncounter++;
            UnityEngine.Application.LoadLevel(2);
        }

    }
    /// <summary>
    /// Same ad flow as OnRetry, but it loads build index 1.
    /// </summary>
    public void onMenu()
    {
        playButtonSound();
        if (GameData.playCounter >= 2)
        {
            EventHandler<EventArgs> handler = delegate (System.Object sender, EventArgs args)
            {
                Application.LoadLevel(1);
                ShowAds.loadInterstitial();
            };
            ShowAds.interstitial.AdClosing += handler;
            ShowAds.interstitial.AdClosed += delegate (System.Object sender, EventArgs args)
            {
                ShowAds.interstitial.AdClosing -= handler;
            };
            ShowAds.ShowInterstitial();
            GameData.playCounter = 0;

        }
        else
        {
            UnityEngine.Application.LoadLevel(1);
        }
    }
    /// <summary>
    /// Toggles the setting, its icon and the source's mute. The click sound plays after the change,
    /// so it is silent when turning sound off.
    /// </summary>
    public void onSoundClick()
    {
        if (GameData.soundEnable == 1)
        {
            soundButton.transform.GetChild(0).GetComponent<Image>().sprite = off_sprite;
            GameData.soundEnable = 0;
            soundSource.mute = true;
        }
        else
        {
            soundButton.transform.GetChild(0).GetComponent<Image>().sprite = on_sprite;
            GameData.soundEnable = 1;
            soundSource.mute = false;
        }
        playButtonSound();
    }
    public void onMusicClick()
    {
        if (GameData.musicEnable == 1)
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

    /// <summary>
    /// Pauses the game and opens the hint panel for the current mode or encounter; OnNextHint
    /// closes it.
    /// </summary>
    public void showHint()
    {
        gamestarted = false;
        pause = true;
        if (GameData.gameMode == 1)
        {
            if (GameData.selectedEncounter == 2)
            {
                hints[6].transform.parent.gameObject.SetActive(true);
                hints[6].SetActive(true);
            }
            if (GameData.selectedEncounter == 1)
            {
                hints[0].transform.parent.gameObject.SetActive(true);
                hints[0].SetActive(true);
                currentHint = 0;
            }
        }
        else
        {
            hints[5].transform.parent.gameObject.SetActive(true);
            hints[5].SetActive(true);
        }
    }
    /// <summary>
    /// The single hints for mode 2 and encounter 2 close on one click and start the fight.
    /// Encounter 1 steps through hints 0 to 4, then closes the panel and starts.
    /// </summary>
    public void OnNextHint()
    {
        playButtonSound();
        if (GameData.gameMode == 2)
        {
            hints[5].transform.parent.gameObject.SetActive(false);
            gamestarted = true;
            pause = false;
        }
        else
        {
            if (GameData.selectedEncounter == 2)
            {
                hints[6].transform.parent.gameObject.SetActive(false);
                gamestarted = true;
                pause = false;
            }
            if (GameData.selectedEncounter == 1)
            {
                hints[currentHint].SetActive(false);
                currentHint++;
                if (currentHint < 5)
                {
                    hints[currentHint].SetActive(true);
                }
                else
                {
                    hints[currentHint - 1].SetActive(false);
                    hints[currentHint - 1].transform.parent.gameObject.SetActive(false);
                    gamestarted = true;
                    pause = false;
                }
            }

        }
    }

    /// <summary>
    /// Called from Update after a one-second hold. It pauses the game and shows the description and
    /// highlight for the pressed button.
    /// </summary>
    void showSkillDesc()
    {
        playButtonSound();
        if (!pause)
        {
            pause = true;
        }
        skillDescription[current_skillDesc].SetActive(true);
        skillDescription[current_skillDesc].transform.parent.gameObject.SetActive(true);
        skillButtonSelectedObj[current_skillDesc].SetActive(true);
    }
    /// <summary>
    /// Unpauses only if the fight has begun, so a description opened during the hints does not
    /// start combat.
    /// </summary>
    public void clickSkillDesc()
    {
        playButtonSound();
        skillDescription[current_skillDesc].SetActive(false);
        skillDescription[current_skillDesc].transform.parent.gameObject.SetActive(false);
        skillButtonSelectedObj[current_skillDesc].SetActive(false);
        if (gamestarted)
        {
            pause = false;
        }
    }

    void playButtonSound()
    {
        soundSource.PlayOneShot(buttonS);
    }

    /// <summary>
    /// Type codes: 1 party hit, 2 character death, 3 enemy hit, 4 enemy death, 5 skill (clip chosen
    /// by skillIdx), 6 miss, 7 victory, 8 defeat. Random clips are picked from the arrays loaded in
    /// OnEnable.
    /// </summary>
    void playSoundEffect(int type, int skillIdx = 0)
    {
        AudioClip clip = null;
        switch (type)
        {
            case 1: //attack
                clip = attackS[UnityEngine.Random.Range(0, attackS.Length)];
                break;
            case 2: //Player Death
                clip = deathS[UnityEngine.Random.Range(0, deathS.Length)];
                break;
            case 3: //Enemy attack
                clip = enemyAtkS[UnityEngine.Random.Range(0, enemyAtkS.Length)];
                break;
            case 4: //Enemy Death
                clip = enemyDeathS;
                break;
            case 5: //Skill use
                clip = skillSounds[skillIdx];
                break;
            case 6: //Miss
                clip = missS[UnityEngine.Random.Range(0, missS.Length)];
                break;
            case 7: //Victory
                clip = victoryS;
                break;
            case 8: //Game Over
                clip = defeatS;
                break;

        }
        soundSource.PlayOneShot(clip);
    }

    /// <summary>
    /// Swaps the pause popup for the options popup; onOptionReturn swaps them back.
    /// </summary>
    public void onOptionClick()
    {
        pausePopUp.SetActive(false);
        optionsPopUp.SetActive(true);
        playButtonSound();
    }
    public void onOptionReturn()
    {
        pausePopUp.SetActive(true);
        optionsPopUp.SetActive(false);
        playButtonSound();
    }
    public void onQuitButton()
    {
        pausePopUp.SetActive(false);
        quitPopUp.SetActive(true);
        playButtonSound();
    }
    /// <summary>
    /// Loads build index 1 directly, without the ad check used by onMenu.
    /// </summary>
    public void onConfirmQuit()
    {
        playButtonSound();
        Application.LoadLevel(1);
    }
    public void onCancelQuit()
    {
        playButtonSound();
        pausePopUp.SetActive(true);
        quitPopUp.SetActive(false);

    }

    /// <summary>
    /// Moves the bar's panel up 5, down 5, up 5 and down 5 at 0.05 s steps, about 0.2 s in total,
    /// then puts it back at the stored rest position.
    /// </summary>
    private IEnumerator shakeHPbar(int character)
    {

        Vector3 startPos = hpBarsStartLocalPos[character];
        hpBars[character].parent.parent.localPosition = startPos + Vector3.up * 5;
        yield return new WaitForSeconds(0.05f);
        hpBars[character].parent.parent.localPosition = startPos - Vector3.up * 5;
        yield return new WaitForSeconds(0.05f);
        hpBars[character].parent.parent.localPosition = startPos + Vector3.up * 5;
        yield return new WaitForSeconds(0.05f);
        hpBars[character].parent.parent.localPosition = startPos - Vector3.up * 5;
        yield return new WaitForSeconds(0.05f);
        hpBars[character].parent.parent.localPosition = startPos;

    }
}
