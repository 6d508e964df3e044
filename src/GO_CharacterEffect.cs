/*
 * Plays one visual effect at the character, offset from its position and mirrored in x by facing.
 * Init binds the character, and Play then sends type, size, facing and angle to the effect
 * manager.
 */
using UnityEngine;

[System.Serializable]
public class GO_CharacterEffect
{
    //========External============
    public GO_Character thisGoChar;
    public Vector2 StaringPoint;

    /// <summary>
    /// A negative type turns this effect off; Play returns before it spawns anything.
    /// </summary>
    public int Type;
    public float Size;
    public float Angle;

    /// <summary>
    /// 기본 생성자
    /// </summary>
    public GO_CharacterEffect()
    {
        Type = 0;
        Size = 1;
        Angle = 0;
    }

    /// <summary>
    /// 해당 게임 오브젝트 바인딩
    /// </summary>
    /// <param name="_goChar"></param>
    public void Init(GO_Character _goChar)
    {
        thisGoChar = _goChar;
    }

    public void Play()
    {
        if (Type < 0)
            return;

        Vector2 fxPostion = thisGoChar.thisTrans.position;
        // Facing left flips the x offset and keeps the y offset. An offset of (0.4,0.1) gives +0.4
        // in x when facing right and -0.4 when facing left.
        if (thisGoChar.isRight)
        {
            fxPostion = new Vector2(fxPostion.x + StaringPoint.x, fxPostion.y + StaringPoint.y);
        }
        else
        {
            fxPostion = new Vector2(fxPostion.x - StaringPoint.x, fxPostion.y + StaringPoint.y);
        }

        MonoSingleton<EffectManager>.instance.Play(
            fxPostion,
            Type,
            Size,
            thisGoChar.isRight,
            Angle);
    }
}
