/*
 * Shows enemy HP as a formatted label and as the current-to-max fraction on the progress bar.
 */
using UnityEngine;

public class HpBar : MonoBehaviour
{
	public UILabel labelHp;
	public UIProgressBar progress;

    public HpBar()
	{
	}

	public void SetHp(double cur, double max)
	{
		labelHp.text = Main.instance.HumanReadableValueCount(cur) + " HP";
		progress.value = (float)(cur / max);
	}
}
