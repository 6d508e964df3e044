/*
 * Restarts the Spring animation from its first frame on one of three animators, one public method
 * per animator. The array needs at least three entries.
 */
using UnityEngine;

//미라 소환스킬 스킬 설명용 스크립트

public class Description_Skill_Summon : MonoBehaviour
{
    [SerializeField] Animator[] mummyAnims;

    public void MummySpring_0()
    {
        mummyAnims[0].Play(AnimHash.Spring, 0, 0);
    }
    public void MummySpring_1()
    {
        mummyAnims[1].Play(AnimHash.Spring, 0, 0);
    }
    public void MummySpring_2()
    {
        mummyAnims[2].Play(AnimHash.Spring, 0, 0);
    }
}
