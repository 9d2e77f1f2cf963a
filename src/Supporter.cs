using UnityEngine;

/// <summary>
/// A skill's supporting soldier, off screen until the skill brings it on.
/// </summary>
public class Supporter : MonoBehaviour
{
    public Animator animator;
    public GameObject attackPos;

    public void Init()
    {
        gameObject.SetActive(true);
    }
}
