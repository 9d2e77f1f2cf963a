/*
 * Holds the label of a floating damage popup and sets its text when GameWidget asks.
 */
using UnityEngine;

public class DamageText : MonoBehaviour
{
	public UILabel labelDamage;
	GameObject mainGameObject;

    public DamageText()
	{
	}

	public void ShowDamage(string text)
	{
		labelDamage.text = text;
	}
}
