/*
 * Each instance holds one attack's settings for a character and turns them into damage. Init binds
 * the character and its animator. StartAnimation plays the clip and records where the target stood
 * at wind-up. HighImpact runs later, at the hit frame, and acts on that recorded position: it
 * strikes in melee or in an area, or it fires straight, arcing or direct projectiles. It then adds
 * mana and plays the hit or miss sound. DealTarget applies damage, knockback and chance-based
 * slows to each struck target. The order must be Init, then StartAnimation, then HighImpact.
 */
using UnityEngine;

[System.Serializable]
public class GO_CharacterAction
{
    //========External============
    public GO_Character thisGoChar;
    public GO_ActionType type;
    public GO_AnimationType animType;
    public Vector2 StaringPoint;

    public int Projectiles;                 //무기 생성 묶음 갯수
    public int Var0;                        // 무기 관통(달인 빔) , 무기 각도차(단궁 이중 발사) , 넉백(메이집사) 
    public int SoundIdx;
    public int MissSoundIdx;
    public float DmgRatio;
    public float SplashArea;                //히어로 다중 타겟 적중 범위 | 고블린 엘리트의 폭발모션은 플레이타여의 히트 타이밍에 실행된다.
    public bool CenterSplash;               // 중심 다중타겟 ( 고블린 엘리트 )
    public float KnockBack;                 // 적 넉백 포스

    /// <summary>
    /// Caps how many colliders one area strike can collect; when more enemies overlap the circle,
    /// the rest are not hit.
    /// </summary>
    private const int maxAreaCheck = 8;     //최대 타겟 검출 가능 수
    /// <summary>
    /// Reused buffer for OverlapCircleNonAlloc, so area strikes allocate nothing; entries past the
    /// returned count are stale and are never read.
    /// </summary>
    private Collider2D[] cols = new Collider2D[maxAreaCheck]; //범위 타격 시 인식 할 적들이 들어가 있는 배열
    /// <summary>
    /// Fixed offsets around the target for the extra arcing shots that Var0 adds; HighImpact picks
    /// among these 8 by index.
    /// </summary>
    Vector2[] randPos = new Vector2[] 
    {
        new Vector2(1, 1) , new Vector2(-1, 1),
        new Vector2(1, -1) , new Vector2(-1, -1),
        new Vector2(0, 1.3f) , new Vector2(0, -1.3f),
        new Vector2(1.3f, 0) , new Vector2(-1.3f, 0)
    };

    /// <summary>
    /// The defaults give a plain melee action on the Hit0 clip, with no projectiles, no damage
    /// bonus and no splash.
    /// </summary>
    public GO_CharacterAction()
    {
        type = GO_ActionType.Melee;
        animType = GO_AnimationType.Hit0;
        StaringPoint = Vector2.zero;
        Projectiles = 0;
        DmgRatio = 0;
        SplashArea = 0;
    }

    /// <summary>
    /// 해당 정보의 캐릭터 바인딩
    /// </summary>
    /// <param name="_goChar"></param>
    public void Init(GO_Character _goChar)
    {
        thisGoChar = _goChar;
        // The animator is cached here, so StartAnimation fails until Init has run.
        goAnim = thisGoChar.innerAnim;
    }

