/*
 * Declares a component whose only public method does nothing.
 */
using UnityEngine;

//미라 소환스킬 스킬 설명용 스크립트
public class Description_Skill_Summon_Char : MonoBehaviour
{
    public void CommonAnimStop()
    {
    }
}
