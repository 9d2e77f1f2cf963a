/*
 * Main play-screen widget. It builds an ActiveSkillButton for each active skill in
 * Main.instance.listSkill and shows the summed DPS of unlocked heroes and the player hero's DPT.
 * Once a second it also shows an overall figure: hero DPS plus the damage from taps in that
 * second. OnInitProcess subscribes DoTap to Main's tap event; OnExitComplete removes it and calls
 * PrepareForDestroy on every button it created.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class MainWidget : AbstractWidget {
    public UIGrid grid;

    public GameObject activeSkillButtonPrefab;

    public UILabel dpsValLabel;
    public UILabel dptValLabel;
    public UILabel overallDpsLabel;

    /// <summary>
    /// Keeps the created buttons so their skill subscriptions can be released on exit.
    /// </summary>
    List<ActiveSkillButton> listActiveSkillButton = new List<ActiveSkillButton>();

    /// <summary>
    /// Player DPT summed over each tap since the last overall refresh.
    /// </summary>
    double tapVal;

    public override void OnInitProcess() {
		foreach(Skill skill in Main.instance.listSkill) {
			if (skill.skillModel.type == SkillType.ACTIVE) {
				CreateActiveSkillButton(skill);
			}
		}
		// The grid is laid out once after all buttons are added.
		grid.repositionNow = true;

        UpdateDPS();
        UpdateDPT();

        Main.instance.DoTap += DoTap;

        StartCoroutine(StartUpdateOverallDPS());
    }

	public void CreateActiveSkillButton(Skill skill) {
        GameObject activeSkillButtonGo = NGUITools.AddChild(grid.gameObject, activeSkillButtonPrefab);

		ActiveSkillButton activeSkillButton = activeSkillButtonGo.GetComponent<ActiveSkillButton>();
        activeSkillButton.Init(skill);
        listActiveSkillButton.Add(activeSkillButton);
	}

    void DoTap()
    {
        tapVal += Main.instance.playerHeroEntry.heroModel.dpt;
    }

    IEnumerator StartUpdateOverallDPS()
    {
        // Example: unlocked heroes at 50 and 30 DPS plus 4 taps at 10 DPT show 120 for that
        // second.
        while (enabled)
        {
            double overallDps = 0;
            foreach (HeroEntry heroEntry in Main.instance.listHeroEntry)
            {
                if (heroEntry.heroModel.level > 0)
                {
                    overallDps += heroEntry.heroModel.dps;
                }
            }

            overallDps += tapVal;

            overallDpsLabel.text = Main.instance.HumanReadableValueCount(overallDps);

            // Resetting after display makes each figure cover a single one-second interval.
            tapVal = 0;
            yield return new WaitForSeconds(1f);
        }
    }

    public void UpdateDPT() {
        double dpt = Main.instance.playerHeroEntry.heroModel.dpt;
        dptValLabel.text = Main.instance.HumanReadableValueCount(dpt);
    }

    public void UpdateDPS() {
        double dps = 0;
        foreach (HeroEntry heroEntry in Main.instance.listHeroEntry)
        {
            // Level 0 heroes are locked and add nothing.
            if (heroEntry.heroModel.level > 0)
            {
                dps += heroEntry.heroModel.dps;
            }
        }
        dpsValLabel.text = Main.instance.HumanReadableValueCount(dps);
    }
    public override void OnExitComplete() {
        Main.instance.DoTap -= DoTap;

        foreach(ActiveSkillButton activeSkillButton in listActiveSkillButton){
            activeSkillButton.PrepareForDestroy();
        }
    }
}
