/*
 * Builds both scenes in code when the engine asks for them. Register hands the engine one builder
 * per scene index, and each builder makes live objects with Go and prefabs with Blank, which
 * passes a new object through Engine.Prefab. BuildGame fills Main from JSON first, because the
 * stage, hero, quest, diamond and skill lists read from that file decide which materials, heroes,
 * sprite names and resources are made. Skill prefabs get the component whose type is named by each
 * script name and are registered under resource paths. Public fields that several classes declare
 * alike are filled by reflection through Set, and one static atlas is shared by every sprite made
 * in a game build.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Builds the two scenes the engine would load, from the real classes: scene 0 (loading) and
/// scene 1 (the game). Main's inspector values come from Main.json; everything that is an object
/// in the scene (prefabs, renderers, heroes, widgets) is made here and handed to the fields.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // Registration only stores the builders; the engine runs one when its scene is loaded, so
        // Main.json is read at load time, not here.
        Engine.RegisterScene(0, BuildLoading);
        Engine.RegisterScene(1, BuildGame);
    }

    static void BuildLoading()
    {
        GameObject loading = Go("Loading", null);
        LoadingManager manager = loading.AddComponent<LoadingManager>();
        // LoadingText starts with no text.
        manager.LoadingText = Label("LoadingText", loading, "");
    }

    /// <summary>
    /// Sprite copies this field into every sprite it makes, and each new game build replaces it.
    /// </summary>
    static UIAtlas atlas;

    static void BuildGame()
    {
        // The atlas is created before any Sprite call, since every sprite made below takes this
        // reference. Like other prefabs, it goes through Engine.Prefab.
        atlas = Engine.Prefab(Go("Atlas", null)).AddComponent<UIAtlas>();

        GameObject mainCamera = Go("Main Camera", null);
        // The "MainCamera" tag is what Unity's Camera.main looks for; the UI camera carries
        // UICamera instead.
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();
        GameObject uiCamera = Go("UI Camera", null);
        uiCamera.AddComponent<Camera>();
        uiCamera.AddComponent<UICamera>();
        Go("OpenClikManager", null).AddComponent<OpenClikManager>();

        GameObject mainGo = Go("Main", null);
        Main main = mainGo.AddComponent<Main>();
        // PopulateObject writes the JSON's values onto the existing component and leaves any field
        // the file does not name as it is. The file is read from beside the executable, and every
        // loop below over Main's lists depends on what it holds.
        JsonConvert.PopulateObject(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Main.json")), main);
        // Blank art: the atlas holds a sprite of every name the rows ask for.
        foreach (QuestModel quest in main.listDailyQuest)
        {
            // Sprite names are taken from the data, so any name that a quest or diamond row sets
            // is present in the atlas.
            atlas.spriteNames.Add(quest.questName);
        }
        foreach (DiamondModel diamond in main.listDiamondModel)
        {
            atlas.spriteNames.Add(diamond.diamondsName);
        }

        // The world: ground, background, spawn points, stage materials.
        main.groundRenderer = Go("Ground", null).AddComponent<Renderer>();
        main.bgRenderer = Go("Background", null).AddComponent<Renderer>();
        main.listGroundMaterial = new List<Material>();
        main.listBgMaterial = new List<Material>();
        // Each stage name gets one ground material, one background material and one stage prefab,
        // so index i in the two material lists refers to the same stage as in listStagePrefabName.
        // For example, names A and B give Ground_A, Ground_B and Background_A, Background_B in
        // that order.
        foreach (string stagePrefabName in main.listStagePrefabName)
        {
            main.listGroundMaterial.Add(new Material("Ground_" + stagePrefabName));
            main.listBgMaterial.Add(new Material("Background_" + stagePrefabName));
            // The resource path is StagePrefabs/ followed by the stage name, for example
            // StagePrefabs/A.
            Engine.AddResource("StagePrefabs/" + stagePrefabName, Blank(stagePrefabName));
        }
        // These points have no parent, so their local positions are also their world positions.
        main.enemySpawnPoint = Go("MonsterSpawnPoint", null, new Vector3(5, 0, 0));
        Go("fxBossSpawnPoint", null, new Vector3(5, 2, 0));
        main.collectGo = Go("CollectPoint", null);
        main.goldCollectorGo = Go("GoldCollectorPoint", null, new Vector3(0, 2, 0));
        main.treasurePos = Go("TreasurePos", null, new Vector3(2, 0, 0)).transform;
        main.goldCoinPrefab = Blank("GoldCoin");
        main.goldCoinPrefab.AddComponent<Rigidbody>();
        main.goldCoinPrefab.AddComponent<Coin>();
        main.treasurePrefab = TreasurePrefab();
        main.bossShowPrefab = Blank("BossShow");
        main.fxBossDead = Blank("FxBossDead");
        main.listEnemyPrefab = new List<TapEnemyController>();
        // Three enemy prefabs are made, each with its own animator controller built by
        // EnemyPrefab.
        foreach (string enemyName in new[] { "Zombie", "Mutant", "Ghoul" })
        {
            main.listEnemyPrefab.Add(EnemyPrefab(enemyName));
        }

        // Heroes: the player's and the allies, who wait inactive until unlocked.
        GameObject nearEnemyPos = Go("NearEnemyPos", null, new Vector3(3, 0, 0));
        GameObject farEnemyPos = Go("FarEnemyPos", null, new Vector3(-5, 0, 0));
        // The player's hero stands at x -5 and is stored in playerHeroEntry, which AllHeroes
        // yields first.
        main.playerHeroEntry.heroController = Hero<TapPlayerController>("Player", -5, nearEnemyPos, farEnemyPos, 0);
        for (int i = 0; i < main.listHeroEntry.Count; i++)
        {
            // Allies line up behind the player, one unit apart. Entry i stands at x -6 - i and
            // gets heroType i + 1, matching HeroController's heroType=1 to 3 Attack_N transitions
            // and, for a fourth ally, the heroType=4 Combo1 chain.
            TapAllyController ally = Hero<TapAllyController>(main.listHeroEntry[i].heroModel.name, -6 - i, nearEnemyPos, farEnemyPos, i + 1);
            ally.heroType = i + 1;
            ally.gameObject.SetActive(false);
            main.listHeroEntry[i].heroController = ally;
        }

        // GameWidget is built before WidgetManager; both hang under UI Root, which also receives
        // the manager and its Animator.
        GameObject uiRoot = Go("UI Root", null);
        main.gameWidget = BuildGameWidget(uiRoot, main);
        BuildWidgetManager(uiRoot);

        // For each skill of each hero, player first, the script name becomes a sprite name and
        // three resources: the skill prefab and its player-side and enemy-side effect prefabs.
        // Adding sprite names after the HUD exists works because Sprite stores only the atlas
        // reference.
        foreach (HeroEntry entry in AllHeroes(main))
        {
            foreach (SkillModel skillModel in entry.heroModel.listSkillModel)
            {
                atlas.spriteNames.Add(skillModel.scriptName);
                // SkillPrefab looks the script name up as a type in the Game assembly, so each
                // skill model's scriptName must name a class there.
                Engine.AddResource("NewSkills/" + skillModel.scriptName, SkillPrefab(skillModel.scriptName));
                Engine.AddResource("NewSkillPrefabs/Skill_" + skillModel.scriptName, Blank("Skill_" + skillModel.scriptName));
                Engine.AddResource("NewSkillPrefabs/Skill_" + skillModel.scriptName + "_Enemy", Blank("Skill_" + skillModel.scriptName + "_Enemy"));
            }
        }
        // Four more effect prefabs are registered under fixed names instead of names taken from
        // the skill lists.
        foreach (string effect in new[] { "Skill_Fire_Enemy", "Skill_Spark_Enemy", "RPG", "RPG_Enemy" })
        {
            Engine.AddResource("NewSkillPrefabs/" + effect, Blank(effect));
        }
        foreach (SpecialSkillModel special in main.listSpecialSkillModel)
        {
            atlas.spriteNames.Add(special.scriptName);
            // Special skills, video-ad specials and shop video ads all register under
            // SpecialSkills/ with a prefab that carries the component named by their script or ad
            // name. Only special skills also add a sprite name.
            Engine.AddResource("SpecialSkills/" + special.scriptName, SpecialSkillPrefab(special.scriptName));
        }
        foreach (VideoAdsSpecialModel video in main.listVideoAdsSpecialModel)
        {
            Engine.AddResource("SpecialSkills/" + video.adsName, SpecialSkillPrefab(video.adsName));
        }
        foreach (VideoAdsShopModel video in main.listVideoAdsShopModel)
        {
            Engine.AddResource("SpecialSkills/" + video.adsName, SpecialSkillPrefab(video.adsName));
        }
    }

    /// <summary>
    /// Lazily yields the player's entry first, then listHeroEntry in list order.
    /// </summary>
    static IEnumerable<HeroEntry> AllHeroes(Main main)
    {
        yield return main.playerHeroEntry;
        foreach (HeroEntry entry in main.listHeroEntry)
        {
            yield return entry;
        }
    }

    /// <summary>
    /// Builds one hero at the scene root at x. It gets its own Animator with a newly built
    /// HeroController, a mecanim event handler, a Body child, four effect spawn points as children,
    /// and three new blank effect prefabs.
    /// </summary>
    static T Hero<T>(string name, float x, GameObject nearEnemyPos, GameObject farEnemyPos, int heroType) where T : TapCharacterController
    {
        GameObject go = Go(name, null, new Vector3(x, 0, 0));
        T hero = go.AddComponent<T>();
        hero.animator = go.AddComponent<Animator>();
        hero.animator.runtimeAnimatorController = HeroController();
        hero.stateEventHandle = go.AddComponent<SampleMecanimEventHandler>();
        hero.realGo = Go("Body", go);
        hero.nearEnemyPos = nearEnemyPos;
        hero.farEnemyPos = farEnemyPos;
        hero.fxAttackSpawnPos = Go("FxAttackSpawnPos", go);
        hero.fxBeamSpawnPos = Go("FxBeamSpawnPos", go);
        hero.fxHeadSpawnPos = Go("FxHeadSpawnPos", go);
        hero.fxSpawnPoint = Go("FxSpawnPoint", go);
        hero.fxAttack = Blank("FxAttack");
        hero.fxBullet = Blank("FxBullet");
        hero.fxSpawnParticle = Blank("FxSpawnParticle");
        return hero;
    }

    static TapEnemyController EnemyPrefab(string name)
    {
        GameObject go = Blank(name);
        go.AddComponent<Rigidbody>();
        TapEnemyController enemy = go.AddComponent<TapEnemyController>();
        enemy.animator = go.AddComponent<Animator>();
        // Transitions with a null source name no from-state, unlike the treasure's Idle-to-Start
        // chain. Every transition except Die's also needs !isDie, so once the isDie bool is set,
        // only the Die transition's conditions can still hold.
        enemy.animator.runtimeAnimatorController = new RuntimeAnimatorController("Idle")
            .Trigger("isHurt1", "isHurt2", "isFreeze", "isIdle").Bool("isDie")
            .State("Hurt1", 0.3f, "Idle").State("Hurt2", 0.3f, "Idle").State("Freeze").State("Die")
            .Transition(null, "Die", "isDie")
            .Transition(null, "Hurt1", "isHurt1", "!isDie").Transition(null, "Hurt2", "isHurt2", "!isDie")
            .Transition(null, "Freeze", "isFreeze", "!isDie").Transition(null, "Idle", "isIdle", "!isDie");
        enemy.fxExplode = Blank("FxExplode");
        enemy.fxDamage = Blank("FxDamage");
        enemy.fxSpawnParticle = Blank("FxSpawnEnemy");
        enemy.fxDamageSpawnPos = Go("FxDamageSpawnPos", go);
        return enemy;
    }

    static GameObject TreasurePrefab()
    {
        GameObject go = Blank("Treasure");
        Treasure treasure = go.AddComponent<Treasure>();
        treasure.treasureAnimator = go.AddComponent<Animator>();
        // Each transition names its source: isStart acts only from Idle, and isOpen or isDestroy
        // only from Start, so a chest must be started before it can be opened or destroyed. Open
        // and Destroy are both given 1 and Gone.
        treasure.treasureAnimator.runtimeAnimatorController = new RuntimeAnimatorController("Idle")
            .Trigger("isStart", "isOpen", "isDestroy")
            .State("Start").State("Open", 1f, "Gone").State("Destroy", 1f, "Gone").State("Gone")
            .Transition("Idle", "Start", "isStart").Transition("Start", "Open", "isOpen").Transition("Start", "Destroy", "isDestroy");
        treasure.stateEventHandle = go.AddComponent<SampleMecanimEventHandler>();
        treasure.treasureGo = Go("Chest", go);
        return go;
    }

    // Every hero shares one controller: the states their scripts and skills name.
    static RuntimeAnimatorController HeroController()
    {
        // isAttack branches on the heroType int, which starts at 0. A value of 0 goes to Attack, 4
        // goes to the Combo1 chain, whose four 0.25 parts add up to one second, and 1 to 3 go to
        // the Attack_N states added below.
        RuntimeAnimatorController controller = new RuntimeAnimatorController("Idle")
            .Trigger("isAttack", "isJump", "isIdle", "isThrowGrenade", "isCheckWatch", "isCrossArms", "isSnipe", "isOpenFire")
            .Int("heroType", 0)
            .State("Attack", 0.3f, "Idle").State("JumpTo", 0.5f, "Idle").State("JumpBack", 0.5f, "Idle")
            .State("ThrowGrenade", 1f, "Idle").State("CheckWatch_2", 2f, "Idle").State("CrossArms", 1f, "Idle")
            .State("Snipe", 1f, "Idle").State("OpenFire", 2f, "Idle")
            .State("Combo1_1", 0.25f, "Combo1_2").State("Combo1_2", 0.25f, "Combo1_3").State("Combo1_3", 0.25f, "Combo1_4").State("Combo1_4", 0.25f, "Idle")
            .Transition(null, "Attack", "isAttack", "heroType=0")
            .Transition(null, "Combo1_1", "isAttack", "heroType=4")
            .Transition(null, "JumpTo", "isJump").Transition(null, "ThrowGrenade", "isThrowGrenade")
            .Transition(null, "CheckWatch_2", "isCheckWatch").Transition(null, "CrossArms", "isCrossArms")
            .Transition(null, "Snipe", "isSnipe").Transition(null, "OpenFire", "isOpenFire").Transition(null, "Idle", "isIdle");
        for (int heroType = 1; heroType <= 3; heroType++)
        {
            // State and Transition are called on the same controller, so the loop adds Attack_1,
            // Attack_2 and Attack_3, each with its own heroType=N condition.
            controller.State("Attack_" + heroType, 0.5f, "Idle").Transition(null, "Attack_" + heroType, "isAttack", "heroType=" + heroType);
        }
        return controller;
    }

    static GameObject SkillPrefab(string scriptName)
    {
        GameObject go = Blank(scriptName);
        // The type is found by assembly-qualified name in the Game assembly, and the added
        // component is cast to Skill, so the named type must derive from Skill or the cast throws.
        Skill skill = (Skill)go.AddComponent(Type.GetType(scriptName + ", Game"));
        // Each part below is added only when the skill's class declares a public field of that
        // name: a vehicle, a supporter or a bullet prefab.
        var vehicleField = skill.GetType().GetField("vehicle");
        if (vehicleField != null)
        {
            GameObject vehicleGo = Go("Vehicle", go);
            Vehicle vehicle = vehicleGo.AddComponent<Vehicle>();
            vehicleGo.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController("Idle")
                .Trigger("isFire").State("Fire", 1f, "Idle").Transition(null, "Fire", "isFire");
            vehicle.vehicleAttackPos = Go("AttackPos", vehicleGo);
            vehicleField.SetValue(skill, vehicle);
        }
        var supporterField = skill.GetType().GetField("supporter");
        if (supporterField != null)
        {
            GameObject supporterGo = Go("Supporter", go);
            Supporter supporter = supporterGo.AddComponent<Supporter>();
            supporter.animator = supporterGo.AddComponent<Animator>();
            supporter.animator.runtimeAnimatorController = new RuntimeAnimatorController("Idle")
                .Trigger("isOpenFire").State("OpenFire", 2f, "Idle").Transition(null, "OpenFire", "isOpenFire");
            supporter.attackPos = Go("AttackPos", supporterGo);
            // The supporter is built inactive under the skill prefab.
            supporterGo.SetActive(false);
            supporterField.SetValue(skill, supporter);
        }
        var bulletField = skill.GetType().GetField("fxBullet");
        if (bulletField != null)
        {
            bulletField.SetValue(skill, Blank("Bullet"));
        }
        return go;
    }

    static GameObject SpecialSkillPrefab(string scriptName)
    {
        GameObject go = Blank(scriptName);
        Component skill = go.AddComponent(Type.GetType(scriptName + ", Game"));
        // Only FreeGolds and FreeDiamonds get a popup prefab; any other component named here is
        // added with no further setup.
        if (skill is FreeGolds)
        {
            ((FreeGolds)skill).popupWidgetPrefab = Popup<PopupWidgetFreeGolds>("PopupFreeGolds", "You got 900 gold!");
        }
        if (skill is FreeDiamonds)
        {
            ((FreeDiamonds)skill).popupWidgetPrefab = Popup<PopupWidgetFreeDiamonds>("PopupFreeDiamonds", "You got 10 diamonds!");
        }
        return go;
    }

    // The HUD: gold, waves, boss timer, stage thumbnails, sound toggles, popups' containers.
    static GameWidget BuildGameWidget(GameObject uiRoot, Main main)
    {
        // The HUD is a live object under UI Root, not a prefab, while its two damage-text prefabs
        // are blanks.
        GameObject go = Go("GameWidget", uiRoot);
        GameWidget widget = go.AddComponent<GameWidget>();
        widget.damageTextPrefab = DamageTextPrefab("DamageText");
        widget.criticalTextPrefab = DamageTextPrefab("CriticalText");

        GameObject hpBarGo = Go("HpBar", go);
        widget.hpBar = hpBarGo.AddComponent<HpBar>();
        widget.hpBar.labelHp = Label("HpLabel", hpBarGo, "");
        widget.hpBar.progress = hpBarGo.AddComponent<UIProgressBar>();

        main.goldSpriteGo = Sprite("GoldSprite", go, "Gold").gameObject;
        widget.goldLabel = Label("GoldLabel", go, "0");
        widget.waveLabel = Label("WaveLabel", Go("Wave", go), "");
        // The boss buttons, boss timer, countdown label and gold collector are made and then
        // hidden, so the HUD starts out showing none of them.
        widget.LeaveBossButton = Button("LeaveBossButton", go, "Leave Boss", widget, "LeaveBoss").gameObject;
        widget.LeaveBossButton.SetActive(false);
        widget.FightBossButton = Button("FightBossButton", go, "Fight Boss", widget, "FightBoss").gameObject;
        widget.FightBossButton.SetActive(false);
        widget.bossTimeContainer = Go("BossTime", go);
        widget.countDownSprite = Sprite("CountDownSprite", widget.bossTimeContainer, "TimeBar");
        widget.bossTimeContainer.SetActive(false);
        widget.countDownLabel = Label("CountDownLabel", go, "");
        widget.countDownLabel.gameObject.SetActive(false);
        widget.goldCollector = Button("GoldCollector", go, "Collect offline gold", widget, "CollectGold").gameObject;
        widget.goldCollector.SetActive(false);
        // The stage loader starts fully transparent.
        widget.stageLoader = Go("StageLoader", go).AddComponent<UIWidget>();
        widget.stageLoader.alpha = 0;
        // This indexes listStageName, so Main.json must give at least one stage name or the build
        // throws here.
        widget.stageLabel = Label("StageLabel", go, main.listStageName[0]);
        widget.soundToggle = Toggle("SoundToggle", go, widget, "SettingSound");
        widget.bgmToggle = Toggle("MusicToggle", go, widget, "SettingBGM");
        widget.prevStageSprite = Sprite("PrevStage", go, "");
        widget.curStageSprite = Sprite("CurStage", go, "");
        widget.nextStageSprite = Sprite("NextStage", go, "");
        widget.prevStageLabel = Label("PrevStageLabel", go, "");
        widget.curStageLabel = Label("CurStageLabel", go, "");
        widget.nextStageLabel = Label("NextStageLabel", go, "");
        widget.adContainer = Go("AdContainer", go);
        widget.adControllerPrefab = AdControllerPrefab();
        widget.adContainerGoldCollector = Go("AdContainerGoldCollector", go);
        widget.adControllerGoldCollectorPrefab = AdControllerGoldCollectorPrefab();

        GameObject debug = Go("DebugPanel", go);
        // The debug buttons call Main's methods directly through their click delegates.
        Button("DebugAddGold", debug, "Add gold", main, "ObTestAddGold");
        Button("DebugShowAds", debug, "Show ad", main, "ObTestShowAds");
        Button("DebugNextStage", debug, "Next stage", main, "ShortCutChangeStage");
        return widget;
    }

    static DamageText DamageTextPrefab(string name)
    {
        GameObject go = Blank(name);
        DamageText text = go.AddComponent<DamageText>();
        text.labelDamage = go.AddComponent<UILabel>();
        return text;
    }

    static GameObject AdControllerPrefab()
    {
        // RecieveButton starts hidden, so the prompt first offers only the No and Watch buttons.
        GameObject go = Blank("AdController");
        AdController ad = go.AddComponent<AdController>();
        ad.rewardNameLabel = Label("RewardName", go, "");
        ad.rewardValLabel = Label("RewardValue", go, "");
        ad.rewardSprite = Sprite("RewardSprite", go, "");
        ad.noButton = Button("NoButton", go, "No thanks", ad, "SelectNo").gameObject;
        ad.watchButton = Button("WatchButton", go, "Watch video", ad, "SelectWatch").gameObject;
        ad.recieveButton = Button("RecieveButton", go, "Receive", ad, "SelectRecieve").gameObject;
        ad.recieveButton.SetActive(false);
        return go;
    }

    static GameObject AdControllerGoldCollectorPrefab()
    {
        GameObject go = Blank("AdControllerGoldCollector");
        AdControllerGoldCollector ad = go.AddComponent<AdControllerGoldCollector>();
        ad.rewardNameLabel = Label("RewardName", go, "");
        ad.rewardValLabel = Label("RewardValue", go, "");
        ad.rewardSprite = Sprite("RewardSprite", go, "");
        ad.noButton = Button("NoButton", go, "No thanks", ad, "SelectNo").gameObject;
        ad.watchButton = Button("WatchButton", go, "Watch video x3", ad, "SelectWatch").gameObject;
        ad.recieveButton = Button("RecieveButton", go, "Receive x3", ad, "SelectRecieve").gameObject;
        ad.recieveButton.SetActive(false);
        // Unlike the plain ad controller, this one also holds a popup for when no video is
        // available.
        ad.popupWidgetVideoAdsNa = Popup<PopupWidgetVideoAdsNa>("PopupVideoAdsNa", "No video is available now.");
        return go;
    }

    // A popup whose button closes it (popupGo is its own root).
    static GameObject Popup<T>(string name, string text) where T : MonoBehaviour
    {
        // T must declare a public popupGo field, because Set looks it up by name. The popup's OK
        // button calls CloseWindow on T.
        GameObject go = Blank(name);
        T popup = go.AddComponent<T>();
        Label("PopupLabel", go, text);
        Button("PopupButton", go, "OK", popup, "CloseWindow");
        Set(popup, "popupGo", go);
        return go;
    }

    // "UI Root": the manager, its Animator (state 1 opens the base widget and the main menu) and the widgets.
    static void BuildWidgetManager(GameObject uiRoot)
    {
        WidgetManager manager = uiRoot.AddComponent<WidgetManager>();
        // The state int starts at 1. Each state's numeric suffix equals the state value whose
        // transition selects it, for example state=3 goes to SkillWidget_3.
        RuntimeAnimatorController controller = new RuntimeAnimatorController("BaseWidget_0").Int("state", 1);
        string[] states = { "BaseWidget_0", "MainMenuWidget_1", "MainWidget_2", "SkillWidget_3", "AchievementWidget_4", "SpecialWidget_5", "ShopWidget_6" };
        for (int i = 0; i < states.Length; i++)
        {
            controller.State(states[i]).Transition(null, states[i], "state=" + i);
        }
        uiRoot.AddComponent<Animator>().runtimeAnimatorController = controller;
        manager.stateEventHandle = uiRoot.AddComponent<SampleMecanimEventHandler>();
        manager.uiRoot = uiRoot;

        // BaseWidget gets only the parts Widget gives every widget; the other prefabs add their
        // own children.
        manager.baseWidgetPrefab = Widget<BaseWidget>("BaseWidget").gameObject;
        manager.mainMenuWidgetPrefab = MainMenuWidgetPrefab();
        manager.mainWidgetPrefab = MainWidgetPrefab();
        manager.skillWidgetPrefab = SkillWidgetPrefab();
        manager.achievementWidgetPrefab = AchievementWidgetPrefab();
        manager.specialWidgetPrefab = SpecialWidgetPrefab();
        manager.shopWidgetPrefab = ShopWidgetPrefab();
    }

    // A widget prefab: its Animator (Enter, Update, Exit on "behaviorState"), handler and ScaleY transition.
    static T Widget<T>(string name) where T : AbstractWidget
    {
        GameObject go = Blank(name);
        T widget = go.AddComponent<T>();
        // behaviorState starts at -1, which matches neither condition, so a widget stays in Enter
        // until it is set to 0 (to Update, only from Enter) or 1 (to Exit, with no source named).
        go.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController("Enter")
            .Int("behaviorState", -1).State("Update").State("Exit")
            .Transition("Enter", "Update", "behaviorState=0").Transition(null, "Exit", "behaviorState=1");
        widget.stateEventHandle = go.AddComponent<SampleMecanimEventHandler>();
        go.AddComponent<ScaleYWidgetTransition>();
        return widget;
    }

    static GameObject MainMenuWidgetPrefab()
    {
        MainMenuWidget widget = Widget<MainMenuWidget>("MainMenuWidget");
        GameObject tabs = Go("Tabs", widget.gameObject);
        widget.mainWidgetNewGo = Tab(tabs, "MainTab", "Main", widget, MainMenuWidget.LocalState.MAIN);
        widget.heroWidgetNewGo = Tab(tabs, "SkillTab", "Heroes", widget, MainMenuWidget.LocalState.SKILL);
        widget.questWidgetNewGo = Tab(tabs, "AchievementTab", "Quests", widget, MainMenuWidget.LocalState.ACHIEVEMENT);
        widget.specialWidgetNewGo = Tab(tabs, "SpecialTab", "Special", widget, MainMenuWidget.LocalState.SPECIAL);
        widget.shopWidgetNewGo = Tab(tabs, "ShopTab", "Shop", widget, MainMenuWidget.LocalState.SHOP);
        return widget.gameObject;
    }

    static GameObject Tab(GameObject parent, string name, string text, MainMenuWidget widget, MainMenuWidget.LocalState state)
    {
        // Button adds the first click delegate, so onClick[0] below is the ChangeLocalState call.
        // The item's state field is bound as its parameter, so a click passes this tab's
        // LocalState.
        UIButton button = Button(name, parent, text, widget, "ChangeLocalState");
        MainMenuItem item = button.gameObject.AddComponent<MainMenuItem>();
        item.state = state;
        button.onClick[0].parameters.Add(new EventDelegate.Parameter(item, "state"));
        // Returns the tab's New marker, which is what the widget's NewGo fields hold, rather than
        // the button.
        return NewMarker(button.gameObject);
    }

    static GameObject NewMarker(GameObject parent)
    {
        // A hidden New sprite is added as a child of parent.
        GameObject marker = Sprite("New", parent, "New").gameObject;
        marker.SetActive(false);
        return marker;
    }

    static GameObject MainWidgetPrefab()
    {
        MainWidget widget = Widget<MainWidget>("MainWidget");
        widget.grid = Go("Grid", widget.gameObject).AddComponent<UIGrid>();
        widget.dpsValLabel = Label("DPS", widget.gameObject, "");
        widget.dptValLabel = Label("DPT", widget.gameObject, "");
        widget.overallDpsLabel = Label("OverallDPS", widget.gameObject, "");

        // The active skill row's UIButton sits on the row root and is bound straight to Select,
        // so, unlike Button rows, the root has no label.
        GameObject item = Blank("ActiveSkillButton");
        ActiveSkillButton button = item.AddComponent<ActiveSkillButton>();
        Bind(item.AddComponent<UIButton>(), button, "Select");
        button.skillSprite = Sprite("SkillSprite", item, "Skill");
        button.nameLabel = Label("Name", item, "");
        button.detailLabel = Label("Detail", item, "");
        button.coolDownGo = Go("CoolDown", item);
        button.coolDownTimerLabel = Label("CoolDownTimer", button.coolDownGo, "");
        // The cooldown, not-ready and active-time parts all start hidden.
        button.coolDownGo.SetActive(false);
        button.notReadyGo = Sprite("NotReady", item, "NotReady").gameObject;
        button.notReadyGo.SetActive(false);
        button.activeTimeGo = Go("ActiveTime", item);
        button.activeTimeLabel = Label("ActiveTimeLabel", button.activeTimeGo, "");
        button.activeTimeGo.SetActive(false);
        widget.activeSkillButtonPrefab = item;
        return widget.gameObject;
    }

    static GameObject SkillWidgetPrefab()
    {
        SkillWidget widget = Widget<SkillWidget>("SkillWidget");
        widget.grid = Go("Grid", widget.gameObject).AddComponent<UIGrid>();
        widget.scrollView = widget.grid.gameObject.AddComponent<UIScrollView>();
        widget.listHeroSelector = new List<SkillHeroSelector>();
        GameObject selectors = Go("Heroes", widget.gameObject);
        // One selector button is made per hero tag, and each passes its heroTag to SelectHero the
        // same way tabs pass their state. Only the PLAYER button starts active.
        foreach (HeroTag tag in new[] { HeroTag.PLAYER, HeroTag.GRENADIER, HeroTag.SNIPER, HeroTag.ROCKETEER, HeroTag.GUNNER })
        {
            UIButton button = Button("Hero_" + tag, selectors, tag.ToString(), widget, "SelectHero");
            SkillHeroSelector selector = button.gameObject.AddComponent<SkillHeroSelector>();
            selector.heroTag = tag;
            selector.newGo = NewMarker(button.gameObject);
            button.onClick[0].parameters.Add(new EventDelegate.Parameter(selector, "heroTag"));
            button.gameObject.SetActive(tag == HeroTag.PLAYER);
            widget.listHeroSelector.Add(selector);
        }

        GameObject heroItem = Blank("HeroItem");
        HeroBaseSkillItem hero = heroItem.AddComponent<HeroBaseSkillItem>();
        hero.nameLabel = Label("Name", heroItem, "");
        hero.levelLabel = Label("Level", heroItem, "");
        hero.valTextLabel = Label("ValText", heroItem, "");
        hero.valLabel = Label("Val", heroItem, "");
        hero.valUpTextLabel = Label("ValUpText", heroItem, "");
        hero.valUpLabel = Label("ValUp", heroItem, "");
        // Unlock and level-up both call LevelUp, and each carries its cost label as a child; only
        // the unlock button starts visible.
        hero.unlockButton = Button("UnlockButton", heroItem, "Unlock", hero, "LevelUp");
        hero.unlockCostLabel = Label("UnlockCost", hero.unlockButton.gameObject, "");
        hero.levelUpButton = Button("LevelUpButton", heroItem, "Level up", hero, "LevelUp");
        hero.costLabel = Label("Cost", hero.levelUpButton.gameObject, "");
        hero.levelUpButton.gameObject.SetActive(false);
        hero.newGo = NewMarker(heroItem);
        // Hero rows also carry a reward popup prefab.
        hero.popupWidgetPrefab = Popup<PopupWidget>("PopupHeroReward", "Reward: 650 gold!");
        widget.heroBaseSkillItemPrefab = heroItem;

        GameObject skillItem = Blank("SkillItem");
        SkillItem skill = skillItem.AddComponent<SkillItem>();
        skill.skillSprite = Sprite("SkillSprite", skillItem, "Skill");
        skill.nameLabel = Label("Name", skillItem, "");
        skill.levelLabel = Label("Level", skillItem, "");
        skill.detailLabel = Label("Detail", skillItem, "");
        skill.valUpLabel = Label("ValUp", skillItem, "");
        skill.unlockButton = Button("UnlockButton", skillItem, "Unlock", skill, "LevelUp");
        skill.unlockCostLabel = Label("UnlockCost", skill.unlockButton.gameObject, "");
        skill.levelUpButton = Button("LevelUpButton", skillItem, "Level up", skill, "LevelUp");
        skill.costLabel = Label("Cost", skill.levelUpButton.gameObject, "");
        skill.levelUpButton.gameObject.SetActive(false);
        skill.newGo = NewMarker(skillItem);
        widget.skillItemPrefab = skillItem;
        return widget.gameObject;
    }

    static GameObject AchievementWidgetPrefab()
    {
        AchievementWidget widget = Widget<AchievementWidget>("AchievementWidget");
        widget.grid = Go("Grid", widget.gameObject).AddComponent<UIGrid>();
        widget.scrollView = widget.grid.gameObject.AddComponent<UIScrollView>();
        widget.diamondLabel = Label("DiamondLabel", widget.gameObject, "");

        GameObject item = Blank("QuestItem");
        QuestItem quest = item.AddComponent<QuestItem>();
        quest.questSprite = Sprite("QuestSprite", item, "Quest");
        quest.nameLabel = Label("Name", item, "");
        quest.detailLabel = Label("Detail", item, "");
        quest.rewardLabel = Label("Reward", item, "");
        quest.progressGo = Go("Progress", item);
        quest.progressLabel = Label("ProgressLabel", quest.progressGo, "");
        quest.claimButton = Button("ClaimButton", item, "Claim", quest, "Select");
        quest.completeGo = Sprite("Complete", item, "Complete").gameObject;
        quest.newGo = NewMarker(item);
        widget.questItemPrefab = item;
        return widget.gameObject;
    }

    static GameObject SpecialWidgetPrefab()
    {
        SpecialWidget widget = Widget<SpecialWidget>("SpecialWidget");
        widget.grid = Go("Grid", widget.gameObject).AddComponent<UIGrid>();
        widget.scrollView = widget.grid.gameObject.AddComponent<UIScrollView>();
        widget.diamondLabel = Label("DiamondLabel", widget.gameObject, "");

        GameObject item = Blank("SpecialItem");
        SpecialItem special = item.AddComponent<SpecialItem>();
        special.skillSprite = Sprite("SkillSprite", item, "Special");
        special.nameLabel = Label("Name", item, "");
        special.detailLabel = Label("Detail", item, "");
        special.useButton = Button("UseButton", item, "Use", special, "Select");
        special.costLabel = Label("Cost", special.useButton.gameObject, "");
        special.activeTimeGo = Go("ActiveTime", item);
        special.activeTimeLabel = Label("ActiveTimeLabel", special.activeTimeGo, "");
        special.activeTimeGo.SetActive(false);
        widget.specialSkillItemPrefab = item;

        // The special and shop screens share one video row layout that differs only in the item
        // component.
        widget.videoItemPrefab = VideoItemPrefab<VideoAdsSpecialItem>();
        return widget.gameObject;
    }

    static GameObject ShopWidgetPrefab()
    {
        ShopWidget widget = Widget<ShopWidget>("ShopWidget");
        widget.grid = Go("Grid", widget.gameObject).AddComponent<UIGrid>();
        widget.scrollView = widget.grid.gameObject.AddComponent<UIScrollView>();
        widget.diamondLabel = Label("DiamondLabel", widget.gameObject, "");

        GameObject item = Blank("DiamondItem");
        BuyDiamondItem diamond = item.AddComponent<BuyDiamondItem>();
        diamond.diamondsSprite = Sprite("DiamondSprite", item, "Diamonds");
        diamond.nameLabel = Label("Name", item, "");
        diamond.diamondLabel = Label("Diamonds", item, "");
        diamond.buyButton = Button("BuyButton", item, "Buy", diamond, "Select");
        diamond.costLabel = Label("Cost", diamond.buyButton.gameObject, "");
        widget.diamondItemPrefab = item;

        widget.videoItemPrefab = VideoItemPrefab<VideoAdsShopItem>();
        return widget.gameObject;
    }

    // A video-ad row: the special and shop screens' rows have the same parts under the same names.
    static GameObject VideoItemPrefab<T>() where T : MonoBehaviour
    {
        GameObject video = Blank("VideoItem");
        T item = video.AddComponent<T>();
        // Button puts its UILabel on the watch button's own object, so watchVideoLabel below is
        // the button's text.
        UIButton watch = Button("WatchButton", video, "Watch video", item, "Select");
        GameObject countDown = Go("CountDown", video);
        Set(item, "videoSprite", Sprite("VideoSprite", video, "Video"));
        Set(item, "nameLabel", Label("Name", video, ""));
        Set(item, "detailLabel", Label("Detail", video, ""));
        Set(item, "watchVideoButton", watch);
        Set(item, "watchVideoLabel", watch.GetComponent<UILabel>());
        Set(item, "countDownTimeGo", countDown);
        Set(item, "countDownTimeLabel", Label("CountDownLabel", countDown, ""));
        // Each video row prefab gets its own no-video popup.
        Set(item, "popupWidgetVideoAdsNa", Popup<PopupWidgetVideoAdsNa>("PopupVideoAdsNa", "No video is available now."));
        countDown.SetActive(false);
        return video;
    }

    // Small builders.

    // Sets a public field that several classes declare alike.
    static void Set(object target, string field, object value)
    {
        // If the target's class declares no public field of that name, GetField returns null and
        // this line throws, stopping the scene build.
        target.GetType().GetField(field).SetValue(target, value);
    }

    static GameObject Go(string name, GameObject parent, Vector3 position = default(Vector3))
    {
        // Parenting before setting localPosition makes the position relative to the parent. With
        // no parent it is the world position, and the default is the origin.
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent.transform;
        }
        go.transform.localPosition = position;
        return go;
    }

    // A blank placeholder prefab (missing art, effects).
    static GameObject Blank(string name)
    {
        // Every call makes a new object, so two calls with the same name give two distinct
        // prefabs.
        return Engine.Prefab(Go(name, null));
    }

    static UILabel Label(string name, GameObject parent, string text)
    {
        UILabel label = Go(name, parent).AddComponent<UILabel>();
        label.text = text;
        return label;
    }

    static UISprite Sprite(string name, GameObject parent, string spriteName)
    {
        UISprite sprite = Go(name, parent).AddComponent<UISprite>();
        sprite.spriteName = spriteName;
        // The static atlas is read at call time, so a sprite made before BuildGame sets it would
        // get whatever atlas was there before.
        sprite.atlas = atlas;
        return sprite;
    }

    static UIButton Button(string name, GameObject parent, string text, MonoBehaviour target, string method)
    {
        GameObject go = Go(name, parent);
        // The label and the button share one object, so the screen listing shows a button's text
        // and state on one line, and a click on its path reaches the UIButton.
        go.AddComponent<UILabel>().text = text;
        UIButton button = go.AddComponent<UIButton>();
        Bind(button, target, method);
        return button;
    }

    static void Bind(UIButton button, MonoBehaviour target, string method)
    {
        // Bind appends, so a button bound twice calls both targets.
        button.onClick.Add(new EventDelegate(target, method));
    }

    static UIToggle Toggle(string name, GameObject parent, MonoBehaviour target, string method)
    {
        GameObject go = Go(name, parent);
        // Only the name SoundToggle gets "Mute sound"; any other name is labelled "Mute music".
        go.AddComponent<UILabel>().text = name == "SoundToggle" ? "Mute sound" : "Mute music";
        UIToggle toggle = go.AddComponent<UIToggle>();
        // The method is bound to onChange rather than a click, so it runs when the toggle's value
        // changes.
        toggle.onChange.Add(new EventDelegate(target, method));
        return toggle;
    }
}
