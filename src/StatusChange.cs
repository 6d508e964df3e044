/*
 * A value-type slot for one timed effect on a unit. Init applies the effect to the unit's GO_State
 * at once and records its type, value and duration. Dispel undoes the effect by type and marks the
 * slot free. Counter effects such as stun add one and remove one, so overlapping effects stay in
 * force until each is dispelled.
 */
using UnityEngine;

public struct StatusChange {
    public bool isUse;
    public float Duration;
    public float TmpFloat;
    public StatusChangeType Type;
    public float Value;
    private bool isMultiply;

    /// <summary>
    /// The argument is ignored; it only lets a struct constructor set isMultiply to true, where the
    /// default struct value would leave it false.
    /// </summary>
    public StatusChange(bool a) {
        isUse = false;
        Duration = 0;
        TmpFloat = 0;
        Type = StatusChangeType.Attack;
        Value = 0;
        isMultiply = true;
    }

    public void Init(GO_State _goState, float _duration, StatusChangeType _type, float _value, bool _isMultiply = true) {
        isUse = true;
        Duration = _duration;
        Value = _value;
        Type = _type;
        isMultiply = _isMultiply;

        switch (_type) {
            case StatusChangeType.ForceBuff:
            case StatusChangeType.Attack:
                // With multiplying on, _value is a factor: ORG_Att 100 and 1.2 give Value 20,
                // which is added to Att. Otherwise _value is added as it is.
                if (isMultiply)
                    Value = _goState.ORG_Att * (_value - 1.0f);
                _goState.Att += (int)Value;
                break;
            case StatusChangeType.MoveSpeed:
                // Speed is scaled by the factor, so 1.5 on speed 4 gives 6.
                float temp = _goState.thisChar.MoveSpeedModify(_goState.MoveSpeed + (_goState.MoveSpeed * (_value - 1.0f)));
                break;
            case StatusChangeType.Shield:
                _goState.thisChar.isShield += (int)Value;
                break;
            case StatusChangeType.Slow:
                // Slow also slows the unit's animation and tints its sprites.
                _goState.thisChar.innerAnim.speed = _value;
                _goState.thisGO.go_Sprites.OnceChangeColor(new Color(98f / 255f, 203f / 255f, 1f, 1f), false, false);
                _goState.thisChar.MoveSpeedModify(_goState.MoveSpeed * _value);
                break;
            case StatusChangeType.MoveSlow:
                _goState.thisChar.MoveSpeedModify(_goState.MoveSpeed * _value);
                break;
            case StatusChangeType.Immovable:
                _goState.thisChar.isImmovable++;
                break;
            case StatusChangeType.Stun:
                _goState.thisChar.isImmovable++;
                _goState.thisChar.isStun++;
                break;
            case StatusChangeType.Poison:
                _goState.thisChar.isPoisoned++;
                break;
        }
    }

    public void Dispel(GO_State _goState) {
        switch(Type) {
            case StatusChangeType.ForceBuff:
                // Both attack cases set Att straight back to ORG_Att rather than subtracting
                // Value.
                _goState.Att = _goState.ORG_Att;
                _goState.thisChar.SetBackEffect_ForceBuff();
                break;
            case StatusChangeType.Attack:
                _goState.Att = _goState.ORG_Att;
                break;
            case StatusChangeType.MoveSpeed:
                _goState.thisChar.MoveSpeedModify(_goState.MoveSpeed);
                _goState.thisChar.SetBackEffect_MoveSpeed();
                break;
            case StatusChangeType.Shield:
                _goState.thisChar.SetBackEffect_Shield();
                // The shield count goes back to zero rather than down by this effect's amount.
                _goState.thisChar.isShield = 0;
                break;
            case StatusChangeType.Slow:
                _goState.thisChar.innerAnim.speed = 1f;
                _goState.thisGO.go_Sprites.OnceChangeColor(Color.white, false, false);
                _goState.thisChar.MoveSpeedModify(_goState.MoveSpeed);
                break;
            case StatusChangeType.MoveSlow:
                _goState.thisChar.MoveSpeedModify(_goState.MoveSpeed);
                break;
            case StatusChangeType.Immovable:
                _goState.thisChar.isImmovable--;
                break;
            case StatusChangeType.Stun:
                _goState.thisChar.isImmovable--;
                _goState.thisChar.isStun--;
                break;
            case StatusChangeType.Poison:
                _goState.thisChar.isPoisoned--;
                break;
        }

        // Resetting Type and isUse frees the slot for reuse.
        Type = StatusChangeType.None;
        isUse = false;
        Duration = 0f;
    }
}
