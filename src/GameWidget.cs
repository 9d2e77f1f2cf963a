/*
 * Runs the in-battle HUD. It shows gold, wave progress, stage thumbnails, enemy HP and floating
 * damage numbers, and it spawns the treasure and gold-collector ad popups. Boss fights swap the
 * HUD between wave and boss layouts and run a Countdown coroutine in 0.1 second steps. The
 * countdown pauses while the current enemy is stunned or frozen, and it calls LeaveBoss when it
 * runs out. Sound toggles flip the flags in Main.instance.userData and mute or unmute the
 * MasterAudio FX bus and playlist to match.
 */
using UnityEngine;
using System.Collections;

public class GameWidget : MonoBehaviour
{
	public DamageText damageTextPrefab;
	public DamageText criticalTextPrefab;
	public HpBar hpBar;
	public UILabel goldLabel;
	public UILabel waveLabel;
	public GameObject LeaveBossButton;
	public GameObject FightBossButton;
	public GameObject bossTimeContainer;
	public GameObject goldCollector;
	public UILabel countDownLabel;
	public UISprite countDownSprite;
	public UIWidget stageLoader;
	public UILabel stageLabel;
	public UIToggle soundToggle;
	public UIToggle bgmToggle;

	public UISprite prevStageSprite;
	public UISprite curStageSprite;
	public UISprite nextStageSprite;

	public UILabel prevStageLabel;
	public UILabel curStageLabel;
	public UILabel nextStageLabel;

	public GameObject adControllerPrefab;
	public GameObject adContainer;
	public GameObject adControllerGoldCollectorPrefab;
	public GameObject adContainerGoldCollector;
	Coroutine countDownCoroutine;
	float countDownTime = 60;
	/// <summary>
	/// Amount stored by ShowGoldCollector and read later by CollectGold when the ad popup is built.
	/// </summary>
	double collectGold;

    public GameWidget()
	{
	}

	void Start()
	{
		Main.instance.UpdateGold += UpdateGold;
	}

	public void ShowGoldCollector(double Gold)
	{
		goldCollector.SetActive(true);
		collectGold = Gold;
	}

	/// <summary>
	/// Requires an earlier ShowGoldCollector call. Otherwise collectGold still holds its previous
	/// value or zero.
	/// </summary>
	public void CollectGold()
	{
		goldCollector.SetActive(false);
		GameObject goldCollectorAd = NGUITools.AddChild(adContainerGoldCollector, adControllerGoldCollectorPrefab);
		AdControllerGoldCollector adController = goldCollectorAd.GetComponent<AdControllerGoldCollector>();
		adController.Init(collectGold);
	}

	public void SetHp(EnemyModel enemyModel)
	{
		hpBar.SetHp(enemyModel.currentHp, enemyModel.maxHp);
	}

	public void ShowCritical(double damage)
	{
		string damageText = Main.instance.HumanReadableValueCount(damage);
		GameObject goDam = NGUITools.AddChild(gameObject, criticalTextPrefab.gameObject);
		// Critical popups appear at a fixed 0.35 units below the spawn point, and the game object
		// is destroyed after 2.4 seconds.
		goDam.transform.position = goDam.transform.position - new Vector3(0, 0.35f, 0);
		DamageText damagePopup = goDam.GetComponent<DamageText>();
		damagePopup.ShowDamage(damageText);
		Destroy(damagePopup.gameObject, 2.4f);
	}

	public void ShowDamage(double damage)
	{
		string damageText = Main.instance.HumanReadableValueCount(damage);
		GameObject goDam = NGUITools.AddChild(gameObject, damageTextPrefab.gameObject);
		// insideUnitCircle scaled by 0.03 keeps only x, so normal hits jitter sideways within
		// ±0.03 units and never vertically.
		Vector3 randomOffset = Random.insideUnitCircle * 0.03f;
		Vector3 shift = new Vector3(randomOffset.x, 0, 0);
		goDam.transform.position = goDam.transform.position - new Vector3(0, 0.35f, 0) + shift;
		DamageText damagePopup = goDam.GetComponent<DamageText>();
		damagePopup.ShowDamage(damageText);
		Destroy(damagePopup.gameObject, 2.4f);
	}

