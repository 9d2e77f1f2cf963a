/*
 * Adds no behaviour of its own. ArmorCar finds this skill by name and uses its value as extra crit
 * chance.
 */
using UnityEngine;

public class CoaxialHMG : Skill
{

}
