/*
 * The player's GO. Awake sets its type and user role and derives the ally and enemy watch masks
 * from GO_Discern.Me; Dead and Interaction do nothing.
 */
using UnityEngine;

public class GO_User : GO
{
    void Awake()
    {
        this.Type = GO_Type.None;
        this.CharType = GO_CharType.User;

        WatchLayer_Ally = LayerMasks.GetDiscernToAlly(GO_Discern.Me);
        WatchLayer_Enemy = LayerMasks.GetDiscernToEnemy(GO_Discern.Me);
    }

    public override void Dead()
    {
    }

    public override void Interaction(GO_InteractionType _inter, GO _target)
    {
    }
}