	public void UpdateGold()
	{
		goldLabel.text = Main.instance.HumanReadableValueCount(Main.instance.userData.gold);
	}

	public void UpdateWave(int currentWave, int maxWave)
	{
		waveLabel.text = currentWave.ToString("N0") + " / " + maxWave.ToString("N0");
	}

	/// <summary>
	/// Sprite names are the stage name plus a suffix (wave % 5) + 1. For example, waves 1, 2 and 5
	/// give suffixes 2, 3 and 1. The three labels come from totalBossWaveCount minus one, itself
	/// and plus one, whatever the arguments are.
	/// </summary>
	public void UpdateStageThumbnail(int stageIndex, int currentWave, int maxWave)
	{
        prevStageLabel.text = (Main.instance.totalBossWaveCount - 1).ToString("N0");
        curStageLabel.text = Main.instance.totalBossWaveCount.ToString("N0");
        nextStageLabel.text = (Main.instance.totalBossWaveCount + 1).ToString("N0");

        if(currentWave == 1)
        {
            // On the first wave of stage 0 the previous sprite is left as it was.
            if(stageIndex == 0)
            {
                curStageSprite.spriteName = Main.instance.listStageName[stageIndex] + ((currentWave % 5) + 1).ToString();
				nextStageSprite.spriteName = Main.instance.listStageName[stageIndex] + (((currentWave+1) % 5) + 1).ToString();
            }else{
                // The previous stage index wraps by listGroundMaterial.Count, so listStageName
                // must hold at least that many entries.
                int previousIndex = (stageIndex - 1) % Main.instance.listGroundMaterial.Count;
                prevStageSprite.spriteName = Main.instance.listStageName[previousIndex] + (((currentWave - 1) % 5) + 1).ToString();
                curStageSprite.spriteName = Main.instance.listStageName[stageIndex] + ((currentWave % 5) + 1).ToString();
				nextStageSprite.spriteName = Main.instance.listStageName[stageIndex] + (((currentWave + 1) % 5) + 1).ToString();
            }
        }else if(currentWave >= maxWave){
            // Overshooting waves are clamped. With maxWave 5 the suffixes are 5, 1 and 2, and the
            // next sprite uses the following stage, wrapping to index 0 after the last one.
            currentWave = maxWave;
			prevStageSprite.spriteName = Main.instance.listStageName[stageIndex] + (((currentWave - 1) % 5) + 1).ToString();
			curStageSprite.spriteName = Main.instance.listStageName[stageIndex] + ((currentWave % 5) + 1).ToString();
			int nextIndex = (stageIndex + 1) % Main.instance.listGroundMaterial.Count;
			nextStageSprite.spriteName = Main.instance.listStageName[nextIndex] + (((currentWave + 1) % 5) + 1).ToString();
        }else{
			prevStageSprite.spriteName = Main.instance.listStageName[stageIndex] + (((currentWave - 1) % 5) + 1).ToString();
			curStageSprite.spriteName = Main.instance.listStageName[stageIndex] + ((currentWave % 5) + 1).ToString();
			nextStageSprite.spriteName = Main.instance.listStageName[stageIndex] + (((currentWave + 1) % 5) + 1).ToString();
        }
    }

	public void ShowBossFight()
	{
		LeaveBossButton.gameObject.SetActive(true);
		bossTimeContainer.SetActive(true);
		countDownLabel.gameObject.SetActive(true);

		FightBossButton.gameObject.SetActive(false);
		waveLabel.transform.parent.gameObject.SetActive(false);
	}

	public void HideBossFight()
	{
		LeaveBossButton.gameObject.SetActive(false);
		bossTimeContainer.SetActive(false);
		countDownLabel.gameObject.SetActive(false);

		waveLabel.transform.parent.gameObject.SetActive(true);
	}

	/// <summary>
	/// Each call starts a new Countdown. The earlier coroutine handle is overwritten, so
	/// StopCountDownBossFightTime can only stop the latest one.
	/// </summary>
	public void CountDownBossFightTime(float countDownTime)
	{
		this.countDownTime = countDownTime;
		countDownCoroutine = StartCoroutine(Countdown());
	}

