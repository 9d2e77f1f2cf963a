using UnityEngine;
using System;

/// <summary>
/// Serializable record of one daily quest; questName is the key Main.CompleteQuest uses and reward
/// is in diamonds.
/// </summary>
[Serializable]
public class QuestModel
{
	public string questName;
	public string name;
	public string detail;
	public int current;
	public int target;
	public double reward;
	public bool isClaim;
	public QuestOperateType operateType;

	public QuestModel()
	{
	}

	public void Reset()
	{
		current = 0;
		isClaim = false;
	}
}
