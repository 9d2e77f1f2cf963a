/*
 * Base for UI widgets whose lifecycle follows an Animator through the Base Layer states Enter,
 * Update and Exit. Init must run first, because it registers the state-begin callbacks and finds
 * the Animator and an optional AbstractWidgetTransition. On entering, a widget without a
 * transition sets behaviorState to UPDATE at once. Update then calls OnUpdate on each frame the
 * Animator sits in Update. On exit, behaviorState becomes EXIT, and on completion OnExitComplete
 * runs, any pending manager state is forwarded and the GameObject is destroyed.
 */
using UnityEngine;
using OBNONO.Utility;

public abstract class AbstractWidget : MonoBehaviour 
{
	/// <summary>
	/// Shared by every widget; each Init takes the next value for widgetId.
	/// </summary>
	private static int idCounter = 0;

	[HideInInspector]
	public string widgetId;

	public SampleMecanimEventHandler stateEventHandle;

	/// <summary>
	/// Hashed once from layer-qualified names; Update compares the current state's nameHash against
	/// updateStateHash.
	/// </summary>
	private static int enterStateHash = Animator.StringToHash("Base Layer.Enter");
	private static int updateStateHash = Animator.StringToHash("Base Layer.Update");
    private static int exitStateHash = Animator.StringToHash("Base Layer.Exit");
	
	protected Animator animator;
	
	protected int currentStateHash;
	
	protected AbstractWidgetTransition widgetTransition;
	
	protected WidgetManager widgetManager;
	
	public void Init(WidgetManager widgetManager)
	{
		idCounter++;
		widgetId = BaseConverter.ToBase26(idCounter);

		stateEventHandle.Init();
		this.widgetManager = widgetManager;
		// Snapshot of the manager's state at Init, readable by subclasses.
		prevManagerState = this.widgetManager.lastState;
		animator = gameObject.GetComponentInChildren<Animator>();
		widgetTransition = gameObject.GetComponent<AbstractWidgetTransition>();

        stateEventHandle.RegisterOnStateBegin(enterStateHash, OnEnter);
        stateEventHandle.RegisterOnStateBegin(updateStateHash, OnEnterUpdate );
		stateEventHandle.RegisterOnStateBegin(exitStateHash, OnExit );
		if(widgetTransition != null)
        {
            widgetTransition.OnInit();
		}

		// Subclass hook runs last, after callbacks and components are set up.
		OnInitProcess();
	}

	public virtual void OnInitProcess(){
	}
		
	private void OnEnter() 
	{
		if(widgetTransition != null)
		{
			OnEnterProcess();
			widgetTransition.OnEnter();
		}
		else
		{
			// Without a transition component, enter completes at once and the Animator is pushed
			// straight to UPDATE.
			OnEnterTransitionComplete();
		}
	}

	public  virtual void OnEnterProcess(){
	}
	
	private void OnEnterTransitionComplete() 
	{
		ChangeState(WidgetStateBehavior.UPDATE);
		OnEnterComplete();
	}

	public virtual void OnEnterComplete(){
	}

    private void OnEnterUpdate()
	{
        OnEnterUpdateProcess();
	}

    public virtual void OnEnterUpdateProcess()
	{ 
	}
	
    void Update()
	{
		// Polled every frame; OnUpdate runs only while layer 0 is in the Update state.
		currentStateHash = animator.GetCurrentAnimatorStateInfo(0).nameHash;

		if(currentStateHash == updateStateHash)
		{
			OnUpdate();
		}
	}

	public virtual void OnUpdate()
	{ 
	}

	private void OnExit() 
	{
		ChangeState(WidgetStateBehavior.EXIT);
		if(widgetTransition != null)
		{
			OnExitProcess();
			widgetTransition.OnExit();
		}
		else
		{
			OnExitTransitionComplete();
		}
	}

	public virtual void OnExitProcess(){
	}

	protected WidgetManagerStateBehavior prevManagerState = WidgetManagerStateBehavior.NONE;
	protected WidgetManagerStateBehavior nextManagerState = WidgetManagerStateBehavior.NONE;

	private void OnExitTransitionComplete() 
	{
		OnExitComplete();
		// NONE means no manager change; otherwise the state stored by a ChangeState overload is
		// applied before Destroy.
		if(nextManagerState != WidgetManagerStateBehavior.NONE)
			widgetManager.ChangeState(nextManagerState, null);
		Destroy(gameObject);
	}

	public virtual void OnExitComplete(){
	}
	
	public void ChangeState(WidgetStateBehavior state)
	{
		animator.SetInteger("behaviorState", (int)state);
	}

	public void ChangeState(WidgetManagerStateBehavior nextManagerState, object model=null)
	{
		this.nextManagerState = nextManagerState;
		if(nextManagerState != WidgetManagerStateBehavior.NONE)
			widgetManager.ChangeState(nextManagerState, model);
	}

	public void ChangeState(WidgetStateBehavior state, WidgetManagerStateBehavior nextManagerState)
	{
		// Only records the manager state; OnExitTransitionComplete applies it once the exit path
		// finishes.
		this.nextManagerState = nextManagerState;
		animator.SetInteger("behaviorState", (int)state);
	}

}