	public void StopCountDownBossFightTime()
	{
		if (countDownCoroutine != null)
		{
			StopCoroutine(countDownCoroutine);
		}
	}

	/// <summary>
	/// Extra time also lets the fill amount exceed 1, because maxTime was fixed when Countdown
	/// started.
	/// </summary>
	public void AddCountDownBossFightTime(float addTime)
	{
		countDownTime += addTime;
	}

	IEnumerator Countdown()
	{
		// The starting time is captured once as the denominator for the fill sprite.
		float maxTime = countDownTime;
		while (countDownTime > 0)
		{
			// Time only drains while an enemy exists and is neither stunned nor frozen. The loop
			// still waits 0.1 seconds each pass, so the label holds still.
			if (Main.instance.currentEnemy != null && !Main.instance.currentEnemy.isStun && !Main.instance.currentEnemy.isFreeze)
			{
				System.TimeSpan span = System.TimeSpan.FromSeconds(countDownTime);
				// Example: 14.95 seconds gives TotalSeconds 14 and Milliseconds 950, which is
				// shown as "14.9".
				string timeString = string.Format("{0:N0}.{1:N0}", (int)span.TotalSeconds, span.Milliseconds / 100);
				countDownLabel.text = timeString;
				// The whole seconds are divided by the starting time. With 30 seconds at the start
				// and 14.95 left, the fill is 14/30, about 0.47.
				countDownSprite.fillAmount = (int)span.TotalSeconds / maxTime;
				countDownTime -= 0.1f;
			}
			yield return new WaitForSeconds(0.1f);
		}
		// Reached only when the time is exhausted, so the timeout takes the same exit path as the
		// Leave button.
		LeaveBoss();
	}


	/// <summary>
	/// Hides the boss controls and shows the Fight button. The countdown is stopped before Main is
	/// told to leave, so a leave from the button cannot later trigger a second LeaveBoss from the
	/// coroutine.
	/// </summary>
	public void LeaveBoss()
	{
		LeaveBossButton.gameObject.SetActive(false);
		bossTimeContainer.SetActive(false);
		countDownLabel.gameObject.SetActive(false);

		FightBossButton.gameObject.SetActive(true);
		waveLabel.transform.parent.gameObject.SetActive(false);

		StopCountDownBossFightTime();
		Main.instance.LeaveBoss();
	}

	public void FightBoss()
	{
		Main.instance.FightBoss();
	}

	public void ShowAdController(TreasureModel treasureModel)
	{
		GameObject goAd = NGUITools.AddChild(adContainer, adControllerPrefab);
		AdController adController = goAd.GetComponent<AdController>();
		adController.Init(treasureModel);
    }

	/// <summary>
	/// Applies the saved flags at startup. A toggle is set to true only for a muted channel, so a
	/// toggle value of true means off.
	/// </summary>
	public void UpdateAllSoundSetting()
	{
		if (Main.instance.userData.isEnableSound)
		{
			MasterAudio.UnmuteBus("FX");
		}else{
			soundToggle.value = true;
			MasterAudio.MuteBus("FX");
		}
		if (Main.instance.userData.isEnableBGM)
		{
			MasterAudio.UnmutePlaylist();
		}else{
			bgmToggle.value = true;
			MasterAudio.MutePlaylist();
		}
	}
    
    /// <summary>
    /// Flips the saved flag first, then mutes or unmutes the FX bus to match the new value.
    /// </summary>
    public void SettingSound(){
		Main.instance.userData.isEnableSound = !Main.instance.userData.isEnableSound;
        if (Main.instance.userData.isEnableSound)
        {
			MasterAudio.UnmuteBus("FX"); 
        }else{
			MasterAudio.MuteBus("FX");
        }
    }

	public void SettingBGM() {
		Main.instance.userData.isEnableBGM = !Main.instance.userData.isEnableBGM;
		if (Main.instance.userData.isEnableBGM)
		{
            MasterAudio.UnmutePlaylist();
		}
		else
		{
			MasterAudio.MutePlaylist();
		}
	}
}
