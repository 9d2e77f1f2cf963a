// Stand-in for the NGUI UI kit: a toggle; a click flips it and runs onChange, setting value from code does not.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    public bool value;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    // NGUI's click message.
    void OnClick()
    {
        if (enabled)
        {
            value = !value;
            EventDelegate.Execute(onChange);
        }
    }
}
