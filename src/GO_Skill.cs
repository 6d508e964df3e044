/*
 * Value bundle for a chance-based skill. It sets the clip to play, the trigger probability, an
 * on/off flag and three general value slots.
 */
using System;

[Serializable]
public struct GO_Skill
{
    public bool isUse;
    public GO_AnimationType animType;
    public float probability;
    public int valueInt;
    public int valueInt2;
    public float valueFloat;

    public GO_Skill(GO_AnimationType _AnimType, float _probability, bool _isUse = true)
    {
        isUse = _isUse;
        animType = _AnimType;
        probability = _probability;
        valueInt = 0;
        valueInt2 = 0;
        valueFloat = 0;
    }

    /// <summary>
    /// Returns a switched-off skill with zero probability and Hit0 as its clip, so any probability
    /// roll against it fails.
    /// </summary>
    public static GO_Skill None
    {
        get
        {
            GO_Skill none = new GO_Skill(GO_AnimationType.Hit0, 0, false);
            return none;
        }
    }
}
