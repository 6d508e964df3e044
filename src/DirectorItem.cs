/*
 * Base of the skill and trap objects that Director pools. Init caches the object's own transform
 * and GameObject, parks it hidden under the pool and marks it idle; a subclass's Play sets
 * isActive while it runs and clears it when it hides, and Director hands out only idle items.
 */
using UnityEngine;

public class DirectorItem : MonoBehaviour
{
    public Transform thisTrans;
    public GameObject thisGobj;
    public bool isActive;

    public void Init(Transform parent)
    {
        thisTrans = this.transform;
        thisGobj = this.gameObject;
        isActive = false;

        thisTrans.SetParent(parent);
        thisGobj.SetActive(false);
    }
}
