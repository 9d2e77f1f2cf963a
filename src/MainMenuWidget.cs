/*
 * Runs the main menu's tab switching and its "new" badges. ChangeLocalState closes the widget of
 * the current tab through widgetManager, records the new tab and raises isEnterLocalState. The
 * next OnUpdate then opens the matching widget exactly once through ChangeState. Gold and quest
 * events from Main refresh the hero and quest badges, and the widget unsubscribes from them on
 * exit.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainMenuWidget : AbstractWidget
{
	public enum LocalState
	{
		NONE = -1,
		MAIN = 0,
		SKILL = 1,
		ACHIEVEMENT = 2, 
		SPECIAL = 3,
        SHOP = 4
	}

	public GameObject mainWidgetNewGo;
	public GameObject heroWidgetNewGo;
	public GameObject questWidgetNewGo;
	public GameObject specialWidgetNewGo;
	public GameObject shopWidgetNewGo;

	public LocalState localState = LocalState.NONE;
	/// <summary>
	/// Starts true, so the first OnUpdate after OnInitProcess sets MAIN and opens the main widget.
	/// </summary>
	bool isEnterLocalState = true;

    public MainMenuWidget()
    {
    }

    public override void OnInitProcess()
	{
		localState = LocalState.MAIN;
		Main.instance.UpdateGold += OnUpdateGold;
		Main.instance.UpdateQuest += OnUpdateQuest;
		CheckForNewUnlockable();
		OnUpdateQuest();
	}

	void OnUpdateGold()
	{
		CheckForNewUnlockable();
	}

	/// <summary>
	/// The quest badge shows if at least one quest has reached its target and has not yet been
	/// claimed. Otherwise it is hidden.
	/// </summary>
	void OnUpdateQuest()
	{
		bool isShow = false;
		foreach (var questModel in Main.instance.listDailyQuest)
		{
			if (questModel.current >= questModel.target && !questModel.isClaim)
			{
				isShow = true;
				break;
			}
		}
		if (isShow)
		{
			questWidgetNewGo.SetActive(true);
		}else{
			questWidgetNewGo.SetActive(false);
		}
	}


	/// <summary>
	/// Lights the hero badge if any locked hero or locked skill can be bought now for its level-1
	/// cost. Heroes are checked first, and skills only if no hero qualifies.
	/// </summary>
	void CheckForNewUnlockable()
	{
		bool isNewUnlockable = false;
		// The player hero is added only to this copy, so skills are checked for it while hero
		// unlocks consider only listHeroEntry.
		List<HeroEntry> listDisplayableHero = new List<HeroEntry>(Main.instance.listHeroEntry);
		listDisplayableHero.Add(Main.instance.playerHeroEntry);
		foreach (HeroEntry heroEntry in Main.instance.listHeroEntry)
		{ 
			// A hero unlocks when the hero whose tag matches requireHeroTag has reached
			// requireHeroLevel. If no entry has that tag, the player hero's level is used instead.
			HeroEntry requireHeroEntry = Main.instance.listHeroEntry.Find(x => x.heroModel.heroTag == heroEntry.heroModel.requireHeroTag);
			if (requireHeroEntry != null)
			{
				if (requireHeroEntry.heroModel.level >= heroEntry.heroModel.requireHeroLevel && heroEntry.heroModel.level == 0)
				{
					double cost = heroEntry.heroModel.GetCostByLevel(1);
					if (cost <= Main.instance.userData.gold)
					{
						isNewUnlockable = true;
						break;
					}
				}
			}
			else
			{
				requireHeroEntry = Main.instance.playerHeroEntry;
				if (requireHeroEntry.heroModel.level >= heroEntry.heroModel.requireHeroLevel && heroEntry.heroModel.level == 0)
				{
					double cost = heroEntry.heroModel.GetCostByLevel(1);
					if (cost <= Main.instance.userData.gold)
					{
						isNewUnlockable = true;
						break;
					}
				}
			}
		}

		if (!isNewUnlockable) {
			foreach (var hero in listDisplayableHero)
            {
                for (int i = 0; i < hero.heroModel.listSkillModel.Count; i++)
                {
                    // The first skill needs the hero itself to be level 1 or higher. Each later
                    // skill needs the skill before it to be learned, so skills unlock in list
                    // order.
                    if(i == 0){
                        SkillModel skillModel = hero.heroModel.listSkillModel[i];
                        if (hero.heroModel.level > 0 && skillModel.level == 0)
                        {
                            double cost = skillModel.GetCostByLevel(1);
                            if (cost <= Main.instance.userData.gold)
                            {
                                isNewUnlockable = true;
                                // This break leaves only the skill loop. The check below ends the
                                // hero loop.
                                break;
                            }
                        }
                    }else{
                        SkillModel skillModel = hero.heroModel.listSkillModel[i];
                        SkillModel prevSkillModel = hero.heroModel.listSkillModel[i-1];
                        if (prevSkillModel.level > 0 && skillModel.level == 0)
                        {
                            double cost = skillModel.GetCostByLevel(1);
                            if (cost <= Main.instance.userData.gold)
                            {
                                isNewUnlockable = true;
                                break;
                            }
                        }
                    }
                }
                if(isNewUnlockable){
                    break;
                }
            }
		}

		if (isNewUnlockable) {
			heroWidgetNewGo.SetActive(true);
		}
		else
		{
			heroWidgetNewGo.SetActive(false);
		}
        // Independent of the checks above, this condition forces the badge on and plays the
        // upgrade sound on every gold update while it holds.
        if (Main.instance.userData.gold >= 79.35f && Main.instance.userData.playerHeroModel.heroTag == HeroTag.Hiro && Main.instance.userData.playerHeroModel.level <= 2)
        {
            heroWidgetNewGo.SetActive(true);
            MasterAudio.PlaySound("sfx_upgrade_new");
        }
	}

	/// <summary>
	/// isEnterLocalState makes each tab's widget open once per change rather than every frame. NONE
	/// has no case and opens nothing.
	/// </summary>
	public override void OnUpdate()
	{
		switch (localState)
		{
			case LocalState.MAIN:
				if (isEnterLocalState)
				{
					isEnterLocalState = false;
					ToMainWidget();
				}
				break;
			case LocalState.SKILL:
				if (isEnterLocalState)
				{
					isEnterLocalState = false;
					ToSkillWidget();
				}
				break;
			case LocalState.ACHIEVEMENT:
				if (isEnterLocalState)
				{
					isEnterLocalState = false;
					ToAchievementWidget();
				}
				break;
			case LocalState.SPECIAL:
				if (isEnterLocalState)
				{
					isEnterLocalState = false;
					ToSpecialWidget();
				}
				break;
            case LocalState.SHOP:
                if (isEnterLocalState)
                {
                    isEnterLocalState = false;
                    ToShopWidget();
                }
                break;
		}
	}

	void ToMainWidget()
	{
		ChangeState(WidgetManagerStateBehavior.MAIN_WIDGET, null);
	}

	void ToSkillWidget()
	{
		ChangeState(WidgetManagerStateBehavior.SKILL_WIDGET, null);
	}

	void ToAchievementWidget()
	{
		ChangeState(WidgetManagerStateBehavior.ACHIEVEMENT_WIDGET, null);
	}

	void ToSpecialWidget()
	{
		ChangeState(WidgetManagerStateBehavior.SPECIAL_WIDGET, null);
	}

    void ToShopWidget()
    {
        ChangeState(WidgetManagerStateBehavior.SHOP_WIDGET, null);
    }

	/// <summary>
	/// Asking for the current tab does nothing. This avoids closing and reopening the same widget.
	/// </summary>
	public void ChangeLocalState(LocalState toState)
	{
		if (localState == toState)
		{
			return;
		}

		// The old tab's widget is closed at once, and the new one is opened by the next OnUpdate.
		switch (localState)
		{
			case LocalState.MAIN:
				widgetManager.CloseMainWidget();
				break;
			case LocalState.SKILL:
				widgetManager.CloseSkillWidget();
				break;
			case LocalState.ACHIEVEMENT:
				widgetManager.CloseAchievementWidget();
				break;
			case LocalState.SPECIAL:
				widgetManager.CloseSpecialWidget();
				break;
            case LocalState.SHOP:
                widgetManager.CloseShopWidget();
                break;
		}
		localState = toState;
		isEnterLocalState = true;
	}

	public override void OnExitComplete()
	{
		Main.instance.UpdateGold -= OnUpdateGold;
		Main.instance.UpdateQuest -= OnUpdateQuest;
	}
}
