using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Serializable record of one hero and its skills. criChance, xCriDmg, xBossDmg and
/// xReduceCoolDown (percent) include the bonuses of the hero's passive skills.
/// </summary>
[Serializable]
public class HeroModel
{
	public string name;
	public HeroTag heroTag;
	public HeroTag requireHeroTag;
	public int requireHeroLevel;
	public int level;
	public double dps;
	public double dpt;
	public double criChance;
	public double xCriDmg;
	public double xBossDmg;
	public double xReduceCoolDown;
	public float attackWaitTime;
	public List<SkillModel> listSkillModel = new List<SkillModel>();

	public double costBase;
	public double costIncreasement;
	public double dpsBase;
	public double dpsIncreasement;
	public double dptBase;
	public double dptIncreasement;

	public HeroModel()
	{
	}

	public double GetCostByLevel(int level)
	{
		if (level <= 0)
		{
			return 0;
		}
		return costBase * Math.Pow(costIncreasement, level - 1);
	}

	public double GetDPSByLevel(int level)
	{
		if (level <= 0)
		{
			return 0;
		}
		return dpsBase * Math.Pow(dpsIncreasement, level - 1);
	}

	public double GetDPTByLevel(int level)
	{
		if (level <= 0)
		{
			return 0;
		}
		return dptBase * Math.Pow(dptIncreasement, level - 1);
	}

	/// <summary>
	/// Takes the saved progress. The skill bonuses (criChance, xCriDmg, xBossDmg, xReduceCoolDown)
	/// are not taken: the skills add them again when they are recreated.
	/// </summary>
	public void Load(HeroModel savedHeroModel)
	{
		level = savedHeroModel.level;
		dps = savedHeroModel.dps;
		dpt = savedHeroModel.dpt;
		foreach (SkillModel savedSkillModel in savedHeroModel.listSkillModel)
		{
			SkillModel skillModel = listSkillModel.Find(x => x.scriptName == savedSkillModel.scriptName);
			if (skillModel != null)
			{
				skillModel.level = savedSkillModel.level;
				skillModel.value = savedSkillModel.value;
				skillModel.lastActiveTime = savedSkillModel.lastActiveTime;
			}
		}
	}
}
