/// <summary>
/// Names a hero. The player's hero is one value under three names (PLAYER, Hiro, Taper); each ally
/// has its own.
/// </summary>
public enum HeroTag
{
	PLAYER,
	Hiro = PLAYER,
	Taper = PLAYER,
	GRENADIER,
	SNIPER,
	ROCKETEER,
	GUNNER
}
