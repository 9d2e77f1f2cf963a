using UnityEngine;

/// <summary>
/// Random helpers; unlike Random.Range, the int form includes max.
/// </summary>
public static class AbUtilRand
{
    public static int RandRange(int min, int max)
    {
        return Random.Range(min, max + 1);
    }

    public static float RandRange(float min, float max)
    {
        return Random.Range(min, max);
    }
}
