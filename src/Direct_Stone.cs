/*
 * A stone that a trap (OBJ_DropStone, or a cell of OBJ_PatternArea) drops from the sky. Play
 * remembers the trap and lets the stone fall onto the point after the delay. On impact it puts
 * out dust, shakes the camera and hits every life within 0.75 units, the trap's watch radius and
 * half a pattern cell, for the trap's attack.
 */
using UnityEngine;

public class Direct_Stone : SkyDrop
{
    const float areaSize = 0.75f;
    const int watchCount = 15;

    Collider2D[] cols = new Collider2D[watchCount];
    GO source;

    public void Play(GO _source, Vector3 _pos, float _delay = 0f)
    {
        source = _source;
        Drop(_pos, _delay);
    }

    public override void EndFunc()
    {
        SoundManager.instance.PlayOneShot(8);
        MonoSingleton<DropDustManager>.instance.GetItem().Show(thisTrans.position, 1f);
        MonoSingleton<CameraManager>.instance.shake(false, 0.05f, 0.05f, 0.95f);

        int count = Physics2D.OverlapCircleNonAlloc(thisTrans.position, areaSize, cols, LayerMasks.Life_All);
        for (int i = 0; i < count; i++)
        {
            cols[i].GetComponent<GO>().go_State.ReceiveDamage(source, source.go_State.Att, 1, 0f);
        }
    }
}
