/*
 * One skill upgrade row tied to a hero. It shows the sprite, the level, the description formatted
 * with the current value, the next level's cost and the value gain. Init subscribes UpdateGold to
 * Main.instance.UpdateGold, and PrepareForDestroy removes it. LevelUp raises the level, recomputes
 * the stored value, charges gold, notifies Main and sends "CheckForUnlockSkill" to the main
 * GameObject.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class SkillItem : MonoBehaviour
{
    public UISprite skillSprite;
    public UILabel nameLabel;
    public UILabel levelLabel;
    public UILabel detailLabel;
    public UILabel costLabel;
    public UILabel unlockCostLabel;
    public UILabel valUpLabel;

    public UIButton unlockButton;
    public UIButton levelUpButton;

    public GameObject newGo;

    GameObject mainGameObject;

    public SkillModel skillModel;
    HeroModel heroModel;

    public void Init(SkillModel skillModel, HeroModel heroModel, GameObject mainGameObject)
    {
        Main.instance.UpdateGold += UpdateGold;

        this.mainGameObject = mainGameObject;
        this.skillModel = skillModel;
        this.heroModel = heroModel;

        SetupSkillImage();

        UpdateItem();
        UpdateGold();
    }

    public void SetupSkillImage()
    {
        if (skillSprite.atlas.GetSprite(skillModel.scriptName) != null)
        {
            skillSprite.spriteName = skillModel.scriptName;
        }
    }

    public void UpdateItem()
    {
        // An unlocked skill swaps the unlock button for level-up; a level 0 skill keeps the
        // prefab's buttons.
        if (skillModel.level > 0)
        {
            unlockButton.gameObject.SetActive(false);
            levelUpButton.gameObject.SetActive(true);
        }

        nameLabel.text = skillModel.name;
        levelLabel.text = skillModel.level.ToString("N0");
        // skillModel.detail is a format string whose {0} receives the formatted current value.
        detailLabel.text = String.Format(skillModel.detail, Main.instance.HumanReadableValueCount(skillModel.value));
        costLabel.text = Main.instance.HumanReadableValueCount(LevelUpCost());
        unlockCostLabel.text = Main.instance.HumanReadableValueCount(LevelUpCost());
        // The gain is the next level's value minus the stored value, so 40 rising to 55 shows
        // "+15".
        valUpLabel.text = "+" + Main.instance.HumanReadableValueCount(LevelUpVal() - skillModel.value);
    }

    public double CurrentLevelCost()
    {
        return Cost(skillModel.level);
    }

    public double CurrentLevelVal()
    {
        return Val(skillModel.level);
    }

    public double LevelUpCost()
    {
        return Cost(skillModel.level + 1);
    }

    public double LevelUpVal()
    {
        return Val(skillModel.level + 1);
    }

    double Cost(int level)
    {
        return skillModel.GetCostByLevel(level);
    }

    double Val(int level)
    {
        return skillModel.GetValueByLevel(level);
    }

    public void LevelUp()
    {
        if (Main.instance.userData.gold >= LevelUpCost())
        {
            MasterAudio.PlaySound("sfx_upgrade_new");
            Main.instance.CompleteQuest("DailyTraining", 1);

            // Incrementing first makes CurrentLevelVal and CurrentLevelCost refer to the level
            // just bought, and the new value is in the model before Main.LevelUpSkill receives it.
            skillModel.level++;

            skillModel.value = CurrentLevelVal();

            Main.instance.UseGold(CurrentLevelCost());

            Main.instance.LevelUpSkill(skillModel, heroModel);

            UpdateItem();
            mainGameObject.SendMessage("CheckForUnlockSkill");
        }
    }

    void UpdateGold()
    {
        if (Main.instance.userData.gold >= LevelUpCost()) {

            // Enough gold is not sufficient: both buttons stay disabled while the owning hero is
            // still locked at level 0.
            if (heroModel.level > 0) {
                unlockButton.isEnabled = true;
                levelUpButton.isEnabled = true;
            }
            else {
                unlockButton.isEnabled = false;
                levelUpButton.isEnabled = false;
            }
        }
        else
        {
            unlockButton.isEnabled = false;
            levelUpButton.isEnabled = false;
        }
    }

    /// <summary>
    /// Removes the subscription so Main's UpdateGold stops calling into this item once it is
    /// destroyed.
    /// </summary>
    public void PrepareForDestroy()
    {
        Main.instance.UpdateGold -= UpdateGold;
    }
}
