/*
 * Attaches a MainMenuWidget.LocalState value to a menu item game object.
 */
using UnityEngine;

public class MainMenuItem : MonoBehaviour
{
	public MainMenuWidget.LocalState state;
    public MainMenuItem()
    {
    }
}
