using UnityEngine;
using System;

/// <summary>
/// A hero's model with the controller that plays it in the scene.
/// </summary>
[Serializable]
public class HeroEntry
{
	public HeroModel heroModel;
	public TapCharacterController heroController;

	public HeroEntry()
	{
	}
}
