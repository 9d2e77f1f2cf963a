/*
 * Lists the skills of one hero and flags the heroes and skills that the current gold can buy.
 * OnInitProcess builds a base item plus one hidden item per skill under the grid, and each grid
 * reposition calls ShowItems, which reveals skills in chain order. The three Check passes run at
 * init and on every gold change in a fixed order, so the last pass decides each hero selector's
 * new flag. SelectHero rebuilds the items for another hero, and OnExitComplete unsubscribes from
 * gold updates and tears the items down.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillWidget : AbstractWidget
{
	public UIGrid grid;
	public UIScrollView scrollView;
	public GameObject heroBaseSkillItemPrefab;
	public GameObject skillItemPrefab;
	public List<SkillHeroSelector> listHeroSelector;

	private GameObject heroBaseSkillGo;
	private List<GameObject> listSkillGo = new List<GameObject>();

	private HeroModel currentHero;

	public override void OnInitProcess()
	{
		currentHero = Main.instance.playerHeroEntry.heroModel;
		CreateHeroBaseSkillItem();
		CreateSkillItem();
		// Assigned before repositionNow so the first reposition already reveals the items;
		// SelectHero relies on this same callback.
		grid.onReposition = ShowItems;
		grid.repositionNow = true;
		// Removed in OnExitComplete, which AbstractWidget calls before destroying the GameObject.
		Main.instance.UpdateGold += UpdateGold;
		CheckForUnlockHero ();
		CheckForUnlockSkill ();
		CheckForNewNotSelectHeroUnlockableSkill();
	}

	private void UpdateGold()
	{
		CheckForUnlockHero ();
		CheckForUnlockSkill ();
		CheckForNewNotSelectHeroUnlockableSkill();
	}

	private void CreateHeroBaseSkillItem()
	{
		heroBaseSkillGo = NGUITools.AddChild(grid.gameObject, heroBaseSkillItemPrefab);
		HeroBaseSkillItem heroBaseSkillItem = heroBaseSkillGo.GetComponent<HeroBaseSkillItem>();
		heroBaseSkillItem.Init(currentHero, gameObject);
		NGUITools.SetActive(heroBaseSkillGo, true);
	}

	private void CreateSkillItem()
	{
		listSkillGo = new List<GameObject>();
		foreach(SkillModel skillModel in currentHero.listSkillModel)
		{
			GameObject skillGo = NGUITools.AddChild(grid.gameObject, skillItemPrefab);
			SkillItem skillItem = skillGo.GetComponent<SkillItem>();
			skillItem.Init(skillModel, currentHero, gameObject);
			// Hidden until ShowItems reveals it in chain order.
			NGUITools.SetActive(skillGo, false);
			listSkillGo.Add(skillGo);
		}
	}

	private void CheckForUnlockHero ()
	{
        foreach (HeroEntry heroEntry in Main.instance.listHeroEntry)
        {
			// The hero named by requireHeroTag gates this hero; when no entry has that tag, the
			// player hero is the gate instead.
			HeroEntry requireHeroEntry = Main.instance.listHeroEntry.Find( x => x.heroModel.heroTag == heroEntry.heroModel.requireHeroTag);
			if(requireHeroEntry != null)
			{
				// Example: requireHeroLevel 10 with the gate hero at level 12 shows the selector;
				// at level 9 the selector is left as it was.
				if(requireHeroEntry.heroModel.level >= heroEntry.heroModel.requireHeroLevel)
				{
					SkillHeroSelector heroSelector = listHeroSelector.Find( x => x.heroTag == heroEntry.heroModel.heroTag);
					heroSelector.gameObject.SetActive(true);
					// The new flag needs the hero still at level 0 and a level-1 cost that fits
					// the gold: cost 500 with 800 gold sets it, cost 900 clears it.
					if(heroEntry.heroModel.level == 0 && heroEntry.heroModel.GetCostByLevel(1) <= Main.instance.userData.gold)
					{
						heroSelector.newGo.SetActive(true);
					}
					else
					{
						heroSelector.newGo.SetActive(false);
					}
				}
			}
			else
			{
				requireHeroEntry = Main.instance.playerHeroEntry;
				if(requireHeroEntry.heroModel.level >= heroEntry.heroModel.requireHeroLevel)
				{
					SkillHeroSelector heroSelector = listHeroSelector.Find( x => x.heroTag == heroEntry.heroModel.heroTag);
					heroSelector.gameObject.SetActive(true);
					if(heroEntry.heroModel.level == 0 && heroEntry.heroModel.GetCostByLevel(1) <= Main.instance.userData.gold)
					{
						heroSelector.newGo.SetActive(true);
					}
					else
					{
						heroSelector.newGo.SetActive(false);
					}
				}	
			}
        }
		// Re-applies the current hero's skill flags without moving the scroll view.
		ShowItems(false);
	}

	private void CheckForNewNotSelectHeroUnlockableSkill()
	{
		// Copy, so adding the player hero leaves Main's list unchanged.
		List<HeroEntry> listDisplayableHero = new List<HeroEntry>(Main.instance.listHeroEntry);
		listDisplayableHero.Add(Main.instance.playerHeroEntry);
		foreach(HeroEntry heroEntry in listDisplayableHero)
		{
			bool foundNewSkillAndRemoveFlag = false;
			// Looks for the next buyable skill. The first skill needs the hero above level 0 and a
			// later one needs the previous skill above 0; the first match sets the flag and ends
			// the scan.
			for(int i = 0 ; i < heroEntry.heroModel.listSkillModel.Count; i++)
			{
				if(i == 0) // first skill
				{
					SkillModel currentSkill = heroEntry.heroModel.listSkillModel[i];
					if(heroEntry.heroModel.level > 0 && currentSkill.level == 0 && currentSkill.GetCostByLevel(1) <= Main.instance.userData.gold)
					{
						SkillHeroSelector heroSelector = listHeroSelector.Find( x => x.heroTag == heroEntry.heroModel.heroTag);
						heroSelector.newGo.SetActive(true);
						foundNewSkillAndRemoveFlag = true;
						break;
					}
				}
				else // other skill
				{
					SkillModel currentSkill = heroEntry.heroModel.listSkillModel[i];
					SkillModel prevSkill = heroEntry.heroModel.listSkillModel[i-1];
					if(prevSkill.level > 0 && currentSkill.level == 0 && currentSkill.GetCostByLevel(1) <= Main.instance.userData.gold)
					{

						SkillHeroSelector heroSelector = listHeroSelector.Find( x => x.heroTag == heroEntry.heroModel.heroTag);
						heroSelector.newGo.SetActive(true);
						foundNewSkillAndRemoveFlag = true;
						break;
					}
				}
			}

			// Heroes at level 0 are skipped here so the flag set by CheckForUnlockHero survives.
			if(!foundNewSkillAndRemoveFlag && heroEntry.heroModel.level > 0)
			{
				SkillHeroSelector heroSelector = listHeroSelector.Find( x => x.heroTag == heroEntry.heroModel.heroTag);
				heroSelector.newGo.SetActive(false);
			}
		}
	}

	private void CheckForUnlockSkill ()
	{
		ShowItems(false);
	}

	/// <summary>
	/// Reveals skills in chain order: the first needs the hero unlocked, each later one needs the
	/// previous skill above level 0. Items that fail stay hidden, as CreateSkillItem made them.
	/// </summary>
	private void ShowItems(bool isResetScrollViewPosition=true)
	{
		NGUITools.SetActive(heroBaseSkillGo, true);
		// Each shown item overwrites the hero selector's flag, so the last shown item decides it.
		// Example: skill levels 2, 0, 0 on a hero above level 0 show skills 0 and 1, skill 2 stays
		// hidden, and skill 1's affordability sets the flag.
		for(int i=0; i < currentHero.listSkillModel.Count; i++)
		{
			if(i == 0) // first skill
			{
				if(currentHero.level > 0)
				{
					GameObject skillGo = listSkillGo[i];
					NGUITools.SetActive(skillGo, true);

					SkillItem skillItem = skillGo.GetComponent<SkillItem>();
					if(skillItem.skillModel.level == 0 && skillItem.skillModel.GetCostByLevel(1) <= Main.instance.userData.gold)
					{
						skillItem.newGo.SetActive(true);
						SkillHeroSelector heroSelector = listHeroSelector.Find( x => x.heroTag == currentHero.heroTag);
						heroSelector.newGo.SetActive(true);
					}
					else
					{
						skillItem.newGo.SetActive(false);
						SkillHeroSelector heroSelector = listHeroSelector.Find( x => x.heroTag == currentHero.heroTag);
						heroSelector.newGo.SetActive(false);
					}	
				}
			}
			else // other skill
			{
				SkillModel prevSkill = currentHero.listSkillModel[i-1];
				if(prevSkill.level > 0)
				{
					GameObject skillGo = listSkillGo[i];
					NGUITools.SetActive(skillGo, true);

					SkillItem skillItem = skillGo.GetComponent<SkillItem>();
					if(skillItem.skillModel.level == 0 && skillItem.skillModel.GetCostByLevel(1) <= Main.instance.userData.gold)
					{
						skillItem.newGo.SetActive(true);
						SkillHeroSelector heroSelector = listHeroSelector.Find( x => x.heroTag == currentHero.heroTag);
						heroSelector.newGo.SetActive(true);
					}
					else
					{
						skillItem.newGo.SetActive(false);
						SkillHeroSelector heroSelector = listHeroSelector.Find( x => x.heroTag == currentHero.heroTag);
						heroSelector.newGo.SetActive(false);
					}						
				}
			}
		}

		// The Check passes send false to keep the player's scroll position; the reposition
		// callback uses the default true.
		if(isResetScrollViewPosition)
			scrollView.ResetPosition();
	}

	private void RemoveAllSkillGo()
	{
		heroBaseSkillGo.GetComponent<HeroBaseSkillItem>().PrepareForDestroy();
		NGUITools.Destroy(heroBaseSkillGo);
		foreach(GameObject skillGo in listSkillGo)
		{
			skillGo.GetComponent<SkillItem>().PrepareForDestroy();
			NGUITools.Destroy(skillGo);
		}	
		// Drops entries that already compare equal to null; CreateSkillItem replaces the list in
		// any case.
		listSkillGo.RemoveAll( x=> x == null);
	}

	public void SelectHero(HeroTag selectHeroTag)
	{
		if(selectHeroTag == HeroTag.PLAYER)
		{
			currentHero = Main.instance.playerHeroEntry.heroModel;
		}
		else
		{
			// A non-player tag must exist in Main's hero list. After the rebuild, the grid
			// reposition reveals the new items through ShowItems.
			currentHero = Main.instance.listHeroEntry.Find( x => x.heroModel.heroTag == selectHeroTag).heroModel;
		}
		RemoveAllSkillGo();
		CreateHeroBaseSkillItem();
		CreateSkillItem();
		grid.repositionNow = true;
	}

	public override void OnExitComplete()
	{
		Main.instance.UpdateGold -= UpdateGold;
		// Unsubscribing first stops gold changes from reaching this widget; each item gets
		// PrepareForDestroy before NGUITools.Destroy.
		RemoveAllSkillGo();
	}
}
