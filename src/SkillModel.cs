using UnityEngine;
using System;

/// <summary>
/// Serializable record of one hero skill. detail is a format string whose {0} is the value;
/// lastActiveTime is a DateTime binary.
/// </summary>
[Serializable]
public class SkillModel
{
	public string name;
	public string scriptName;
	public string detail;
	public SkillType type;
	public int level;
	public double value;
	public float coolDownTime;
	public long lastActiveTime;

	public double costBase;
	public double costIncreasement;
	public double valueBase;
	public double valueIncreasement;

	public SkillModel()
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

	public double GetValueByLevel(int level)
	{
		if (level <= 0)
		{
			return 0;
		}
		return valueBase * Math.Pow(valueIncreasement, level - 1);
	}
}
