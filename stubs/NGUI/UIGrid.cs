// Stand-in for the NGUI UI kit: a grid that lays its children out in one column; an inactive child
// keeps its slot (hideInactive off).
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public delegate void OnReposition(bool isResetPosition);

    public OnReposition onReposition;
    public bool repositionNow;
    public float cellHeight = 100f;

    void Update()
    {
        if (!repositionNow)
        {
            return;
        }
        repositionNow = false;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            child.localPosition = new Vector3(0f, -i * cellHeight, 0f);
        }
        if (onReposition != null)
        {
            onReposition(true);
        }
    }
}
