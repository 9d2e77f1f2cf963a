using UnityEngine;
using System;

/// <summary>
/// Figures of one spawned enemy. Skills change dot, criChance, xDamage and xCriDmg while it lives.
/// </summary>
public class EnemyModel
{
	public int level;
	public double maxHp;
	public double currentHp;
	public double goldDrop;
	public double dot = 0;
	public double criChance = 0;
	public double xDamage = 1;
	public double xCriDmg = 1;

	public EnemyModel(int level, double hp, double goldDrop)
	{
		this.level = level;
		this.maxHp = hp;
		this.currentHp = hp;
		this.goldDrop = goldDrop;
	}
}
