/// <summary>
/// Values of each widget Animator's "behaviorState" parameter; a widget starts in its Enter state.
/// </summary>
public enum WidgetStateBehavior
{
	UPDATE,
	EXIT
}
