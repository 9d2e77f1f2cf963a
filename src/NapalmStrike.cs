/*
 * Declares a Skill subclass that overrides nothing, so it keeps the base behaviour.
 */
using UnityEngine;

public class NapalmStrike : Skill
{
}
