/*
 * Inspector-set hero tag and "new" marker object; it has no behaviour of its own.
 */
using UnityEngine;
using DG.Tweening;

public class SkillHeroSelector : MonoBehaviour
{
    public HeroTag heroTag;
    public GameObject newGo;
}
