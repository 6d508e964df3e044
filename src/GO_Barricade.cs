/*
 * A breakable barricade. Its required GO_State is fetched before Init_GO, and Dead clears isActive
 * and destroys the GameObject.
 */
using UnityEngine;

[RequireComponent(typeof(GO_State))]
[RequireComponent(typeof(Collider2D))]

public class GO_Barricade : GO
{
    private void Start()
    {
        Init();
    }

    public void Init()
    {
        go_State = GetComponent<GO_State>();
        Init_GO(0, GO_Discern.Obj, GO_CharType.None, 0, HeroGrade.Normal);
    }

    public override void Dead()
    {
        isActive = false;
        Destroy(thisGobj);
    }

    public override void Interaction(GO_InteractionType _inter, GO _target)
    {

    }
}
