/*
 * Concrete AbstractWidget with only the base lifecycle and no overrides.
 */
using UnityEngine;

public class BaseWidget : AbstractWidget 
{
}
