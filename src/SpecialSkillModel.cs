using UnityEngine;
using System;

/// <summary>
/// Serializable record of a diamond-bought special ability; detail is a format string and price is
/// in diamonds.
/// </summary>
[Serializable]
public class SpecialSkillModel
{
	public string name;
	public string scriptName;
	public string detail;
	public double price;

	public SpecialSkillModel()
	{
	}
}
