// Stand-in for the NGUI UI kit: a scroll view; nothing scrolls here, so resetting does nothing.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public void ResetPosition()
    {
    }
}
