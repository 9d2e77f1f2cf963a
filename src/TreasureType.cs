/// <summary>
/// Names two kinds of treasure: gold and diamonds.
/// </summary>
public enum TreasureType
{
	GOLD,
	DIAMOND
}
