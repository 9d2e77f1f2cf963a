/*
 * Serializable data for a treasure: a label, a TreasureType, an amount, a second value xValue, and
 * whether opening it shows an ad instead of spawning coins.
 */
using UnityEngine;
using System;

[Serializable]
public class TreasureModel {
	public string name;
	public TreasureType type;
	public double value;
	public double xValue;
	public bool isAd;
	public TreasureModel(string name, TreasureType type, double value, double xValue, bool isAd) {
		this.name = name;
		this.type = type;
		this.value = value;
		this.xValue = xValue;
		this.isAd = isAd;
	}
}
