using UnityEngine;
using System;

/// <summary>
/// Serializable record of one diamond pack; diamondsName is its sprite and productId its store SKU.
/// </summary>
[Serializable]
public class DiamondModel
{
	public string name;
	public string diamondsName;
	public string productId;
	public double diamonds;
	public double cost;

	public DiamondModel()
	{
	}
}
