/*
 * Shows and hides a widget by tweening its Y scale with DOTween, then notifies its own GameObject
 * by SendMessage.
 */
using UnityEngine;
using DG.Tweening;

public class ScaleYWidgetTransition : AbstractWidgetTransition 
{
	#region implemented abstract members of AbstractWidgetTransition
	public ScaleYWidgetTransition ()
	{
	}
	
	public override void OnInit ()
	{
        // Y starts at 0 so the widget stays flat until OnEnter grows it.
        this.transform.localScale = new Vector3(1.0f, 0f, 1.0f);
	}
	
	public override void OnEnter ()
	{
        this.transform.DOScaleY(1.0f, 0.75f).OnComplete(OnEnterComplete);
	}
	
	public override void OnExit ()
	{
        this.transform.DOScaleY(0.0f, 0.75f).OnComplete(OnExitComplete);
	}
	
    private void OnEnterComplete ()
    {
        // Unity's SendMessage logs an error if no component here has the named method.
        this.SendMessage("OnEnterTransitionComplete");
    }

    private void OnExitComplete()
    {
        this.SendMessage("OnExitTransitionComplete");
    }
	#endregion

}
