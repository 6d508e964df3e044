/*
 * Plays lobby particle effects at a given world position: level-up, gift, and one effect per grade
 * when a hat is won from the slot machine. Each method moves its particle system to the position
 * before calling Play, so the effect appears where the caller asked.
 */
using UnityEngine;
using UnityEngine.UI;

public class LUI_Effects : MonoSingleton<LUI_Effects> {

    [SerializeField] private ParticleSystem LevelupEffects;
    [SerializeField] private ParticleSystem GiftEffects;
    [SerializeField] private ParticleSystem SlotGetEffect_Special;
    [SerializeField] private ParticleSystem SlotGetEffect_Unique;
    [SerializeField] private ParticleSystem SlotGetEffect_Legend;

    /// <summary>
    /// 레벨업
    /// </summary>
    public void Play_Levelup(Vector3 _pos)
    {
        LevelupEffects.transform.position = _pos;
        LevelupEffects.Play();
    }
    /// <summary>
    /// 선물 이펙트
    /// </summary>
    public void Play_Gift(Vector3 _pos)
    {
        GiftEffects.transform.position = _pos;
        GiftEffects.Play();
    }
    public void Play_SlotGet(Vector3 _pos, CustomizeGrade _grade)
    {
        // Only Spacial, Unique and Legend have effects; Base and any other grade play nothing.
        switch(_grade)
        {
            case CustomizeGrade.Spacial:
                SlotGetEffect_Special.transform.position = _pos;
                SlotGetEffect_Special.Play();
                break;
            case CustomizeGrade.Unique:
                SlotGetEffect_Unique.transform.position = _pos;
                SlotGetEffect_Unique.Play();
                break;
            case CustomizeGrade.Legend:
                SlotGetEffect_Legend.transform.position = _pos;
                SlotGetEffect_Legend.Play();
                break;
        }
    }
}
