using UnityEngine;

/// <summary>
/// Has no behaviour of its own; HandGrenade looks up its value by name.
/// </summary>
public class ClusterGrenade : Skill
{

}
