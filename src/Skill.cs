/*
 * Pairs a heal skill type with its cooldown and rolls its heal amount; timer starts at zero for
 * every skill.
 */
using UnityEngine;

public class Skill
{

	public const int LowHeal = 1;
	public const int HighHeal = 2;
	public const int AOEHeal = 3;
	public const int GrowHeal = 4;
	public const int Ressurect = 5;

	public float cooldown;
	public float timer;
	private int type;


	public Skill(int type)
	{
		this.type = type;



		timer = 0;

		// A type outside the five constants leaves cooldown at 0, and UseSkill returns 0 for it.
		switch (type) {
		case LowHeal:
			cooldown= 1.0f;
			break;
		case HighHeal:
			cooldown=3.0f;
			break;
		case AOEHeal:
			cooldown=8.0f;
			break;
		case GrowHeal:
			cooldown=10.0f;
			break;
		case Ressurect:
			cooldown=12.0f;
			break;
		}
	}

	public int UseSkill()
	{

		//REturn -1 if is a full revive
		int heal =0;

		switch (type) 
		{
		case LowHeal:
			// The int Random.Range excludes its maximum, so this yields 15 to 20 and the AOE case
			// yields 10 to 20.
			heal = Random.Range(15,21);
			break;
		case HighHeal:
			heal = 60;
			break;
		case AOEHeal:
			heal = Random.Range(10,21);
			break;
		case GrowHeal:
			heal = 10;
			break;
		case Ressurect:
			heal = -1;
			break;
		}
		
		return heal;
		
	}



}
