/*
 * Drives one active-skill button: it shows the skill's name and detail, lets the player trigger
 * the skill, then runs an active-time countdown followed by a cooldown countdown. Init rebuilds
 * the button's state from the Skill using wall-clock time. The skill may be waiting to fire, still
 * inside its active window since lastTimeDoActive, or cooling down since
 * skillModel.lastActiveTime. Select and the waiting state subscribe DoActive to the skill's
 * DoActive event, and that event starts the active countdown. The flags isActive and isCoolDown
 * gate Select and the not-ready marker in Update. MainWidget calls PrepareForDestroy on exit to
 * drop a still-live subscription.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class ActiveSkillButton : MonoBehaviour {
    public UISprite skillSprite;
    public UILabel nameLabel;
    public UILabel detailLabel;
    public UILabel coolDownTimerLabel;
    public GameObject coolDownGo;
    public GameObject notReadyGo;
    public GameObject activeTimeGo;
    public UILabel activeTimeLabel;

    /// <summary>
    /// True from the moment the skill is triggered or found waiting until its active countdown
    /// ends.
    /// </summary>
    bool isActive;

    Skill skill;
    /// <summary>
    /// isCoolDown is true while Countdown runs, coolDownTime is the seconds still left in it, and
    /// realCoolDownTime is the base cooldown scaled by the hero's reduction.
    /// </summary>
    bool isCoolDown;
    float coolDownTime;
    float realCoolDownTime;

	public void Init(Skill skill) {
		this.skill = skill;
        
        SetupSkillImage();

        nameLabel.text = skill.skillModel.name;
        detailLabel.text = skill.skillModel.detail + " " + skill.skillModel.value.ToString("N0");

        // The skill was triggered but has not fired yet, so show the waiting state and subscribe
        // so the countdown starts when DoActive is raised.
        if (skill.isWaitToActive) {
            PrepareForDoActive();
            skill.DoActive += DoActive;
        }
        else if (skill.lastTimeDoActive != -1) {
            DateTime then = DateTime.FromBinary(skill.lastTimeDoActive);
            TimeSpan diff = DateTime.Now.Subtract(then);

            // Still inside the active window: with an active time of 30s and 12s elapsed, an 18s
            // countdown resumes.
            if (diff.TotalSeconds < skill.GetActiveTime()) {
                PrepareForDoActive();
                StartCoroutine(StartLateActiveCountdown((float) (skill.GetActiveTime() - diff.TotalSeconds)));
            }
            else {
                StartLateCoolDown();
            }
        }
        else {
            StartLateCoolDown();
        }
	}

    private void StartLateCoolDown() {
        // Cooldown is measured from skillModel.lastActiveTime, stored as a DateTime.ToBinary
        // value.
        DateTime then = DateTime.FromBinary(skill.skillModel.lastActiveTime);
        TimeSpan diff = DateTime.Now.Subtract(then);

        // Example: coolDownTime 600 with xReduceCoolDown 25 gives 600 * 0.75 = 450 seconds; a
        // reduction of 100 or more yields zero or less.
        realCoolDownTime = (float) (skill.skillModel.coolDownTime * ((100d - skill.heroModel.xReduceCoolDown) / 100d));

        // If the cooldown has already passed, nothing starts and the button is ready.
        if (diff.TotalSeconds < realCoolDownTime) {
            float leftTime = (float) (realCoolDownTime - diff.TotalSeconds);
            StartCoolDown(leftTime);
        }
    }

    public void SetupSkillImage() {
        // Keep the prefab's sprite when the atlas has none named after scriptName.
        if (skillSprite.atlas.GetSprite(skill.skillModel.scriptName) != null) {
            skillSprite.spriteName = skill.skillModel.scriptName;
        }
    }

    public void Select() {
        // Taps are ignored while cooling down, while the hero is already using a skill, or while
        // this skill is active or waiting.
        if (!isCoolDown && !skill.heroController.isUseSkill && !isActive) {
            GoogleAnalytics.Client.SendEventHit ("Power-ups", "Active Skill : " + skill.name, "Active Skill : " + skill.name, 1);
            MasterAudio.PlaySound("active_skill");
            Main.instance.CompleteQuest("UltraPower", 1);

            PrepareForDoActive();

            // Subscribing before SendMessage, which runs synchronously, means a DoActive raised
            // from inside OnActive still reaches this button.
            skill.DoActive += DoActive;
            skill.gameObject.SendMessage("OnActive");
        }
    }

    private void PrepareForDoActive() {
        isActive = true;

        activeTimeGo.SetActive(true);
        activeTimeLabel.text = "WAIT TO ACTIVE";
    }

    void DoActive() {
        StartCoroutine(StartActiveCountdown());
    }

    IEnumerator StartActiveCountdown() 
    {
        // The countdown ticks every 0.2s and shows mm:ss from TimeSpan.Minutes and Seconds; for
        // example, 75.0 shows "01:15".
        float activeTime = skill.GetActiveTime();

        while (activeTime > 0) 
        {
            var timeSpan = TimeSpan.FromSeconds(activeTime);
            var timeString = String.Format("{0:00}:{1:00}", timeSpan.Minutes, timeSpan.Seconds);
            activeTimeLabel.text = timeString;

            activeTime -= 0.2f;
            yield return new WaitForSeconds(0.2f);
        }

        activeTimeGo.SetActive(false);
        isActive = false;
        // Unsubscribe so a later DoActive from the skill does not start a second countdown here.
        skill.DoActive -= DoActive;

        // The cooldown is recomputed here so the hero's current xReduceCoolDown applies.
        realCoolDownTime = (float) (skill.skillModel.coolDownTime * ((100d - skill.heroModel.xReduceCoolDown) / 100d));
        StartCoolDown(realCoolDownTime);
    }

    /// <summary>
    /// Works like StartActiveCountdown but starts from the remaining seconds restored in Init, and
    /// has no unsubscribe because that path never subscribed.
    /// </summary>
    IEnumerator StartLateActiveCountdown(float activeTime) 
    {
        while (activeTime > 0) 
        {
            TimeSpan timeSpan = TimeSpan.FromSeconds(activeTime);
            string timeString = String.Format("{0:00}:{1:00}", timeSpan.Minutes, timeSpan.Seconds);
            activeTimeLabel.text = timeString;

            activeTime -= 0.2f;
            yield return new WaitForSeconds(0.2f);
        }

        activeTimeGo.SetActive(false);
        isActive = false;

        realCoolDownTime = (float) (skill.skillModel.coolDownTime * ((100d - skill.heroModel.xReduceCoolDown) / 100d));
        StartCoolDown(realCoolDownTime);
    }

    /// <summary>
    /// The not-ready marker shows only when this button is otherwise free but the hero is busy with
    /// a skill.
    /// </summary>
    void Update() {
        if (isCoolDown || isActive) {
            notReadyGo.SetActive(false);
            return;
        }

        if (skill.heroController.isUseSkill) {
            notReadyGo.SetActive(true);
        }
        else {
            notReadyGo.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the cooldown overlay and hands the remaining seconds to Countdown through the
    /// coolDownTime field.
    /// </summary>
    void StartCoolDown(float time) {
        isCoolDown = true;

        coolDownGo.SetActive(true);

        coolDownTime = time;
        StartCoroutine(Countdown());
    }

    /// <summary>
    /// Steps whole seconds and prints hours from TotalHours, so 3725s shows "01:02:05"; a
    /// fractional start like 450.4 runs 451 ticks before reaching -0.6.
    /// </summary>
    IEnumerator Countdown() {
        while (coolDownTime > 0) {
            TimeSpan timeSpan = TimeSpan.FromSeconds(coolDownTime);
            string timeString = String.Format("{0:00}:{1:00}:{2:00}", (int)timeSpan.TotalHours, timeSpan.Minutes, timeSpan.Seconds);
            coolDownTimerLabel.text = timeString;

            coolDownTime--;
            yield return new WaitForSeconds(1);
        }

        isCoolDown = false;
        coolDownGo.SetActive(false);
    }

    /// <summary>
    /// Only an active button still holds the subscription, since the active countdown removes it
    /// when it ends.
    /// </summary>
    public void PrepareForDestroy() {
        if (isActive) {
            skill.DoActive -= DoActive;
        }
    }
}
