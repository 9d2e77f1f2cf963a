/*
 * Drives the UI from an Animator. ChangeState writes the "state" integer parameter, and Start
 * registers one create method per animator state hash with stateEventHandle. Each create method
 * instantiates its prefab under uiRoot once and calls the widget's Init with this manager. Each
 * close method asks an existing widget to enter its EXIT state. currentState, lastState and
 * currentModel keep the requested state, the previous one and the data passed with it.
 */
using UnityEngine;

public class WidgetManager : MonoSingleton<WidgetManager>
{
    public SampleMecanimEventHandler stateEventHandle;
    private Animator animator;

    public WidgetManagerStateBehavior currentState;
    public WidgetManagerStateBehavior lastState;

    public object currentModel;

    public GameObject uiRoot;

    public GameObject baseWidgetPrefab;
    private BaseWidget baseWidget;

    public GameObject mainMenuWidgetPrefab;
    private MainMenuWidget mainMenuWidget;

    public GameObject mainWidgetPrefab;
    private MainWidget mainWidget;

    public GameObject skillWidgetPrefab;
    private SkillWidget skillWidget;

    public GameObject achievementWidgetPrefab;
    private AchievementWidget achievementWidget;

    public GameObject specialWidgetPrefab;
    private SpecialWidget specialWidget;

    public GameObject shopWidgetPrefab;
    private ShopWidget shopWidget;

    /// <summary>
    /// These hash layer-qualified state names, so renaming a state or layer in the controller
    /// leaves its create method registered under a hash that no longer matches.
    /// </summary>
    private static int baseWidgetStateHash = Animator.StringToHash("Base Layer.BaseWidget_0");
    private static int mainMenuWidgetStateHash = Animator.StringToHash("Base Layer.MainMenuWidget_1");
    private static int mainWidgetStateHash = Animator.StringToHash("Base Layer.MainWidget_2");
    private static int skillWidgetStateHash = Animator.StringToHash("Base Layer.SkillWidget_3");
    private static int achievementWidgetStateHash = Animator.StringToHash("Base Layer.AchievementWidget_4");
    private static int specialWidgetStateHash = Animator.StringToHash("Base Layer.SpecialWidget_5");
    private static int shopWidgetStateHash = Animator.StringToHash("Base Layer.ShopWidget_6");

    void Start()
    {
        Application.targetFrameRate = 60;
        // The Animator may sit on this object or a child, and it is read straight away, so one
        // must exist.
        animator = this.gameObject.GetComponentInChildren<Animator>();
        // The integer is cast to the enum unchecked, so a value that matches no member is kept as
        // is.
        currentState = (WidgetManagerStateBehavior)animator.GetInteger("state");
        lastState = currentState;

        stateEventHandle.Init();

        stateEventHandle.RegisterOnStateBegin(baseWidgetStateHash, CreateBaseWidget);
        stateEventHandle.RegisterOnStateBegin(mainMenuWidgetStateHash, CreateMainMenuWidget);
        stateEventHandle.RegisterOnStateBegin(mainWidgetStateHash, CreateMainWidget);
        stateEventHandle.RegisterOnStateBegin(skillWidgetStateHash, CreateSkillWidget);
        stateEventHandle.RegisterOnStateBegin(achievementWidgetStateHash, CreateAchievementWidget);
        stateEventHandle.RegisterOnStateBegin(specialWidgetStateHash, CreateSpecialWidget);
        stateEventHandle.RegisterOnStateBegin(shopWidgetStateHash, CreateShopWidget);
    }

    /// <summary>
    /// Example: ChangeState(X, item) sets lastState to the old currentState, currentState to X and
    /// currentModel to item, then writes (int)X to "state". No widget is created here.
    /// </summary>
    public void ChangeState(WidgetManagerStateBehavior state, object model = null)
    {
        lastState = currentState;
        currentState = state;
        // A call without a model resets currentModel to null.
        currentModel = model;
        animator.SetInteger("state", (int)state);
    }

    public void CreateBaseWidget()
    {
        // Creation happens once per widget. Unity compares a destroyed object equal to null, so a
        // widget whose GameObject was destroyed is built again.
        if (baseWidget == null)
        {
            // The prefab must carry a BaseWidget component, or GetComponent yields null and Init
            // throws.
            GameObject go = NGUITools.AddChild(uiRoot,baseWidgetPrefab);
            baseWidget = go.GetComponent<BaseWidget>();
            baseWidget.Init(this);
            
        }
    }

    public void CreateMainMenuWidget()
    {
        if (mainMenuWidget == null)
        {
            GameObject go = NGUITools.AddChild(uiRoot,mainMenuWidgetPrefab);
            mainMenuWidget = go.GetComponent<MainMenuWidget>();
            mainMenuWidget.Init(this);
        }
    }

    public void CreateMainWidget()
    {
        if (mainWidget == null)
        {
            GameObject go = NGUITools.AddChild(uiRoot,mainWidgetPrefab);
            mainWidget = go.GetComponent<MainWidget>();
            mainWidget.Init(this);
        }
    }

    public void CreateSkillWidget()
    {
        if (skillWidget == null)
        {
            GameObject go = NGUITools.AddChild(uiRoot,skillWidgetPrefab);
            skillWidget = go.GetComponent<SkillWidget>();
            skillWidget.Init(this);
        }
    }

    public void CreateAchievementWidget()
    {
        if (achievementWidget == null)
        {
            GameObject go = NGUITools.AddChild(uiRoot,achievementWidgetPrefab);
            achievementWidget = go.GetComponent<AchievementWidget>();
            achievementWidget.Init(this);
        }
    }

    public void CreateSpecialWidget()
    {
        if (specialWidget == null)
        {
            GameObject go = NGUITools.AddChild(uiRoot,specialWidgetPrefab);
            specialWidget = go.GetComponent<SpecialWidget>();
            specialWidget.Init(this);
        }
    }

    public void CreateShopWidget()
    {
        if (shopWidget == null)
        {
            GameObject go = NGUITools.AddChild(uiRoot,shopWidgetPrefab);
            shopWidget = go.GetComponent<ShopWidget>();
            shopWidget.Init(this);
        }
    }

    public void CloseMainWidget()
    {
        // The field keeps its reference after EXIT, so CreateMainWidget builds no new widget
        // unless this one has been destroyed.
        if (mainWidget != null)
        {
            mainWidget.ChangeState(WidgetStateBehavior.EXIT);
        }
    }

    public void CloseSkillWidget()
    {
        if (skillWidget != null)
        {
            skillWidget.ChangeState(WidgetStateBehavior.EXIT);
        }
    }

    public void CloseAchievementWidget()
    {
        if (achievementWidget != null)
        {
            achievementWidget.ChangeState(WidgetStateBehavior.EXIT);
        }
    }

    public void CloseSpecialWidget()
    {
        if (specialWidget != null)
        {
            specialWidget.ChangeState(WidgetStateBehavior.EXIT);
        }
    }

    public void CloseShopWidget()
    {
        if (shopWidget != null)
        {
            shopWidget.ChangeState(WidgetStateBehavior.EXIT);
        }
    }
}
