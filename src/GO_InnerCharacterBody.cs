/*
 * Sits on the object that has the Animator and takes its animation events. It forwards each event
 * to the GO_Character found above it, which lets clips trigger hits, effects and skill ends.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class GO_InnerCharacterBody : MonoBehaviour
{
    /// <summary>
    /// Set once in Start. Events fired before Start, or with no parent character, do nothing.
    /// </summary>
    GO_Character parentGOChars; //부모 객체.

    // Use this for initialization
    void Start()
    {
        parentGOChars = GetComponentInParent<GO_Character>();
    }

    public void Bridge_Hit()
    {
        if (parentGOChars == null)
            return;
        parentGOChars.Hit();
    }

    public void Bridge_LastHit()
    {
        if (parentGOChars == null)
            return;
        parentGOChars.LastHit();
    }

    /// <summary>
    /// Each PlayEffect_N reads slot N of the parent's Effects, so that array needs at least three
    /// entries.
    /// </summary>
    public void PlayEffect_0()
    {
        if (parentGOChars == null)
            return;
        if (parentGOChars.Effects[0] != null)
        {
            parentGOChars.Effects[0].Play();
        }
    }
    public void PlayEffect_1()
    {
        if (parentGOChars == null)
            return;
        if (parentGOChars.Effects[1] != null)
        {
            parentGOChars.Effects[1].Play();
        }
    }
    public void PlayEffect_2()
    {
        if (parentGOChars == null)
            return;
        if (parentGOChars.Effects[2] != null)
        {
            parentGOChars.Effects[2].Play();
        }
    }

    /// <summary>
    /// The skill hit event passes 0 to the parent's Hit, while the plain hit event calls Hit with
    /// no argument.
    /// </summary>
    public void Bridge_HitSkill()
    {
        if (parentGOChars == null)
            return;
        parentGOChars.Hit(0);
    }


    public void Bridge_EndSkill()
    {
        if (parentGOChars == null)
            return;
        parentGOChars.EndSkill();
    }

}
