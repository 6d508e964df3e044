/*
 * Shows a character's buff visuals. Init or SetScale applies one uniform scale to every transform
 * in allTrans. Play and Stop switch a ParticleType's visual on or off: heal uses a particle
 * system, the force and speed buffs toggle objects, and the shield toggles an object and its
 * animator, which HitShield also drives. Types with no case are ignored.
 */
using UnityEngine;

public class GO_CharEffect : MonoBehaviour
{
    [SerializeField]
    Transform[] allTrans;

    [SerializeField]
    ParticleSystem HealParticle;
    [SerializeField]
    GameObject ForceBuffGobj;
    [SerializeField]
    GameObject SpeedBuffGobj;
    [SerializeField]
    GameObject ShieldGobj;

    [SerializeField]
    ParticleSystem forceBuff2;
    [SerializeField]
    ParticleSystem SpeedBuff2;
    [SerializeField]
    Animator shieldAnim;

    [SerializeField]
    Transform InnerTrans;

	public void Awake ()
     {
		
	}

    public void Init(float _scale)
    {
        SetScale(_scale);
    }

    public void SetScale(float _size)
    {
        for (int i = 0; i < allTrans.Length; i++)
        {
            allTrans[i].localScale = new Vector3(_size, _size, _size);
        }
    }

    public void Play(ParticleType _type)
    {
        switch (_type)
        {
            case ParticleType.Heal:
                HealParticle.Play();
                break;
            case ParticleType.ForceBuff:
                // Sets the buff's second particle to play at 3x speed before the object is turned
                // on; the speed buff uses 4x.
                forceBuff2.playbackSpeed = 3f;
                ForceBuffGobj.SetActive(true);
                break;
            case ParticleType.MoveSpeedBuff:
                SpeedBuff2.playbackSpeed = 4f;
                SpeedBuffGobj.SetActive(true);
                break;
            case ParticleType.Shield:
                ShieldGobj.SetActive(true);
                // Restarts Show from frame 0 on every Play, even when the shield is already
                // visible.
                shieldAnim.Play(AnimHash.Show, 0, 0f);
                break;
        }
    }

    public void Stop(ParticleType _type)
    {
        switch (_type)
        {
            case ParticleType.Heal:
                // Stop followed by Clear also removes particles already emitted, so the heal glow
                // vanishes at once.
                HealParticle.Stop();
                HealParticle.Clear();
                break;
            case ParticleType.ForceBuff:
                ForceBuffGobj.SetActive(false);
                break;
            case ParticleType.MoveSpeedBuff:
                SpeedBuffGobj.SetActive(false);
                break;
            case ParticleType.Shield:
                ShieldGobj.SetActive(false);
                break;
        }
    }

    public void HitShield()
    {
        shieldAnim.Play(AnimHash.Hit0, 0, 0f);
    }
}
