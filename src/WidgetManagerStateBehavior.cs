/// <summary>
/// Values of the WidgetManager Animator's "state" parameter; each equals the suffix of the state
/// that creates that widget.
/// </summary>
public enum WidgetManagerStateBehavior
{
	NONE = -1,
	MAIN_WIDGET = 2,
	SKILL_WIDGET = 3,
	ACHIEVEMENT_WIDGET = 4,
	SPECIAL_WIDGET = 5,
	SHOP_WIDGET = 6
}
