// Stand-in for the NGUI UI kit: base of drawn widgets; only the alpha the game fades.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public float alpha = 1f;
}
