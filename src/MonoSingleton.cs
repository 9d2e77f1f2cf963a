using UnityEngine;

/// <summary>
/// Gives a behaviour one shared instance: the scene's one T, found on first use and found again
/// when the cached one was destroyed.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T cachedInstance;

    public static T instance
    {
        get
        {
            // A destroyed object compares equal to null, so a new scene's T is found afresh.
            if (cachedInstance == null)
            {
                cachedInstance = FindObjectOfType<T>();
            }
            return cachedInstance;
        }
    }
}
