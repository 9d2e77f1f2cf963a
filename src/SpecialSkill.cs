using UnityEngine;

/// <summary>
/// Holds the activation state of a diamond-bought special ability; subclasses override the hooks,
/// times and detail.
/// </summary>
public class SpecialSkill : MonoBehaviour
{
	[HideInInspector]
	public SpecialSkillModel specialSkillModel;

	public long lastDoActiveTime;
	public bool isDoActive;

	public delegate void SpecialSkillEvent();
	public event SpecialSkillEvent UpdateDetail;

	public void Init(SpecialSkillModel specialSkillModel)
	{
		this.specialSkillModel = specialSkillModel;

		OnInitProcess();
	}

	protected virtual void OnInitProcess(){
	}

	public void Active()
	{
		isDoActive = true;
		// Stored as a DateTime binary so it can be read back with DateTime.FromBinary.
		lastDoActiveTime = System.DateTime.Now.ToBinary();

		OnActiveProcess();
	}

	protected virtual void OnActiveProcess(){
	}

	public virtual float GetActiveTime()
	{
		return 1.0f;
	}

	public virtual string GetDetail()
	{
		return specialSkillModel.detail;
	}

	/// <summary>
	/// Tells the listeners (SpecialItem) that GetDetail has changed.
	/// </summary>
	protected void UpdateSkillDetail()
	{
		if (UpdateDetail != null)
		{
			UpdateDetail();
		}
	}
}
