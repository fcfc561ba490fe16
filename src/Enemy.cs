/*
 * Models one enemy whose damage range, attack delay and hit points are derived from its level, and
 * rolls the damage of a single attack. A roll can double the damage, and a separate roll can zero
 * it.
 */
using UnityEngine;
using UnityEngine.Audio;

public class Enemy
{
	private int hp;
	private int maxHp;
	public int level;
	
	public float minDamage;
	public float maxDamage;
	public float attackDelay;
	
	private float critChance = 0.03f;
	private float missChance = 0.05f;
	
	public Enemy(int level)
	{
		this.level=level;
		
		maxDamage = 15*Mathf.Pow(level*3,0.1f) + 5;
		minDamage = 15*Mathf.Pow(level*0.5f,0.1f) -5;
		
		// At level 1 this gives 1.0, then 2.0, then 1.5; each level above that takes 0.0271 off
		// before the doubling.
		attackDelay = level*-0.0271f + 1.0271f;
		attackDelay *= 2;
		attackDelay *= 0.75f;
		hp = (level * 100 /2) + 50;
		maxHp = hp;
	}
	
	public void levelUp()
	{
		level++;
		maxDamage = 15*Mathf.Pow(level*3,0.1f) + 5;
		minDamage = 15*Mathf.Pow(level*0.5f,0.1f) -5;
		// The base values come from the new level, then 10% is added. Hit points are left
		// unchanged.
		maxDamage += (maxDamage * 0.1f);
		minDamage += (minDamage * 0.1f);
		attackDelay = level*-0.0271f + 1.0271f;
		attackDelay *= 2;
		attackDelay *= 0.75f;	
	}
	
	public int HealthPoints
	{
		get { return hp; }
		set { hp = value; }
	}
	
	public int MaxHealthPoints
	{
		get { return maxHp; }
		set { maxHp = value; }
	}
	
	public int Level
	{
		get {return level;}
	}
	
	public int Attack()
	{
		int dmg;
		
		// The float bounds are truncated to ints, and the +1 makes maxDamage itself reachable
		// because the int Random.Range excludes its upper bound.
		dmg = Random.Range((int)minDamage,(int)maxDamage	+1);
		
		float criticalHit = Random.Range(0.0f,1.0f);
		// The miss roll is applied after the critical roll, so a miss zeroes even a doubled hit.
		float missHit = Random.Range(0.0f,1.0f);
		
		//CriticalHit
		if(criticalHit < critChance)
		{
			dmg*=2;
		}
		
		//MissHit
		if(missHit < missChance)
			dmg = 0;
		
		return dmg;
	}
}