    /// <summary>
    /// Starts the attack and takes a snapshot of the target position; HighImpact later reads that
    /// snapshot.
    /// </summary>
    public void StartAnimation()
    {
        switch (animType)
        {
            case GO_AnimationType.Hit0: goAnim.Play(AnimHash.Hit0); break;
            case GO_AnimationType.Hit1: goAnim.Play(AnimHash.Hit1); break;
            case GO_AnimationType.Hit2: goAnim.Play(AnimHash.Hit2); break;
            case GO_AnimationType.Skill0: goAnim.Play(AnimHash.Skill0); break;
            case GO_AnimationType.Skill1: goAnim.Play(AnimHash.Skill1); break;
            case GO_AnimationType.Skill2: goAnim.Play(AnimHash.Skill2); break;
        }

        switch (type)
        {
            case GO_ActionType.Melee: break;
            case GO_ActionType.Ranged: break;
            case GO_ActionType.RangedParabola: break;
        }

        // A zero position marks "no target". HighImpact treats it as no attack and returns false
        // right away.
        if (thisGoChar.targetGO == null || thisGoChar.targetGO.isActive == false)
        {
            fristTargetPosition = Vector2.zero;
        }
        else
        {
            fristTargetPosition = thisGoChar.targetGO.thisTrans.position;
        }

        // Centre splash always aims at the attacker's own position, even with no target, so the
        // zero check above does not stop it.
        if (CenterSplash)
        {
            fristTargetPosition = thisGoChar.thisTrans.position;
        }

        // 보스 다중 타겟 경고 . 
        if (thisGoChar.CharType == GO_CharType.MonBoss && SplashArea > 0.5f)
        {
            // A warning marker is shown only for boss actions with a splash radius over 0.5,
            // centred where the strike will land.
            MonoSingleton<WarningManager>.instance.GetItem().Show(fristTargetPosition, SplashArea, 1f);
        }
    }

    /// <summary>
    /// Animator taken from the bound character in Init.
    /// </summary>
    private Animator goAnim;

