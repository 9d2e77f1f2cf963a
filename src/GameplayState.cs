/// <summary>
/// Main's game loop states.
/// </summary>
public enum GameplayState
{
	INIT,
	STANDBY,
	BATTLE,
	CHANGE_STAGE
}
