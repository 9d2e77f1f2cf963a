/*
 * Shows one hero's upgrade row: name, level, current DPT or DPS, the gain the next level brings,
 * and that level's cost. Stats and costs come from heroModel's per-level functions, with level for
 * current values and level + 1 for upgrade values. Init subscribes UpdateGold to
 * Main.instance.UpdateGold so the buttons follow the gold balance, and PrepareForDestroy removes
 * it. LevelUp spends gold, raises the level, writes the new dpt and dps back into heroModel,
 * refreshes the row and sends "CheckForUnlockHero" to the main GameObject given to Init.
 */
using UnityEngine;
using DG.Tweening;

public class HeroBaseSkillItem : MonoBehaviour
{
    public UILabel nameLabel;
    public UILabel levelLabel;
    public UILabel valTextLabel;
    public UILabel valLabel;
    public UILabel unlockCostLabel;
    public UILabel costLabel;
    public UILabel valUpTextLabel;
    public UILabel valUpLabel;

    public UIButton unlockButton;
    public UIButton levelUpButton;

    public GameObject newGo;

    public GameObject popupWidgetPrefab;

    GameObject mainGameObject;

    HeroModel heroModel;

    public void Init(HeroModel heroModel, GameObject mainGameObject)
    {
        Main.instance.UpdateGold += UpdateGold;

        this.mainGameObject = mainGameObject;
        this.heroModel = heroModel;

        UpdateItem();
        UpdateGold();
    }

    public void UpdateItem()
    {
        // An unlocked hero swaps the unlock button for level-up; with no else branch, a level 0
        // hero keeps the prefab's button state.
        if (heroModel.level > 0)
        {
            unlockButton.gameObject.SetActive(false);
            levelUpButton.gameObject.SetActive(true);
        }

        nameLabel.text = heroModel.name;
        levelLabel.text = heroModel.level.ToString("N0");
        unlockCostLabel.text = Main.instance.HumanReadableValueCount(LevelUpCost());
        costLabel.text = Main.instance.HumanReadableValueCount(LevelUpCost());

        // Taper heroes show damage per tap, the others damage per second; the "+" figure is the
        // next level's stat minus the stored one, so dps 120 with a next level of 150 shows "+30".
        if (heroModel.heroTag == HeroTag.Taper)
        {
            valTextLabel.text = "DPT :";
            valUpTextLabel.text = "DPT ";
            valLabel.text = Main.instance.HumanReadableValueCount(heroModel.dpt);
            valUpLabel.text = "+" + Main.instance.HumanReadableValueCount(LevelUpDPT() - heroModel.dpt);
        }
        else
        {
            valTextLabel.text = "DPS :";
            valUpTextLabel.text = "DPS ";
            valLabel.text = Main.instance.HumanReadableValueCount(heroModel.dps);
            valUpLabel.text = "+" + Main.instance.HumanReadableValueCount(LevelUpDPS() - heroModel.dps);
        }
    }

    public double CurrentLevelCost()
    {
        return Cost(heroModel.level);
    }

    public double CurrentLevelDPT()
    {
        return DPT(heroModel.level);
    }

    public double CurrentLevelDPS()
    {
        return DPS(heroModel.level);
    }

    public double LevelUpCost()
    {
        return Cost(heroModel.level + 1);
    }

    public double LevelUpDPT()
    {
        return DPT(heroModel.level + 1);
    }

    public double LevelUpDPS()
    {
        return DPS(heroModel.level + 1);
    }

    double Cost(int level)
    {
        return heroModel.GetCostByLevel(level);
    }

    double DPT(int level)
    {
        return heroModel.GetDPTByLevel(level);
    }

    double DPS(int level)
    {
        return heroModel.GetDPSByLevel(level);
    }

    public void LevelUp()
    {
        if (Main.instance.userData.gold >= LevelUpCost())
        {
            MasterAudio.PlaySound("sfx_upgrade_new");
            Main.instance.CompleteQuest("DailyTraining", 1);

            // The level is raised before UseGold so CurrentLevelCost charges the price just
            // checked: at level 3 the check uses Cost(4), the level becomes 4, and Cost(4) is
            // charged.
            heroModel.level++;

            Main.instance.UseGold(CurrentLevelCost());

            Main.instance.LevelUpHero(heroModel);

            // Stored stats are refreshed from the new level after Main.LevelUpHero has been called
            // with the model.
            heroModel.dpt = CurrentLevelDPT();
            heroModel.dps = CurrentLevelDPS();

            UpdateItem();
            mainGameObject.SendMessage("CheckForUnlockHero");
        }

        // Sits outside the gold check, so a Taper hero at level 2 or below gets a popup from
        // popupWidgetPrefab under "UI Root", 180 units above centre, on every press.
        if (heroModel.heroTag == HeroTag.Taper && heroModel.level <= 2) {
            #region POPUP
            GameObject uiRoot = GameObject.Find("UI Root");

            GameObject popupWidgetGo = NGUITools.AddChild(uiRoot, popupWidgetPrefab);
            popupWidgetGo.transform.localPosition = new Vector3(0, 180f, 0);
            popupWidgetGo.SetActive(true);
            Debug.Log("=== Show reward badge ===");
            #endregion POPUP
        }
    }

    /// <summary>
    /// Runs on each UpdateGold event and once from Init.
    /// </summary>
    void UpdateGold()
    {
        if (Main.instance.userData.gold >= LevelUpCost())
        {
            unlockButton.isEnabled = true;
            levelUpButton.isEnabled = true;
            // For a level 0 hero, LevelUpCost already equals GetCostByLevel(1), so newGo shows
            // whenever a locked hero is affordable.
            if (heroModel.level == 0 && heroModel.GetCostByLevel(1) <= Main.instance.userData.gold) {
                newGo.SetActive(true);
            }
            else {
                newGo.SetActive(false);
            }
        }
        else
        {
            unlockButton.isEnabled = false;
            levelUpButton.isEnabled = false;
            newGo.SetActive(false);
        }

        // Separately, while the player's own hero is a Taper at level 2 or below and gold reaches
        // this fixed threshold, newGo is forced on after the checks above.
        if (Main.instance.userData.gold >= 79.35f 
            && Main.instance.userData.playerHeroModel.heroTag == HeroTag.Taper
            && Main.instance.userData.playerHeroModel.level <= 2) {

                newGo.SetActive(true);
        }
    }

    /// <summary>
    /// Removes the subscription so Main's UpdateGold no longer calls into this item after it is
    /// destroyed.
    /// </summary>
    public void PrepareForDestroy()
    {
        Main.instance.UpdateGold -= UpdateGold;
    }
}
