// Stand-in for the NGUI UI kit: a progress bar, 0 to 1.
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    public float value;
}
