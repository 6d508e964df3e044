/*
 * Marks where heroes enter the level. If SetStart was called before Start runs, HeroManager is
 * told to bring the heroes out at center, facing objItem's angle. Otherwise the object does
 * nothing.
 */
using UnityEngine;

public class OBJ_StartPoint : MonoBehaviour
{
    private bool isStartPosition;
    [SerializeField]
    private Transform center;
    [SerializeField]
    private ObjItem objItem;

    public void SetStart()
    {
        isStartPosition = true;
    }

    void Start()
    {
        if (!isStartPosition)
            return;

        MonoSingleton<HeroManager>.instance.SetComeOutDoor(objItem.angle, center.position);
    }


}
