using UnityEngine;

/// <summary>
/// A skill's vehicle; its Animator sits on the same object.
/// </summary>
public class Vehicle : MonoBehaviour
{
    public GameObject vehicleAttackPos;
}
