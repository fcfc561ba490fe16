/// <summary>
/// Models a combatant whose class code and level set its stats. The constructor and levelUp derive
/// the damage range and attack delay from the level, recalcHP sets current and maximum HP from the
/// class, and Attack rolls damage from those fields. levelUp leaves HP unchanged, so callers must
/// call recalcHP to refresh it.
/// </summary>
public class Character
{
	public const int Warrior = 0;
	public const int Paladin = 1;
	public const int Rogue = 2;
	public const int Archer = 3;
	public const int Mage = 4;

	static public string[] charClasses = {"WARRIOR", "PALADIN", "ROGUE", "ARCHER", "MAGE"};

	private int hp;
	private int maxHp;
	private int level;
	public float minDamage;
	public float maxDamage;
	private int characterClass;
	private float critChance = 0.05f;
	private float missChance = 0.03f;
	public float attackDelay;
	
	public Character(int level, int charClass){
		this.level = level;
		characterClass = charClass;
		// At level 1 the minimum is 3.0 and the maximum is 7.0 before the 50% boost, which gives
		// 4.5 to 10.5.
		minDamage = level * 7f / 24f + 2.7083333f;
		maxDamage = level / 8f + 6.875f;
		minDamage = minDamage + (minDamage * .5f);
		maxDamage = maxDamage + (maxDamage * .5f);
		// Level 1 gives 0.6, doubled to 1.2.
		attackDelay = level * -.0083f + .6083f;
		attackDelay *= 2;

		recalcHP(level);
	}

	public void recalcHP(int lvl, bool max = false){
		level = lvl;
		int startingHp = 0;
		int lastingHp = 0;
		switch(characterClass){
			case Warrior:
				lastingHp = 70 * level;
				startingHp = 20 * level;
				break;
			case Paladin:
				lastingHp = 50 * level;
				startingHp = 15 * level;
				break;
			case Rogue:
				lastingHp = 35 * level;
				startingHp = 10 * level;
				break;
			case Archer:
				lastingHp = 35 * level;
				startingHp = 10 * level;
				break;
			case Mage:
				lastingHp = 30 * level;
				startingHp = 10 * level;
				break;
		}

		// A warrior at level 10 gets 700/25 + 50 = 78. An unmatched class leaves lastingHp at 0,
		// so hp is only 5 per level.
		if(max)
			hp = lastingHp / 25 + (5 * lvl);
		else
			hp = lastingHp / level + (5 * lvl);

		maxHp = hp;
	}

	public void levelUp(){
		level++;
		minDamage = level * 7f / 24f + 2.7083333f;
		maxDamage = level / 8f + 6.875f;
		minDamage = minDamage + (minDamage * .5f);
		maxDamage = maxDamage + (maxDamage * .5f);
		attackDelay = level * -.0083f + .6083f;
		attackDelay *= 2;
	}

	public int HealthPoints{ get{ return hp; } set{ hp = value; } }
	public int MaxHealthPoints{ get{ return maxHp; } set{ maxHp = value; } }
	public int Level{ get{ return level; } set{ level = value; } }

	public int Attack(){
		// Integer Range excludes its upper bound, so the +1 makes the truncated maximum reachable:
		// level 1 rolls 4 to 10.
		int dmg = UnityEngine.Random.Range((int)minDamage , (int)maxDamage + 1);
		float chance1 = UnityEngine.Random.Range(0f, 1f);
		float chance2 = UnityEngine.Random.Range(0f, 1f);
		float critC;
		if(hp == maxHp){critC = critChance * 2;}else{critC = critChance;}
		if(chance1 < critC){
			dmg *= 2;
		}
		// The miss roll comes after the crit roll, so a miss zeroes even a doubled hit.
		if(chance2 < missChance){
			dmg = 0;
		}
		return dmg;
	}
}
