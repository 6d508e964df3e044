/*
 * Plays a one-shot up-and-down display move. Reset shows the object idle at orgPos with the inner
 * and effect objects hidden. StartAnim plays "Up". EndUp then reveals the inner object, jumps it
 * to nextPos and plays "Down".
 */
using UnityEngine;

public class Description_Skill_Teleport_Char : MonoBehaviour
{
    [SerializeField]
    Vector3 orgPos;
    [SerializeField]
    Vector3 nextPos;

    [SerializeField]
    Animator thisAnim;
    [SerializeField]
    GameObject innerGobj;
    [SerializeField]
    GameObject effectGobj;

    [SerializeField]
    Transform thisTrans;

    public void Reset()
    {
        gameObject.SetActive(true);
        innerGobj.SetActive(false);
        effectGobj.SetActive(false);
        thisAnim.Play("Idle", 0, 0f);
        thisTrans.localPosition = orgPos;
    }

    public void StartAnim()
    {
        thisAnim.Play("Up", 0, 0f);
    }

    public void EndUp()
    {
        innerGobj.SetActive(true);
        effectGobj.SetActive(false);

        thisTrans.localPosition = nextPos;

        thisAnim.Play("Down", 0, 0f);
    }

}
