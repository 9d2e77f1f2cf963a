/*
 * Hooks that AbstractWidget calls at Init, on entering and on exiting.
 */
using UnityEngine;

public abstract class AbstractWidgetTransition : MonoBehaviour 
{
	public abstract void OnInit();
	
	public abstract void OnEnter();

	public abstract void OnExit();
}
