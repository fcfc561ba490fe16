/*
 * Checks the combat numbers straight on Character, Enemy and Skill, without scenes: attack rolls,
 * HP by class and level, level-up scaling, and heal amounts and cooldowns by skill type.
 */
using System;
using System.Linq;
using Xunit;

public class CombatTests
{
	/// <summary>
	/// Every one of 5000 attacks must be 0, a hit within the truncated bounds, or an even crit
	/// whose half is within them. Each of the three outcomes must also appear at least once.
	/// </summary>
	static void AssertMissHitOrCrit(Func<int> attack, float minDamage, float maxDamage)
	{
		int min = (int)minDamage, max = (int)maxDamage;
		int[] hits = Enumerable.Range(0, 5000).Select(i => attack()).ToArray();
		Assert.All(hits, d => Assert.True(d == 0 || (d >= min && d <= max) || (d % 2 == 0 && d / 2 >= min && d / 2 <= max), "damage " + d));
		Assert.Contains(0, hits);
		Assert.Contains(hits, d => d > max);
		Assert.Contains(hits, d => d >= min && d <= max);
	}

	[Fact]
	public void AttacksMissForNothingOrCritForDouble()
	{
		// Seeding makes the 5000 rolls repeatable from run to run.
		UnityEngine.Random.InitState(7);
		var hero = new Character(5, Character.Rogue);
		AssertMissHitOrCrit(hero.Attack, hero.minDamage, hero.maxDamage);
		var enemy = new Enemy(5);
		AssertMissHitOrCrit(enemy.Attack, enemy.minDamage, enemy.maxDamage);
	}

	[Fact]
	public void HpFollowsClassAndLevel()
	{
		// At level 4, max HP is the class base plus 20. At level 10 it is base*10/25+50 with
		// integer division, so 70 gives 28+50=78.
		int[] perClass = { 70, 50, 35, 35, 30 };
		for (int c = 0; c < 5; c++)
		{
			var hero = new Character(4, c);
			Assert.Equal(perClass[c] + 20, hero.MaxHealthPoints);
			Assert.Equal(hero.MaxHealthPoints, hero.HealthPoints);
			hero.recalcHP(10, true);
			Assert.Equal(perClass[c] * 10 / 25 + 50, hero.MaxHealthPoints);
			Assert.Equal(10, hero.Level);
		}
	}

	[Fact]
	public void LevelUpRaisesDamageAndSpeedButNotHp()
	{
		// A warrior levelled from 3 to 4 matches a fresh level-4 warrior's damage and delay, but
		// keeps 85 HP. An enemy levelled the same way gets 1.1 times a fresh level-4 enemy's
		// damage, compared to 3 decimals, and keeps 200 HP.
		var hero = new Character(3, Character.Warrior);
		hero.levelUp();
		var next = new Character(4, Character.Warrior);
		Assert.Equal(4, hero.Level);
		Assert.Equal(next.minDamage, hero.minDamage);
		Assert.Equal(next.maxDamage, hero.maxDamage);
		Assert.Equal(next.attackDelay, hero.attackDelay);
		Assert.Equal(85, hero.MaxHealthPoints);

		var enemy = new Enemy(3);
		enemy.levelUp();
		var nextEnemy = new Enemy(4);
		Assert.Equal(4, enemy.Level);
		Assert.Equal(nextEnemy.maxDamage * 1.1f, enemy.maxDamage, 3);
		Assert.Equal(nextEnemy.minDamage * 1.1f, enemy.minDamage, 3);
		Assert.Equal(nextEnemy.attackDelay, enemy.attackDelay);
		Assert.Equal(200, enemy.MaxHealthPoints);
	}

	[Fact]
	public void EachSkillHealsByItsType()
	{
		// Collects the distinct results of 500 uses in ascending order. Type 9 heals 0, and the
		// cooldown list has 0 for it.
		int[] Heals(int type) => Enumerable.Range(0, 500).Select(i => new Skill(type).UseSkill()).Distinct().OrderBy(h => h).ToArray();
		Assert.Equal(Enumerable.Range(15, 6), Heals(Skill.LowHeal));
		Assert.Equal(new[] { 60 }, Heals(Skill.HighHeal));
		Assert.Equal(Enumerable.Range(10, 11), Heals(Skill.AOEHeal));
		Assert.Equal(new[] { 10 }, Heals(Skill.GrowHeal));
		Assert.Equal(new[] { -1 }, Heals(Skill.Ressurect));
		Assert.Equal(new[] { 0 }, Heals(9));
		Assert.Equal(new[] { 1f, 3f, 8f, 10f, 12f, 0f }, new[] { 1, 2, 3, 4, 5, 9 }.Select(t => new Skill(t).cooldown));
	}
}
