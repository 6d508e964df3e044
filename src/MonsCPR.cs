/*
 * Collects stats for each monster from its prefab and rates it with a combat power value. GetAll
 * reads GO_State from each prefab and adds the length of the clip named Hit0 from the child Inner
 * Animator to the attack interval. It stores an MData under the monster index and keeps the first
 * entry when an index repeats.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsCPR : MonoBehaviour
{
    public Dictionary<int, MData> mItem = new Dictionary<int, MData>();

    public void GetAll(GetMonsData _GMD)
    {
        int Count = _GMD.Item.Length;

        for (int i = 0; i < Count; i++)
        {
            GO_State go = _GMD.Item[i].prefab.GetComponent<GO_State>();

            AnimationClip[] animClips = go.transform.Find("Inner").GetComponent<Animator>().runtimeAnimatorController.animationClips;

            float attSpeed = go.AttSpeed;

            for (int k = 0; k < animClips.Length; k++)
            {
                if(animClips[k].name == "Hit0")
                {
                    // Only the first Hit0 clip counts; with none, the base AttSpeed is used.
                    attSpeed += animClips[k].length;
                    break;
                }
            }

            if (!mItem.ContainsKey(_GMD.Item[i].idx))
                mItem.Add(_GMD.Item[i].idx, new MData(_GMD.Item[i].idx, go.Hp, go.Att, attSpeed));
        }
    }
}

[System.Serializable]
public class MData
{
    public int MonsIdx;
    public int HP;
    public int Att;
    public float AttSpeed;

    /// <summary>
    /// Multiplier applied in GetCP; it stays 1 until SetPlusCPR changes it.
    /// </summary>
    public float PlusCPR;

    public MData(int _monsidx, int _hp, int _att, float _AttSpeed)
    {
        MonsIdx = _monsidx;
        HP = _hp;
        Att = _att;
        AttSpeed = _AttSpeed;

        PlusCPR = 1f;
    }

    public int GetDPS()
    {
        // The float quotient is truncated to int.
        return (int)(Att / AttSpeed);
    }

    public void SetPlusCPR(float _cpr)
    {
        PlusCPR = _cpr;
    }

    public int GetCP()
    {
        float hpPart = HP / 12f;
        float dpsPart = 120f / GetDPS();

        // Equals HP*DPS/1440*25, truncated, then scaled by PlusCPR and truncated again. Example:
        // HP 1200, Att 60 and AttSpeed 1.5 give DPS 40, then 100/3*25 = 833 at PlusCPR 1. A DPS of
        // 0 makes dpsPart infinite and the result 0.
        return (int)((int)((hpPart / dpsPart) * 25f) * PlusCPR);
    }
}
