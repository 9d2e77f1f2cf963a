/*
 * Runs a tap-to-attack game loop as a singleton MonoBehaviour. Update drives a state machine: INIT
 * loads saved data, STANDBY spawns the next enemy, and BATTLE waits while taps, skills and damage
 * over time call DoDamage; CHANGE_STAGE swaps the scenery. DoDamage lowers the current enemy's hp
 * and calls CheckEnemyIsDead, which spawns gold coins, advances the wave and boss counters and
 * picks the next state. The counters feed the exponential hp and gold formulas shared by enemies,
 * treasures and offline earnings. Gold, diamonds and quest progress live in userData, which is
 * saved as JSON every 30 seconds, on pause and on quit, and iOS and Android store purchases end in
 * AddDiamond.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using DG.Tweening;
using UnionAssets.FLE;

public class Main : MonoSingleton<Main>
{

    /// <summary>
    /// One parameterless signature for all six events; subscribers read the new values from Main or
    /// userData themselves.
    /// </summary>
    public delegate void MainEvent();
    /// <summary>
    /// AddGold, UseGold, ObTestAddGold and INIT invoke UpdateGold directly, and UseDiamond invokes
    /// UpdateDiamond directly, so each needs a subscriber before those run; the other raises check
    /// for null first.
    /// </summary>
    public event MainEvent UpdateGold;
    public event MainEvent UpdateDiamond;
    public event MainEvent DoTap;
    public event MainEvent BossDefeat;
    public event MainEvent UpdateQuest;
    public event MainEvent UpdateWave;
    /// <summary>
    /// Update compares state with lastState each frame; a mismatch resets stateTime and flags the
    /// frame as a state change, which is how INIT and CHANGE_STAGE do their work only once.
    /// ChangState just writes this field, so the new state's work starts on the next Update.
    /// </summary>
    public GameplayState state = GameplayState.INIT;
    public GameplayState lastState;
    /// <summary>
    /// Seconds since the last state change; STANDBY waits until this reaches 0.3.
    /// </summary>
    private float stateTime;
    public UnityEngine.Renderer groundRenderer;
    public UnityEngine.Renderer bgRenderer;
    public List<UnityEngine.Material> listGroundMaterial;
    public List<UnityEngine.Material> listBgMaterial;
    public List<string> listStagePrefabName;
    public List<string> listStageName;
    public GameObject stageGo;
    public GameObject goldCoinPrefab;
    /// <summary>
    /// Wait handed to each Coin spawned for enemy and treasure drops; offline-gold coins pass a
    /// fixed 2 instead.
    /// </summary>
    public float waitToCollectTime;
    public GameObject goldSpriteGo;
    /// <summary>
    /// Target the coins are sent to; INIT moves it to the world point behind the gold sprite.
    /// </summary>
    public GameObject collectGo;
    public GameObject goldCollectorGo;
    /// <summary>
    /// Seconds between treasure spawns in the WaitToSpawnTreasure loop.
    /// </summary>
    public float treasureTime;
    public GameObject treasurePrefab;
    public Transform treasurePos;
    public GameObject bossShowPrefab;

    /// <summary>
    /// Next index into listEnemyPrefab; SpawnEnemy advances it and wraps it around.
    /// </summary>
    private int enemyIndex;
    public GameObject enemySpawnPoint;
    public TapEnemyController currentEnemy;

    public List<TapEnemyController> listEnemyPrefab = new List<TapEnemyController>();

    /// <summary>
    /// Time.time of the last damage-over-time tick; starting at -1 lets the first tick fire as soon
    /// as Time.time reaches 0.
    /// </summary>
    private float lastTimeActiveSkill = -1;
    public List<Skill> listSkill = new List<Skill>();
    
    public List<SpecialSkill> listSpecialSkill = new List<SpecialSkill>();

    /// <summary>
    /// Index into the stage lists; StartChangeStage wraps it by listGroundMaterial.Count, so
    /// listStageName, listStagePrefabName and listBgMaterial need at least that many entries.
    /// </summary>
    public int stageIndex;

    /// <summary>
    /// waveCount counts normal waves within the current boss step, and the boss appears once it
    /// reaches maxWaveCount. bossWaveCount counts boss steps within a stage, the last one being the
    /// big boss. totalBossWaveCount is never reset to a lower value and is the exponent in every hp
    /// and gold formula. totalWaveCount only grows and is not read here.
    /// </summary>
    public int waveCount = 1;
    public int totalWaveCount = 1;
    public int maxWaveCount = 5;
    public int bossWaveCount = 1;
    public int totalBossWaveCount = 1;
    public int maxBossWaveCount = 5;
    /// <summary>
    /// Seconds handed to the widget's boss countdown each time a boss spawns.
    /// </summary>
    public float countDownTime = 60;

    /// <summary>
    /// isBossFight is true while a boss is the current enemy. isLeaveBoss is set by LeaveBoss and
    /// keeps STANDBY spawning normal enemies even when waveCount has reached maxWaveCount, until
    /// FightBoss clears it.
    /// </summary>
    public bool isBossFight = false;
    public bool isLeaveBoss = false;

    /// <summary>
    /// Global multipliers used in DoDamage: teamDamage scales every hit, teamCriDamage only
    /// critical hits.
    /// </summary>
    public double teamDamage = 1;
    public double teamCriDamage = 1;

    public List<VideoAdsSpecialSkill> listVideoAdsSpecialSkill = new List<VideoAdsSpecialSkill>();
    public List<VideoAdsShopSkill> listVideoAdsShopSkill = new List<VideoAdsShopSkill>();

    public GameWidget gameWidget;

    /// <summary>
    /// Persistent player state; LoadGame replaces the whole object with the parsed save.
    /// </summary>
    public UserData userData;
    public HeroEntry playerHeroEntry;
    public List<HeroEntry> listHeroEntry;
    public List<SpecialSkillModel> listSpecialSkillModel;
    public List<QuestModel> listDailyQuest;
    public List<DiamondModel> listDiamondModel;
    public List<TreasureModel> listTreasureModel;
    /// <summary>
    /// Entry i is the suffix for 1000^(i+1) in the number-formatting helpers.
    /// </summary>
    public List<string> listCurrencyPrefix;

    public List<VideoAdsShopModel> listVideoAdsShopModel;
    public List<VideoAdsSpecialModel> listVideoAdsSpecialModel;

    private DateTime lastTimeShowGoogleAd = DateTime.Now;

    /// <summary>
    /// Enemy stats follow base * increasement^totalBossWaveCount, then the boss or big-boss
    /// multiplier. enemyHpMultiplier applies to the hp of every enemy and to offline earnings. E.g.
    /// hp base 10, increasement 1.5, totalBossWaveCount 2 and enemyHpMultiplier 1 give 22.5 hp for
    /// a normal enemy, or 225 for a boss with multiplier 10.
    /// </summary>
    public double enemyHpMultiplier;
    
    public double enemyGoldBase;
    public double enemyGoldIncreasement;
    public double enemyHpBase;
    public double enemyHpIncreasement;
    public double enemyBossHpMultiplier;
    public double enemyBossGoldMultiplier;
    public double enemyBigBossHpMultiplier;
    public double enemyBigBossGoldMultiplier;
    
    
    public GameObject fxBossDead;
    
    /// <summary>
    /// Instantiates the prefabs in round-robin order, so with three prefabs successive calls use
    /// indices 0, 1, 2, 0. listEnemyPrefab must not be empty. The returned controller has no stats
    /// until Init is called with an EnemyModel.
    /// </summary>
    private TapEnemyController SpawnEnemy()
    {
        GameObject go = (GameObject)Instantiate(listEnemyPrefab[enemyIndex].gameObject, enemySpawnPoint.transform.position, enemySpawnPoint.transform.rotation);
        TapEnemyController tec = go.GetComponent<TapEnemyController>();
        enemyIndex++;
        enemyIndex %= listEnemyPrefab.Count;

        return tec;
    }

    void ChangState(GameplayState nextState)
    {
        state = nextState;
    }

    /// <summary>
    /// Sets up the Facebook SDK at startup; INIT later activates the app directly or from its own
    /// FB.Init callback.
    /// </summary>
    void Start() {

        InitializeFB();

    }
    /// <summary>
    /// Each frame, advances stateTime, detects a state change and runs the current state's work.
    /// Independently of state, it applies the enemy's damage over time once per second.
    /// </summary>
    void Update()
    {
        bool stateChange = false;

        // Added before the change check, so stateTime is back to 0 on the frame a new state
        // begins.
        stateTime += Time.deltaTime;

        if (lastState != state)
        {
            stateTime = 0;
            lastState = state;
            stateChange = true;
        }
        switch (state)
        {
            case GameplayState.INIT:
                if (stateChange)
                {
                    // Load the game.
                    if (!LoadGame())
                    {
                        // With no save, only the player's hero is started from inspector data; the
                        // boss resume, day tracking, quest reset and offline gold below are
                        // skipped.
                        CreateMainHero();
                    }
                    else
                    {
                        if (isBossFight || isLeaveBoss)
                        {
                            gameWidget.LeaveBoss();
                        }
                        
                        // -1 marks that no first-play time was recorded; times are stored as
                        // DateTime.ToBinary longs.
                        if (userData.firstPlayTime == -1)
                        {
                            userData.firstPlayTime = DateTime.Now.ToBinary();
                            userData.dayOfPlaying = 0;
                        }
                        else
                        { 
                            DateTime firstPlayTime = DateTime.FromBinary(userData.firstPlayTime);
                            TimeSpan daysPlaying = DateTime.Now - firstPlayTime;
                            // dayOfPlaying keeps the fractional day count, so these events fire
                            // whenever the total has grown since the last stored value; e.g. 3.6
                            // days is sent as "4" by N0 formatting.
                            if (daysPlaying.TotalDays > userData.dayOfPlaying)
                            {
                                userData.dayOfPlaying = daysPlaying.TotalDays;
                                GoogleAnalytics.Client.SendEventHit("Day(s) of Playing", userData.dayOfPlaying.ToString("N0"), userData.dayOfPlaying.ToString("N0"), 1);
                                GoogleAnalytics.Client.SendEventHit("Player Money", GetCurrencyPrefix(userData.gold), GetCurrencyPrefix(userData.gold), 1);

                            }
                        }

                        // Daily quests reset once at least 24 hours have passed since the last
                        // reset, measured from that moment rather than by calendar day: a reset at
                        // 20:00 followed by a load 23 hours later leaves the quests unchanged.
                        if (userData.lastQuestTime == -1)
                        {
                            userData.lastQuestTime = DateTime.Now.ToBinary();
                        }
                        else
                        {
                            DateTime lastQuestTime = DateTime.FromBinary(userData.lastQuestTime);
                            TimeSpan daysFromLastQuest = DateTime.Now - lastQuestTime;
                            if (daysFromLastQuest.TotalDays >= 1)
                            { 
                                userData.lastQuestTime = DateTime.Now.ToBinary();
                                foreach (QuestModel questModel in listDailyQuest)
                                {
                                    questModel.Reset();
                                }
                            }
                        }
                        
                        // Calculate gold when have from last time play.
                        CalculateGoldWhenNotPlaying();
                    }

                    // Store and Facebook setup run whether or not a save was found.
                    InitAndroidStore();

                    if (FB.IsInitialized)
                    {
                        FB.ActivateApp();
                    }
                    else
                    {
                        FB.Init(delegate()
                        {
                            FB.ActivateApp();
                        }, null);
                    }

                    // Wait to save the game...
                    StartCoroutine(WaitToSave());
                    // Both coroutines loop while this component stays enabled; one saves every 30
                    // seconds, the other places a treasure every treasureTime seconds.
                    StartCoroutine(WaitToSpawnTreasure());
                    // Instantiates one object per model entry; the Get lookups further down find
                    // them by scriptName or adsName.
                    CreateAllSpecialSkill();
                    CreateAllVideoAdsSpecialSkill();
                    CreateAllVideoAdsShopSkill();

                    // Projects the gold sprite from the UI camera to screen space, then back into
                    // the main camera's world at depth 71, so coins head for the spot where the
                    // gold icon is drawn.
                    Vector3 goldSpriteGoScreenPos = UICamera.mainCamera.WorldToScreenPoint(goldSpriteGo.transform.position);
                    Vector3 worldPoint = UnityEngine.Camera.main.ScreenToWorldPoint(new Vector3(goldSpriteGoScreenPos.x, goldSpriteGoScreenPos.y, 71));
                    collectGo.transform.position = worldPoint;

                    UpdateGold();

                    gameWidget.UpdateWave(waveCount, maxWaveCount);
                    gameWidget.UpdateStageThumbnail(stageIndex, bossWaveCount, maxBossWaveCount);

                    MasterAudio.StartPlaylist("BGM");

                    gameWidget.UpdateAllSoundSetting();

                    // Builds the scenery for the loaded stageIndex before any enemy is spawned.
                    SetupStage();

                    ChangState(GameplayState.STANDBY);

                }
                break;
            // Spawns the next enemy 0.3 seconds after entering STANDBY, then moves to BATTLE so
            // that taps count.
            case GameplayState.STANDBY:
                if (stateTime >= 0.3f)
                {
                    // The boss appears once waveCount reaches maxWaveCount, unless the player has
                    // left the boss; in that case normal enemies keep spawning at the same tier.
                    if (waveCount >= maxWaveCount && !isLeaveBoss)
                    {
                        GameObject go = Instantiate(bossShowPrefab) as GameObject;
                        Destroy(go, 3);
                        isBossFight = true;
                        gameWidget.ShowBossFight();
                        gameWidget.CountDownBossFightTime(countDownTime);
                        currentEnemy = SpawnEnemy();
                        EnemyModel enemyModel = null;
                        // The last boss step of a stage is the big boss: with maxBossWaveCount 5,
                        // steps 1 to 4 are scaled 6, while step 5 is scaled 7 and uses the
                        // big-boss multipliers.
                        if (bossWaveCount >= maxBossWaveCount)
                        {
                            currentEnemy.transform.localScale = new Vector3(7, 7, 7);
                            Debug.LogError("BIG BOSS IS APPEAR!");
                            enemyModel = new EnemyModel(totalBossWaveCount, enemyHpBase * Math.Pow(enemyHpIncreasement, totalBossWaveCount) * enemyBigBossHpMultiplier * enemyHpMultiplier, enemyGoldBase * Math.Pow(enemyGoldIncreasement, totalBossWaveCount) * enemyBigBossGoldMultiplier);
                        }
                        else
                        {
                            currentEnemy.transform.localScale = new Vector3(6, 6, 6);
                            enemyModel = new EnemyModel(totalBossWaveCount, enemyHpBase * Math.Pow(enemyHpIncreasement, totalBossWaveCount) * enemyBossHpMultiplier * enemyHpMultiplier, enemyGoldBase * Math.Pow(enemyGoldIncreasement, totalBossWaveCount) * enemyBossGoldMultiplier);
                        }
                        currentEnemy.Init(enemyModel);
                        gameWidget.SetHp(currentEnemy.enemyModel);

                    }
                    else
                    {
                        currentEnemy = SpawnEnemy();
                        // Normal enemies share the boss's totalBossWaveCount tier, so their hp and
                        // gold only grow after a boss dies.
                        EnemyModel enemyModel = new EnemyModel(totalBossWaveCount, enemyHpBase * Math.Pow(enemyHpIncreasement, totalBossWaveCount) * enemyHpMultiplier, enemyGoldBase * Math.Pow(enemyGoldIncreasement, totalBossWaveCount));
                        currentEnemy.Init(enemyModel);
                        gameWidget.SetHp(currentEnemy.enemyModel);
                    }
                    // Skills get OnEnemyAppear only after the new enemy has its stats, so they can
                    // read currentEnemy.
                    SendMessageOnEnemyAppearToSkillList();
                    ChangState(GameplayState.BATTLE);
                }
                break;
            case GameplayState.BATTLE:
                break;
            case GameplayState.CHANGE_STAGE:
                if (stateChange)
                {
                    StartChangeStage();
                }
                break;
        }

        // Damage over time ticks once per second of Time.time in every state while an enemy is
        // present. It passes no hero, so it never crits and skips the boss multiplier.
        if (Time.time >= lastTimeActiveSkill + 1)
        {
            lastTimeActiveSkill = Time.time;
            if (currentEnemy != null && currentEnemy.enemyModel.dot > 0)
            {
                DoDamage(currentEnemy.enemyModel.dot, null);
            }
        }
    }

    /// <summary>
    /// Offline earnings from the last CalculateGoldWhenNotPlaying; CollectGold splits this amount
    /// into coins.
    /// </summary>
    private double collectGold = 0;
    /// <summary>
    /// Estimates the gold earned while away. The combined dps of unlocked heroes over the offline
    /// seconds is turned into kills of normal enemies at the current tier, and 20% of their gold is
    /// offered through the gold collector. E.g. 600 seconds at dps 50 deal 30000 damage; with enemy
    /// hp 1000 and gold 20 that is 30 kills, 600 gold and 120 offered. Runs at load and on every
    /// resume.
    /// </summary>
    private void CalculateGoldWhenNotPlaying()
    {
        // Adds one Patrol quest point on each call, including each resume from pause.
        CompleteQuest("Patrol", 1);
        // Without a saved time, now is used, so the offline span is near zero and nothing is
        // offered.
        if (userData.lastSaveTime == -1)
        {
            userData.lastSaveTime = DateTime.Now.ToBinary();
        }
        DateTime lastTime = DateTime.FromBinary(userData.lastSaveTime);
        TimeSpan offlineTime =  DateTime.Now - lastTime;

        // Absences of one minute or less earn nothing.
        if (offlineTime.TotalMinutes > 1)
        {
            double dps = 0;
            foreach (HeroEntry heroEntry in Main.instance.listHeroEntry)
            {
                // Heroes at level 0 are still locked and add no dps.
                if (heroEntry.heroModel.level > 0)
                {
                    dps += heroEntry.heroModel.dps;
                }
            }

            double totalDamage = offlineTime.TotalSeconds * dps;
            double enemyHp = enemyHpBase * Math.Pow(enemyHpIncreasement, totalBossWaveCount) * enemyHpMultiplier;
            double enemyGold = enemyGoldBase * Math.Pow(enemyGoldIncreasement, totalBossWaveCount);
            collectGold = totalDamage / enemyHp * enemyGold;

            collectGold *= 0.2f; //20% for collect gold only
            // If no hero has dps, collectGold is 0 and the collector is not shown.
            if (collectGold > 0)
            {
                gameWidget.ShowGoldCollector(collectGold);
            }
        }
    }

    /// <summary>
    /// Moves to the next stage in a loop and hides the swap behind a loader fade. Alpha rises to 1
    /// over one second, SetupStage replaces the scenery and a one-second pause follows.
    /// CompleteChangeStage then returns to STANDBY while alpha falls back to 0 over one second, so
    /// the next enemy can spawn during the fade-out.
    /// </summary>
    private void StartChangeStage()
    {
        stageIndex++;
        // With four ground materials, stage index 3 wraps to 0.
        stageIndex %= listGroundMaterial.Count;
        gameWidget.stageLabel.text = listStageName[stageIndex];

        Sequence mySequence = DOTween.Sequence();
        mySequence.Append(
            DOTween.To(
                ()=>{
                    return gameWidget.stageLoader.alpha;
                },
                (float x)=>{
                    gameWidget.stageLoader.alpha = x;
                },
                1
                , 1
            )
        );
        mySequence.AppendCallback(SetupStage);
        mySequence.AppendInterval(1);
        mySequence.AppendCallback(CompleteChangeStage);
        mySequence.Append(
            DOTween.To(
                ()=>{
                    return gameWidget.stageLoader.alpha;
                },
                (float x)=>{
                    gameWidget.stageLoader.alpha = x;
                },
                0
                , 1
            )
        );
    }

    /// <summary>
    /// Matches the scenery to stageIndex. The previous stage object is destroyed and a new one is
    /// loaded from Resources under StagePrefabs/ plus the prefab name, then the ground and
    /// background materials and the wave and stage widgets are refreshed.
    /// </summary>
    private void SetupStage()
    {
        Destroy(stageGo);
        stageGo = (GameObject)Instantiate(Resources.Load<GameObject>("StagePrefabs/" + listStagePrefabName[stageIndex]));
        groundRenderer.material = listGroundMaterial[stageIndex];
        bgRenderer.material = listBgMaterial[stageIndex];
        gameWidget.UpdateWave(waveCount, maxWaveCount);
        gameWidget.UpdateStageThumbnail(stageIndex, bossWaveCount, maxBossWaveCount);
        gameWidget.stageLabel.text = listStageName[stageIndex];
    }

    private void CompleteChangeStage()
    {
        ChangState(GameplayState.STANDBY);
    }

    /// <summary>
    /// Only a press-down counts as a tap; the release is ignored.
    /// </summary>
    void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            Tap();
        }
    }

    /// <summary>
    /// Taps count only in BATTLE and not while the player hero is running a skill.
    /// </summary>
    public void Tap()
    {
        if (state == GameplayState.BATTLE)
        {
            if (currentEnemy != null && !playerHeroEntry.heroController.isUseSkill)
            {
                // The quest point and attack come before the damage, so ChainCombo is counted even
                // when the tap kills the enemy.
                CompleteQuest("ChainCombo", 1);
                playerHeroEntry.heroController.Attack();
                // With exCriChance 0, tap crits rely on the hero's and the enemy's chances alone.
                DoDamage(playerHeroEntry.heroModel.dpt, playerHeroEntry.heroController.heroModel, 0, true);
                if (DoTap != null)
                {
                    DoTap();
                }

                // CheckEnemyIsDead clears currentEnemy on a kill, so skills get OnTap only when
                // the enemy survived the hit.
                if (currentEnemy != null && currentEnemy.enemyModel.currentHp > 0)
                {
                    SendMessageOnTapToSkillList();
                }
            }

        }
    }

    /// <summary>
    /// First scales damage by teamDamage. A hero hit then rolls a crit against the hero, extra and
    /// enemy chances and applies xDamage, the crit multipliers and, in boss fights, xBossDmg; a hit
    /// without a hero gets only xDamage. E.g. 100 damage with teamDamage 2 and a crit at xDamage 1,
    /// xCriDmg 3 and teamCriDamage 1 gives 600, and xBossDmg 1.5 makes it 900. Hits on a missing or
    /// already dead enemy are ignored.
    /// </summary>
    public void DoDamage(double damage, HeroModel heroModel, double exCriChance = 0, bool isShowDamage = true)
    {
        if (currentEnemy != null && currentEnemy.enemyModel.currentHp > 0)
        {
            // Team damage x
            damage *= teamDamage;

            bool crit = false;
            if (heroModel != null)
            {
                // percent is drawn between 0 and 100 and crits when it is at or below the summed
                // chance, so chances are percentages and a sum of 100 or more always crits.
                float percent = AbUtilRand.RandRange(0f, 100f);
                double criChance = heroModel.criChance + exCriChance + currentEnemy.enemyModel.criChance;
                if (percent <= criChance)
                {
                    crit = true;
                    damage = damage * currentEnemy.enemyModel.xDamage * heroModel.xCriDmg * teamCriDamage;
                }
                else
                {
                    damage *= currentEnemy.enemyModel.xDamage;
                }

                if (isBossFight)
                {
                    damage *= heroModel.xBossDmg;
                }

            }
            else
            {
                damage *= currentEnemy.enemyModel.xDamage;
            }

            // Hidden hits skip the damage number and hurt reaction but still lower hp.
            if (isShowDamage)
            {

                if (crit)
                {
                    gameWidget.ShowCritical(damage);
                }
                else
                {
                    gameWidget.ShowDamage(damage);
                }

                currentEnemy.Hurt();
            }

            // Hp is clamped at 0, so the hp bar and the <= 0 test in CheckEnemyIsDead never see a
            // negative value.
            currentEnemy.enemyModel.currentHp = Math.Max(currentEnemy.enemyModel.currentHp - damage, 0);
            

            gameWidget.SetHp(currentEnemy.enemyModel);
            CheckEnemyIsDead();
        }
    }

    /// <summary>
    /// Kills the current enemy outright with a fixed coin drop and runs the same boss or wave
    /// bookkeeping as CheckEnemyIsDead. It then resets waveCount and bossWaveCount to 1, adds 10 to
    /// totalBossWaveCount and enters CHANGE_STAGE, overriding the STANDBY chosen above. After a
    /// boss kill, totalBossWaveCount 4 becomes 5 and then 15. currentEnemy must not be null.
    /// </summary>
    public void ShortCutChangeStage()
    {
        currentEnemy.enemyModel.currentHp = 0;
        gameWidget.SetHp(currentEnemy.enemyModel);
        SendMessageOnEnemyDieToSkillList();
        SpawnGoldCoin(999999999);
        currentEnemy.Hurt();
        currentEnemy.Die();
        currentEnemy = null;
        if (isBossFight)
        {
            MasterAudio.PlaySound("sfx_ultraman_roar2");
            CompleteQuest("BossRaid", 1);
            
            if (BossDefeat != null)
            {
                BossDefeat();
            }

            isBossFight = false;
            waveCount = 1;
            bossWaveCount++;
            totalBossWaveCount++;

            gameWidget.HideBossFight();
            gameWidget.StopCountDownBossFightTime();
            if (bossWaveCount > maxBossWaveCount)
            {
                bossWaveCount = 1;
                Debug.LogError("BIG BOSS IS DEAD!");
                ChangState(GameplayState.CHANGE_STAGE);

            }
            else
            {
                gameWidget.UpdateStageThumbnail(stageIndex, bossWaveCount, maxBossWaveCount);
                gameWidget.UpdateWave(waveCount, maxWaveCount);
                ChangState(GameplayState.STANDBY);

            }
        }
        else
        {
            if (!isLeaveBoss)
            {
                waveCount++;
                totalWaveCount++;
            }

            if (waveCount <= maxWaveCount)
            {
                gameWidget.UpdateWave(waveCount, maxWaveCount);
            }
            ChangState(GameplayState.STANDBY);
        }

        waveCount = 1;
        bossWaveCount = 1;
        totalBossWaveCount += 10;

        ChangState(GameplayState.CHANGE_STAGE);
        if (UpdateWave != null)
        {
            UpdateWave();
        }
    }

    /// <summary>
    /// Runs after every damaging hit, and currentEnemy must not be null. On a kill, skills get
    /// OnEnemyDie while the enemy still exists, its goldDrop is spawned as coins, and the reference
    /// is cleared before the next state is chosen.
    /// </summary>
    public void CheckEnemyIsDead()
    {
        if (currentEnemy.enemyModel.currentHp <= 0)
        {
            SendMessageOnEnemyDieToSkillList();
            SpawnGoldCoin(currentEnemy.enemyModel.goldDrop);
            currentEnemy.Hurt();
            currentEnemy.Die();
            currentEnemy = null;
            // A boss kill resets waveCount and advances both boss counters; the higher
            // totalBossWaveCount makes every later enemy tougher. With maxBossWaveCount 5, killing
            // step 5 raises bossWaveCount to 6, which wraps it to 1 and starts a stage change.
            if (isBossFight)
            {
                MasterAudio.PlaySound("sfx_ultraman_roar2");
                CompleteQuest("BossRaid", 1);
                
                if (BossDefeat != null)
                {
                    BossDefeat();
                }

                isBossFight = false;
                waveCount = 1;
                bossWaveCount++;
                totalBossWaveCount++;

                MasterAudio.PlaySound("sfx_zombie_scream");
                // The effect is placed at a scene object named fxBossSpawnPoint, looked up on
                // every boss kill, so that object must exist.
                GameObject zombiefxPoint = GameObject.Find("fxBossSpawnPoint");
                GameObject newFxBossDead = (GameObject)Instantiate(fxBossDead,zombiefxPoint.transform.position, Quaternion.identity);
                Destroy(newFxBossDead, 2);

                // Reports the tier after it has been advanced above.
                GoogleAnalytics.Client.SendEventHit("Wave", totalBossWaveCount.ToString("N0"), totalBossWaveCount.ToString("N0"), 1);

                gameWidget.HideBossFight();
                gameWidget.StopCountDownBossFightTime();
                if (bossWaveCount > maxBossWaveCount)
                {
                    bossWaveCount = 1;
                    Debug.LogError("BIG BOSS IS DEAD!");
                    ChangState(GameplayState.CHANGE_STAGE);

                }
                else
                {
                    gameWidget.UpdateStageThumbnail(stageIndex, bossWaveCount, maxBossWaveCount);
                    gameWidget.UpdateWave(waveCount, maxWaveCount);
                    ChangState(GameplayState.STANDBY);

                }
            }
            else
            {
                // While isLeaveBoss is set, the wave number stays where it is, so after FightBoss
                // the count resumes at the same wave.
                if (!isLeaveBoss)
                {
                    waveCount++;
                    totalWaveCount++;
                }

                // Past maxWaveCount, the wave label keeps its last value.
                if (waveCount <= maxWaveCount)
                {
                    gameWidget.UpdateWave(waveCount, maxWaveCount);
                }
                ChangState(GameplayState.STANDBY);
            }

            if (UpdateWave != null)
            {
                UpdateWave();
            }
        }
    }

    /// <summary>
    /// Pays out collectGold as ten coins that burst from the gold collector toward collectGo with a
    /// wait of 2; isX3 triples the total. E.g. collectGold 120 gives ten coins of 12, or of 36 with
    /// isX3.
    /// </summary>
    public void CollectGold(bool isX3)
    {
        int coinCount = 10;
        double coinValue = 0;
        if (isX3)
        {
            coinValue = collectGold * 3 / coinCount;
        }
        else
        {
            coinValue = collectGold / coinCount;
        }
        
        
        for (int i = 0; i < coinCount; i++)
        {
            GameObject coinGo = (GameObject)Instantiate(goldCoinPrefab, goldCollectorGo.transform.position + new Vector3(0, 10, 0) + UnityEngine.Random.insideUnitSphere * 5, goldCollectorGo.transform.rotation);
            coinGo.GetComponent<Coin>().Init(coinValue, collectGo, 2);
            coinGo.rigidbody.AddExplosionForce(700, enemySpawnPoint.transform.position, 50, 0.5f, ForceMode.Force);

        }
    }

    /// <summary>
    /// Splits a drop evenly over five coins that burst from the enemy spawn point, so each one
    /// carries goldDrop / 5.
    /// </summary>
    private void SpawnGoldCoin(double goldDrop)
    {
        int coinCount = 5;
        double coinValue = goldDrop / coinCount;
        for (int i = 0; i < coinCount; i++)
        {
            GameObject coinGo = (GameObject)Instantiate(goldCoinPrefab, enemySpawnPoint.transform.position + new Vector3(0, 10, 0) + UnityEngine.Random.insideUnitSphere*5, Quaternion.identity);
            coinGo.GetComponent<Coin>().Init(coinValue, collectGo, waitToCollectTime);
            coinGo.rigidbody.AddExplosionForce(700, enemySpawnPoint.transform.position, 50, 0.5f, ForceMode.Force);

        }
    }

    /// <summary>
    /// Works like SpawnGoldCoin with a chosen count; a count of zero or less creates no coin.
    /// </summary>
    public void SpawnGoldCoinWithCoinCount(double goldDrop, int coinCount)
    {
        double coinValue = goldDrop / coinCount;
        for (int i = 0; i < coinCount; i++)
        {
            GameObject coinGo = (GameObject)Instantiate(goldCoinPrefab, enemySpawnPoint.transform.position + new Vector3(0, 10, 0) + UnityEngine.Random.insideUnitSphere * 5, Quaternion.identity);
            coinGo.GetComponent<Coin>().Init(coinValue, collectGo, waitToCollectTime);
            coinGo.rigidbody.AddExplosionForce(700, enemySpawnPoint.transform.position, 50, 0.5f, ForceMode.Force);

        }
    }

    /// <summary>
    /// Treasure variant: five coins from treasurePos with a tighter spread of radius 3, a weaker
    /// force and a stronger upward lift.
    /// </summary>
    public void SpawnGoldCoinInTreasure(double goldDrop)
    {
        int coinCount = 5;
        double coinValue = goldDrop / coinCount;
        for (int i = 0; i < coinCount; i++)
        {
            GameObject coinGo = (GameObject)Instantiate(goldCoinPrefab, treasurePos.position + new Vector3(0, 5, 0) + UnityEngine.Random.insideUnitSphere * 3, Quaternion.identity);
            coinGo.GetComponent<Coin>().Init(coinValue, collectGo, waitToCollectTime);
            coinGo.rigidbody.AddExplosionForce(600, treasurePos.position, 50, 1, ForceMode.Force);

        }
    }

    /// <summary>
    /// Vanish takes the enemy away without the kill path, so there are no coins, no OnEnemyDie and
    /// no counter change. Afterwards STANDBY spawns normal enemies because isLeaveBoss is set.
    /// </summary>
    public void LeaveBoss()
    {
        isLeaveBoss = true;
        isBossFight = false;
        if (currentEnemy != null)
        {
            currentEnemy.Vanish();
            currentEnemy = null;
        }
        ChangState(GameplayState.STANDBY);
    }

    /// <summary>
    /// Clears isLeaveBoss and returns to STANDBY, where the boss spawns again if waveCount has
    /// reached maxWaveCount.
    /// </summary>
    public void FightBoss()
    {
        isLeaveBoss = false;
        isBossFight = false;
        if (currentEnemy != null)
        {
            currentEnemy.Vanish();
            currentEnemy = null;
        }
        ChangState(GameplayState.STANDBY);
    }

    // Skill List Function //
    private void SendMessageOnTapToSkillList()
    {
        // SendMessage with default options expects each skill object to have a method of that
        // name, and Unity logs an error for any that lacks one.
        foreach (Skill skill in listSkill)
        {
            skill.gameObject.SendMessage("OnTap");
        }
    }

    private void SendMessageOnEnemyAppearToSkillList()
    {
        foreach (Skill skill in listSkill)
        {
            skill.gameObject.SendMessage("OnEnemyAppear");
        }
    }

    private void SendMessageOnEnemyDieToSkillList()
    {
        foreach (Skill skill in listSkill)
        {
            skill.gameObject.SendMessage("OnEnemyDie");
        }
    }

    /// <summary>
    /// Runs one treasure cycle at a time while enabled is true; the flag is checked only between
    /// cycles.
    /// </summary>
    private IEnumerator WaitToSpawnTreasure()
    {
        while (enabled)
        {
            yield return StartCoroutine(SpawnTreasure());
        }
    }

    /// <summary>
    /// Waits treasureTime, picks a random treasure model, sets its value to the current gold tier
    /// times its xValue and places it. The model object in the list is changed in place, so it
    /// keeps the last computed value.
    /// </summary>
    private IEnumerator SpawnTreasure()
    {
        yield return new WaitForSeconds(treasureTime);

        int index = AbUtilRand.RandRange(0, listTreasureModel.Count - 1);
        TreasureModel treasureModel = listTreasureModel[index];
        treasureModel.value = enemyGoldBase * Math.Pow(enemyGoldIncreasement, totalBossWaveCount) * treasureModel.xValue;
        CreateTreasure(treasureModel, false);

        MasterAudio.PlaySound("sfx_upgrade_new");
    }

    public void ShowAdController(TreasureModel treasureModel)
    {
        gameWidget.ShowAdController(treasureModel);
    }

    public void CreateTreasure(TreasureModel treasureModel, bool isAutoOpen = false)
    {
        GameObject go = (GameObject)Instantiate(treasurePrefab, treasurePos.position, treasurePos.rotation);
        // Copies the scale of treasurePos, since Instantiate with a position and rotation keeps
        // the prefab's own scale.
        go.transform.localScale = treasurePos.localScale;
        go.GetComponent<Treasure>().Init(treasureModel, isAutoOpen);
    }

    /// <summary>
    /// Starts only the player's hero; the other heroes start when LevelUpHero sees level 1.
    /// </summary>
    public void CreateMainHero()
    {
        playerHeroEntry.heroController.Init(playerHeroEntry.heroModel);
        playerHeroEntry.heroController.StartActive();
    }

    // Hero List Function //
    public void LevelUpHero(HeroModel heroModel)
    {
        // Only the first level creates the hero; later levels leave the running controller as it
        // is.
        if (heroModel.level == 1)
        {
            GoogleAnalytics.Client.SendEventHit("Heroes", heroModel.name + "Unlock", heroModel.name + "Unlock", 1);
            CreateHero(heroModel);
        }
    }

    public void CreateHero(HeroModel heroModel)
    {
        // Matches by reference, so heroModel must be the same object that listHeroEntry holds.
        HeroEntry he = listHeroEntry.Find(x => x.heroModel == heroModel);
        if (he != null)
        {
            he.heroController.Init(heroModel);
            he.heroController.StartActive();
        }
    }

    // Skills List Function //
    public void LevelUpSkill(SkillModel skillModel, HeroModel heroModel)
    {
        GoogleAnalytics.Client.SendEventHit("Heroes Skill (Level)", "Skill : " + skillModel.name + " for Hero : " + heroModel.name + " Unlock", "Skill : " + skillModel.name + " for Hero : " + heroModel.name + " Unlock", 1);
        // Level 1 spawns a new skill object. Later levels update the existing one found by name,
        // which must already exist because the lookup result is used directly.
        if (skillModel.level == 1)
        {
            CreateSkill(skillModel, heroModel);
        }
        else
        {
            Skill skill = listSkill.Find(x => x.skillModel.name == skillModel.name);
            skill.UpdateSkillModel(skillModel);
        }
    }

    /// <summary>
    /// Loads the skill prefab from Resources/NewSkills by scriptName, initialises it for its hero
    /// and adds it to listSkill, so it receives the tap and enemy messages.
    /// </summary>
    public void CreateSkill(SkillModel skillModel, HeroModel heroModel)
    {
        Debug.Log("NewSkills/" + skillModel.scriptName);
        GameObject go = (GameObject)Instantiate(Resources.Load<GameObject>("NewSkills/" + skillModel.scriptName));
        Skill skill = go.GetComponent<Skill>();
        skill.Init(skillModel, heroModel);
        listSkill.Add(skill);
    }

    // SpecialSkills List Function //

    private void CreateAllSpecialSkill()
    {
        foreach (SpecialSkillModel specialSkillModel in listSpecialSkillModel)
        {
            CreateSpecialSkill(specialSkillModel);
        }
    }

    private void CreateAllVideoAdsSpecialSkill()
    {
        foreach (VideoAdsSpecialModel videoAdsSpecialModel in listVideoAdsSpecialModel)
        {
            CreateVideoAdsSpecialSkill(videoAdsSpecialModel);
        }
    }

    private void CreateAllVideoAdsShopSkill()
    {
        foreach (VideoAdsShopModel videoAdsShopModel in listVideoAdsShopModel)
        {
            CreateVideoAdsShopSkill(videoAdsShopModel);
        }
    }

    private void CreateSpecialSkill(SpecialSkillModel specialSkillModel)
    {
        GameObject go = (GameObject)Instantiate(Resources.Load<GameObject>("SpecialSkills/" + specialSkillModel.scriptName));
        SpecialSkill ss = go.GetComponent<SpecialSkill>();
        ss.Init(specialSkillModel);
        listSpecialSkill.Add(ss);
    }

    private void CreateVideoAdsSpecialSkill(VideoAdsSpecialModel videoAdsSpecialModel)
    {
        GameObject go = (GameObject)Instantiate(Resources.Load<GameObject>("SpecialSkills/" + videoAdsSpecialModel.adsName));
        VideoAdsSpecialSkill ss = go.GetComponent<VideoAdsSpecialSkill>();
        ss.Init(videoAdsSpecialModel);
        listVideoAdsSpecialSkill.Add(ss);
    }

    private void CreateVideoAdsShopSkill(VideoAdsShopModel videoAdsShopModel)
    {
        GameObject go = (GameObject)Instantiate(Resources.Load<GameObject>("SpecialSkills/" + videoAdsShopModel.adsName));
        VideoAdsShopSkill ss = go.GetComponent<VideoAdsShopSkill>();
        ss.Init(videoAdsShopModel);
        listVideoAdsShopSkill.Add(ss);
    }

    /// <summary>
    /// Returns the first instance with the same scriptName, or null if none was created.
    /// </summary>
    public SpecialSkill GetSpecialSkill(SpecialSkillModel specialSkillModel)
    {
        return listSpecialSkill.Find(x => x.specialSkillModel.scriptName == specialSkillModel.scriptName);
    }

    public VideoAdsSpecialSkill GetVideoAdsSpecialSkill(VideoAdsSpecialModel videoAdsSpecialModel)
    {
        return listVideoAdsSpecialSkill.Find(x => x.videoAdsSpecialModel.adsName == videoAdsSpecialModel.adsName);
    }

    public VideoAdsShopSkill GetVideoAdsShopSkill(VideoAdsShopModel videoAdsShopModel)
    {
        return listVideoAdsShopSkill.Find(x => x.videoAdsShopModel.adsName == videoAdsShopModel.adsName);
    }

    // Quest List Function //
    public void CompleteQuest(string questName, int point)
    {

        // Unknown quest names are ignored. Points add up with no cap here, and listeners are told
        // after each change.
        QuestModel qm = listDailyQuest.Find(x => x.questName == questName);
        if (qm != null)
        {
            qm.current += point;
            if (UpdateQuest != null)
            {
                UpdateQuest();    
            }
            
        }
    }

    /// <summary>
    /// Only notifies listeners; the reward itself is not granted here.
    /// </summary>
    public void ClaimQuestReward()
    {
        if (UpdateQuest != null)
        {
            UpdateQuest();
        }
    }

    public void AddGold(double gold)
    {
        userData.gold += gold;
        UpdateGold();
    }

    public void UseGold(double gold)
    {
        // Subtracts without checking the balance, so callers must make sure the player has enough.
        userData.gold -= gold;
        UpdateGold();
    }

    public void AddDiamond(double diamond)
    {
        userData.diamond += diamond;

        if (UpdateDiamond != null)
        {
            UpdateDiamond();
        }
    }

    public void UseDiamond(double diamond)
    {
        userData.diamond -= diamond;
        UpdateDiamond();
    }

    public string Serialize(object obj)
    {
        return JsonConvert.SerializeObject(obj);
    }

    /// <summary>
    /// Calls ToString on the input, so a string is parsed as it is; a null argument throws.
    /// </summary>
    public T Deserialize<T>(object obj)
    {
        return JsonConvert.DeserializeObject<T>(obj.ToString());
    }

    /// <summary>
    /// userData's PrepareForSaveGameData runs first, then the whole object is stored as JSON under
    /// the key UserData.
    /// </summary>
    public void SaveGame()
    {
        userData.PrepareForSaveGameData();

        string jsonString = Serialize(userData);
        WingPlayerPrefs.SavePref("UserData", jsonString);
    }

    /// <summary>
    /// Returns false when nothing is stored, leaving userData as set in the inspector. Otherwise it
    /// replaces userData with the parsed save and runs ProcessLoadGameData on it.
    /// </summary>
    public bool LoadGame()
    {
        string jsonString = WingPlayerPrefs.LoadPref("UserData", string.Empty);
        if (!string.IsNullOrEmpty(jsonString))
        {
            userData = Deserialize<UserData>(jsonString);
            userData.ProcessLoadGameData();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Formats in thousands. Values below 1000 get two decimals; larger ones are divided by 1000^n,
    /// where n is the whole part of their log base 1000, and suffixed with listCurrencyPrefix[n -
    /// 1]. E.g. 2500000 gives n 2, so 2.50 plus the second prefix. Beyond the list the suffix is
    /// E+n, still a power of 1000: with four prefixes, 3.2e16 gives 32.00E+5.
    /// </summary>
    public string HumanReadableValueCount(double value)
    {
        int kLength = 1000;
        if (value < kLength)
        {
            return value.ToString("N2");
        }


        double log = Math.Log10(value) / (Math.Log10(kLength));
        int intLog = (int)log;
        if (intLog <= listCurrencyPrefix.Count)
        {
            string unit = listCurrencyPrefix[intLog - 1];
            return String.Format("{0:N2}{1}", value / Math.Pow(kLength, intLog), unit);
        }
        else
        {
            string unit = "E+" + intLog;
            return String.Format("{0:N2}{1}", value / Math.Pow(kLength, intLog), unit);
        }
    }

    /// <summary>
    /// Returns only the unit that HumanReadableValueCount would use, or "0" below 1000; INIT uses
    /// it to bucket the Player Money event.
    /// </summary>
    private string GetCurrencyPrefix(double value)
    {
        int kLength = 1000;
        if (value < kLength)
        {
            return "0";
        }

        double log = Math.Log10(value) / (Math.Log10(kLength));
        int intLog = (int)log;
        if (intLog <= listCurrencyPrefix.Count)
        {
            return listCurrencyPrefix[intLog - 1];
        }
        else
        {
            return "E+" + intLog;
        }
    }

    /// <summary>
    /// Saves every 30 seconds while enabled; each cycle waits first, so no save happens in the
    /// first 30 seconds.
    /// </summary>
    private IEnumerator WaitToSave()
    {
        while (enabled)
        {
            yield return StartCoroutine(StartSave());
        }
    }

    private IEnumerator StartSave()
    {
        yield return new WaitForSeconds(30);
        SaveGame();
    }

    /// <summary>
    /// Pausing saves the game; resuming recomputes offline gold from userData.lastSaveTime.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            SaveGame();
        }
        else
        {
            CalculateGoldWhenNotPlaying();
        }
    }

    private void OnApplicationQuit()
    {
        SaveGame();
    }

    private void InitGoogleAd()
    {

    }

    public void ShowGoogleAd()
    {

    }

    public void InitUnityAd()
    {

    }

    public void ShowUnityAd()
    {

    }

    private bool isInitIOSStore = false;
    /// <summary>
    /// Registers the diamond product ids and the store listeners only on the first call, but loads
    /// the store on every call.
    /// </summary>
    public void InitIOSStore()
    {
        if (!isInitIOSStore)
        {

            isInitIOSStore = true;
            foreach (DiamondModel dm in listDiamondModel)
            {
                IOSInAppPurchaseManager.instance.addProductId(dm.productId);
            }
            
            IOSInAppPurchaseManager.instance.addEventListener("restore_transaction_failed", OnRestoreTransactionFailed);
            IOSInAppPurchaseManager.instance.addEventListener("verification_response", OnVerificationResponce);
            IOSInAppPurchaseManager.instance.OnStoreKitInitComplete += OnStoreKitInitComplete;
            IOSInAppPurchaseManager.instance.OnTransactionComplete += OnTransactionComplete;



        }
        IOSInAppPurchaseManager.instance.loadStore();
    }

    public void BuyIOSStore(string productId)
    {
        IOSInAppPurchaseManager.instance.buyProduct(productId);
    }

    /// <summary>
    /// An unknown product id credits nothing.
    /// </summary>
    private void BuyIOSStoreProcess(string productIdentifier)
    {
        DiamondModel diamondModel = listDiamondModel.Find(x => x.productId == productIdentifier);
        if (diamondModel != null)
        {
            AddDiamond(diamondModel.diamonds);
        }
    }

    /// <summary>
    /// Purchased and Restored both credit the product's diamonds, Deferred does nothing and Failed
    /// only logs.
    /// </summary>
    private void OnTransactionComplete(IOSStoreKitResponse responce)
    {
        Debug.Log("OnTransactionComplete: " + responce.productIdentifier);
        Debug.Log("OnTransactionComplete: state: " + responce.state);
        switch (responce.state)
        {
            case InAppPurchaseState.Purchased:
            case InAppPurchaseState.Restored:
                BuyIOSStoreProcess(responce.productIdentifier);
                break;
            case InAppPurchaseState.Deferred:
                break;
            case InAppPurchaseState.Failed:
                Debug.Log("Transaction failed with error, code: " + responce.error.code);
                Debug.Log("Transaction failed with error, description: " + responce.error.description);
                break;
        }
    }

    private void OnRestoreTransactionFailed()
    {

    }

    private void OnVerificationResponce(CEvent e)
    {
        IOSStoreKitVerificationResponse verificationData = e.data as IOSStoreKitVerificationResponse;
        Debug.Log("ORIGINAL JSON ON: " + verificationData.originalJSON);
    }

    private void OnStoreKitInitComplete(ISN_Result result)
    {

    }

    private bool isInitAndroidStore = false;
    /// <summary>
    /// While isInitAndroidStore is false, this adds the products and subscribes the purchase,
    /// consume and setup handlers. The flag turns true only after OnRetrieveProductsFinised
    /// succeeds, so calls before that repeat those steps. loadStore runs on every call.
    /// </summary>
    public void InitAndroidStore()
    {
        if (!isInitAndroidStore)
        {

            foreach (DiamondModel dm in listDiamondModel)
            {
                AndroidInAppPurchaseManager.instance.addProduct(dm.productId);
            }


            AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
            AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
            AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;

        }
        AndroidInAppPurchaseManager.instance.loadStore("YOUR_GOOGLE_PLAY_LICENSE_KEY");
    }

    public void PurchaseAndroidStore(string SKU)
    {
        AndroidInAppPurchaseManager.instance.purchase(SKU);
    }

    public void ConsumeAndroidStore(string SKU)
    {
        AndroidInAppPurchaseManager.instance.consume(SKU);
    }

    /// <summary>
    /// Diamonds are credited only once the purchase is consumed. A successful purchase leads here,
    /// the consume result reaches OnProductConsumed, and only its success calls AddDiamond.
    /// </summary>
    private void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase)
    {
        ConsumeAndroidStore(purchase.SKU);
    }

    private void OnProcessingConsumeProduct(GooglePurchaseTemplate purchase)
    {
        DiamondModel diamondModel = listDiamondModel.Find(x => x.productId == purchase.SKU);
        if (diamondModel != null)
        {
            AddDiamond(diamondModel.diamonds);
        }
    }

    private void OnProductPurchased(BillingResult result)
    {
        if (result.isSuccess)
        {
            OnProcessingPurchasedProduct(result.purchase);
        }

        Debug.Log("Purchased Responce: " + result.response.ToString() + " " + result.message);
        Debug.Log(result.purchase.originalJson);

    }

    private void OnProductConsumed(BillingResult result)
    {
        if (result.isSuccess)
        {

            OnProcessingConsumeProduct(result.purchase);


        }

        Debug.Log("Cousume Responce: " + result.response.ToString() + " " + result.message);

    }

    /// <summary>
    /// Unsubscribes itself so it handles one setup result; on success it requests product details
    /// and listens for the answer.
    /// </summary>
    private void OnBillingConnected(BillingResult result)
    {
        AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;

        if (result.isSuccess)
        {
            AndroidInAppPurchaseManager.instance.retrieveProducDetails();
            AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
        }

        Debug.Log("Connection Responce: " + result.response.ToString() + " " + result.message);

    }

    /// <summary>
    /// Also unsubscribes itself; a successful load logs each product and marks the Android store as
    /// initialised.
    /// </summary>
    void OnRetrieveProductsFinised(BillingResult result)
    {
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;

        if (result.isSuccess)
        {
            Debug.Log("Loaded products names");


            foreach (GoogleProductTemplate template in AndroidInAppPurchaseManager.instance.inventory.products)
            {
                Debug.Log(template.title);
                Debug.Log(template.originalJson);
            }

            isInitAndroidStore = true;
        }

        Debug.Log("Connection Responce: " + result.response.ToString() + " " + result.message);

    }

    /// <summary>
    /// Consumes every diamond product the inventory still reports as purchased, which credits its
    /// diamonds through OnProductConsumed.
    /// </summary>
    private void UpdateStoreData()
    {
        foreach (DiamondModel dm in listDiamondModel)
        {
            if (AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(dm.productId))
            {
                ConsumeAndroidStore(dm.productId);
            }
        }
    }

    /// <summary>
    /// Shows an interstitial only if the ad manager exists and reports an ad ready; otherwise it
    /// just prints a message.
    /// </summary>
    public void ObTestShowAds()
    {
        if (OpenClikManager.instance != null)
        {
            if (OpenClikManager.instance.IsAdReady)
            {
                print("==== Show OpenClick Ads ====");
                OpenClikManager.instance.Show(OpenClikManager.AdType.Interstitial);
            }
            else
            {
                print("==== OpenClick Ads is not available ====");
            }
        }
    }

    /// <summary>
    /// Adds a fixed 10000 gold and notifies the gold listeners.
    /// </summary>
    public void ObTestAddGold()
    {
        userData.gold += 10000;
        UpdateGold();

    }

    // Unity initialization method.
    void OnInitComplete()
    {
        Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
    }

    // Unity callback when SDK is being shown/hidden. You should
    // handle pausing/resuming your game accordingly.
    void OnHideUnity(bool isGameShown)
    {
        Debug.Log("Is game showing? " + isGameShown);
    }

    /// <summary>
    /// Passes OnInitComplete and OnHideUnity to FB.Init; Start calls this once.
    /// </summary>
    private void InitializeFB()
    {
        FB.Init(OnInitComplete, OnHideUnity, null);
    }
    
}
