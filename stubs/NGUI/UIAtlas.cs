// Stand-in for the NGUI UI kit: an atlas, known only by the names of the sprites it holds.
using System.Collections.Generic;
using UnityEngine;

public class UISpriteData
{
    public string name;
}

public class UIAtlas : MonoBehaviour
{
    public List<string> spriteNames = new List<string>();

    // Null for a name the atlas lacks.
    public UISpriteData GetSprite(string name)
    {
        if (name == null || !spriteNames.Contains(name))
        {
            return null;
        }
        UISpriteData data = new UISpriteData();
        data.name = name;
        return data;
    }
}
