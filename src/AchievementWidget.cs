/*
 * Fills a scrollable NGUI grid with one QuestItem per entry in Main.instance.listDailyQuest and
 * keeps a diamond label matching the player's total. Initialisation builds the items, asks the
 * grid to reposition and subscribes to Main's UpdateDiamond event. Exit unsubscribes, then
 * destroys every item after it has dropped its own event handlers.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementWidget : AbstractWidget
{
	public UIGrid grid;
	public UIScrollView scrollView;
	public GameObject questItemPrefab;
	public UILabel diamondLabel;

	List<GameObject> listQuestGo = new List<GameObject>();

    public AchievementWidget()
	{
	}

	public override void OnInitProcess()
	{
		CreateQuestItem();
		grid.repositionNow = true;
		UpdateDiamond();
		Main.instance.UpdateDiamond += UpdateDiamond;
	}

	void CreateQuestItem()
	{
		foreach (QuestModel questModel in Main.instance.listDailyQuest)
		{
			GameObject goQuest = NGUITools.AddChild(grid.gameObject, questItemPrefab);
			QuestItem questItem = goQuest.GetComponent<QuestItem>();
			questItem.Init(questModel);
			listQuestGo.Add(goQuest);
		}
	}

	void UpdateDiamond()
	{
		diamondLabel.text = Main.instance.HumanReadableValueCount(Main.instance.userData.diamond);
	}

	void RemoveAllQuestGo()
	{
		foreach (var questGo in listQuestGo)
		{
			// Each item unsubscribes from Main's events before it is destroyed, so those events
			// stop calling into removed objects.
			questGo.GetComponent<QuestItem>().PrepareForDestroy();
			NGUITools.Destroy(questGo);
		}
		listQuestGo.RemoveAll((x) => x == null);
	}

	public override void OnExitComplete()
	{
		Main.instance.UpdateDiamond -= UpdateDiamond;
		RemoveAllQuestGo();
	}
}