    /// <summary>
    /// 실제 타격을 가함. 애니메이션 이벤트로 호출 된다.
    /// </summary>
    /// <returns></returns>
    public bool HighImpact()
    {
        // Stays true unless a melee strike finds nothing. A missed projectile still counts as a
        // hit here, because the projectile deals damage on its own later.
        bool isHit = true;  //이 액션이 유효한가를 체크. 
        // No snapshot was taken at wind-up, so the method returns with no sound and no mana gain.
        if (fristTargetPosition == Vector2.zero)
        {
            return false;
        }
        //타겟을 잃은 상태이면 첫 페이즈때의 타겟을 또잡는다.
        bool isTargetLost = false;
        Vector2 targetPostion;

        // If the target died or was released after wind-up, the shot goes to the snapshot position
        // instead.
        if (thisGoChar.targetGO == null || thisGoChar.targetGO.isActive == false)
        {
            // 타겟을 잃은상태, 타겟을 잃으면, 본진 파괴를 한다. 처음 준 타겟에. 혹은 타겟이 플레이어라면 누군지 특정할 수 없다.
            isTargetLost = true;
            targetPostion = fristTargetPosition;
        }
        else
        {
            // 파라볼라의 경우는 조금더 정밀도를 올려줌
            if (type == GO_ActionType.RangedParabola)
            {
                targetPostion = thisGoChar.targetGO.thisTrans.position;
                // Adds twice the attacker's own nav-agent velocity to the aim point for arcing
                // shots.
                targetPostion += thisGoChar.polyNavAgent.velocity * 2;
            }
            else
            {
                targetPostion = thisGoChar.targetGO.thisTrans.position;
            }
        }

        // Example: Att 100 with DmgRatio 0.5 gives 100 + 50 = 150. The cast truncates, so Att 7
        // with ratio 0.5 gives 10.
        int totalDmg = thisGoChar.go_State.Att;
        if (DmgRatio != 0)
        {
            totalDmg += (int)(totalDmg * DmgRatio);
        }

        switch (type)
        {
            case GO_ActionType.Melee:
                // A melee hit needs a live target. Returning here skips the sound and the mana
                // gain.
                if (isTargetLost)
                {
                    // 타겟을 잃은경우엔 타격 무시
                    return false;
                }

                // 300% 에 대한 예외처리
                if (SplashArea > 0f)
                {
                    // The position is refreshed at the hit frame, so a centre splash follows the
                    // attacker if it moved during the wind-up.
                    if (CenterSplash)
                    {
                        fristTargetPosition = thisGoChar.thisTrans.position;
                    }
                    // Collects up to 8 colliders on the enemy layer inside the circle. Each one
                    // must carry a GO component, because DealTarget reads it directly.
                    int Cols = Physics2D.OverlapCircleNonAlloc(
                        fristTargetPosition,
                        SplashArea,
                        cols,
                        thisGoChar.WatchLayer_Enemy);
                    for (int i = 0; i < Cols; i++)
                    {
                        DealTarget(cols[i].GetComponent<GO>(), totalDmg);
                    }
                    // Area melee counts as a miss only when the circle catches no enemy.
                    if (Cols <= 0)
                    {
                        isHit = false;
                    }
                }
                else if (GO_Calculator.CheckInRange(thisGoChar, thisGoChar.targetGO, GO_Condition.Battle))
                {
                    // Single-target melee lands only if the target is still in battle range at the
                    // hit frame.
                    DealTarget(thisGoChar.targetGO, totalDmg);
                }
                else
                {
                    isHit = false;
                }

                // Only Var0 value 1 triggers an extra area effect, with radius SplashArea × 1.15.
                // It runs whether or not the strike landed.
                switch (Var0)
                {
                    case 1: // 각성 패시브
                        MonoSingleton<PassvieSkillManager>.instance.SnowExplosion(thisGoChar, SplashArea * 1.15f, 2.5f);
                        break;
                }

                break;

            case GO_ActionType.Ranged:

                Vector2 staringPoint = thisGoChar.thisTrans.position;
                // The spawn offset is mirrored in x when the character faces left. At position
                // (3,1) with StaringPoint (0.5,0.2), facing right gives (3.5,1.2) and facing left
                // gives (2.5,1.2).
                if (thisGoChar.isRight)
                {
                    staringPoint = new Vector2(staringPoint.x + StaringPoint.x, staringPoint.y + StaringPoint.y);
                }
                else
                {
                    staringPoint = new Vector2(staringPoint.x - StaringPoint.x, staringPoint.y + StaringPoint.y);
                }
                MonoSingleton<ActionManager>.instance.GetStraight().Fire(
                    staringPoint,
                    targetPostion,
                    thisGoChar,
                    totalDmg,
                    Projectiles,
                    KnockBack);

                if (Var0 > 0)
                {
                    // Side shots are spread by a quarter of the firing distance, with 0.6 as the
                    // minimum. A distance of 2 gives 0.5, which is raised to 0.6.
                    float radius = Vector2.Distance(targetPostion, staringPoint) * 0.25f;
                    if (radius < 0.6f)
                        radius = 0.6f;

                    // Aim direction scaled to the spread radius. Rotating it ±90° and adding it to
                    // the target gives points beside the target.
                    Vector2 multiPivot = (targetPostion - staringPoint).normalized * radius;
                    // A random start side, flipped before each shot. This makes the extra shots
                    // alternate sides.
                    bool right = Random.Range(0f, 1f) < 0.5f ? true : false;
                    for (int i = 1; i <= Var0; i++)
                    {
                        right = !right;
                        Vector2 changedTargetPostion = multiPivot;

                        // Example: start (0,0) and target (10,0) give radius 2.5 and pivot
                        // (2.5,0). The right turn aims at (10,2.5) and the left turn at (10,-2.5).
                        // Three extra shots would go to one side twice.
                        if (right)
                        {
                            changedTargetPostion = new Vector2(
                                targetPostion.x - changedTargetPostion.y,
                                targetPostion.y + changedTargetPostion.x
                                );
                        }
                        else
                        {
                            changedTargetPostion = new Vector2(
                               targetPostion.x + changedTargetPostion.y,
                               targetPostion.y - changedTargetPostion.x
                               );
                        }

                        MonoSingleton<ActionManager>.instance.GetStraight().Fire(
                        staringPoint,
                        changedTargetPostion,
                        thisGoChar,
                        totalDmg,
                        Projectiles,
                        KnockBack);
                    }
                }

                break;

            case GO_ActionType.RangedParabola:
                Vector2 staringPoint2 = thisGoChar.thisTrans.position;
                if (thisGoChar.isRight)
                {
                    staringPoint2 = new Vector2(staringPoint2.x + StaringPoint.x, staringPoint2.y + StaringPoint.y);
                }
                else
                {
                    staringPoint2 = new Vector2(staringPoint2.x - StaringPoint.x, staringPoint2.y + StaringPoint.y);
                }
                // The main arcing shot is fired before any extras, with the same damage,
                // projectile count and knockback.
                MonoSingleton<ActionManager>.instance.GetParabola().Fire(
                    staringPoint2,
                    targetPostion,
                    thisGoChar,
                    totalDmg,
                    Projectiles,
                    KnockBack);

                if (Var0 > 0)
                {
                    // Index -1 marks a slot that has not been chosen yet; the loop below fills
                    // every slot.
                    int[] ItemIndexes = new int[Var0];
                    for (int i = 0; i < Var0; i++)
                    {
                        ItemIndexes[i] = -1;
                    }

                    for (int i = 0; i < Var0; i++)
                    {
                        if (i == 0)
                        {
                            ItemIndexes[i] = UnityEngine.Random.Range(0, randPos.Length);
                        }
                        else
                        {
                            ItemIndexes[i] = UnityEngine.Random.Range(0, randPos.Length);

                            // The new index is compared with earlier ones. On the first match it
                            // is drawn again once and the check stops there.
                            for (int j = 0; j < i; j++)
                            {
                                if (ItemIndexes[i] == ItemIndexes[j])
                                {
                                    ItemIndexes[i] = UnityEngine.Random.Range(0, randPos.Length);
                                    break;
                                }
                            }
                        }

                    }

                    // Each extra shot lands at the target plus one of the fixed offsets, so it is
                    // at most 1.3 units away in x or y.
                    for (int i = 0; i < Var0; i++)
                    {
                        MonoSingleton<ActionManager>.instance.GetParabola().Fire(
                        staringPoint2,
                        targetPostion + randPos[ItemIndexes[i]],
                        thisGoChar,
                        totalDmg,
                        Projectiles,
                        KnockBack);
                    }
                }

                break;

            case GO_ActionType.Direct:
                // A direct action takes no spawn point and no knockback; only the target position
                // and damage are passed.
                MonoSingleton<ActionManager>.instance.GetDirect().Fire(
                    targetPostion,
                    thisGoChar,
                    totalDmg,
                    Projectiles);
                break;
        }

		// Mana is gained only on hits, by MpPerAtt each time.
		if (isHit) {
			thisGoChar.go_State.Mp += thisGoChar.go_State.MpPerAtt;
		}

        if (isHit)
        {
            SoundManager.instance.PlayWithPitch(SoundIdx);
        }
        else
        {

            SoundManager.instance.PlayWithPitch(MissSoundIdx);
        }

        return isHit;
    }

    /// <summary>
    /// Applies one landed strike to a single target: damage first, then knockback and the
    /// chance-based slow.
    /// </summary>
    private void DealTarget(GO _go, int _deal)
    {
        _go.go_State.ReceiveDamage(thisGoChar, _deal);

        if (KnockBack > 0)
        {
            // Knockback pushes straight away from the attacker's current position.
            Vector2 direction = (_go.thisTrans.position - thisGoChar.thisTrans.position).normalized;
            _go.AddForce(direction, KnockBack, 0.2f);
        }

        // 50stage 이후 슬로우 스킬
        switch (thisGoChar.specialOption)
        {
            // Each strike rolls on its own, so Slow_5 slows about 1 hit in 20. The target must
            // have a _GoChar component.
            case SpecialOption.Slow_5:
                if (Random.Range(0f, 1f) < 0.05f)
                {
                    _go._GoChar.SetSlow(0.7f, 1f);
                }
                break;

            case SpecialOption.Slow_10:
                if (Random.Range(0f, 1f) < 0.10f)
                {
                    _go._GoChar.SetSlow(0.7f, 1f);
                }
                break;
        }
    }

    /// <summary>
    /// Set in StartAnimation and overwritten in HighImpact for centre splash. Vector2.zero means
    /// "no target".
    /// </summary>
    private Vector2 fristTargetPosition;
}
