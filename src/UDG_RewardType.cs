/*
 * One endless-dungeon reward: the floor that unlocks it, and the currency and amount it pays.
 */

[System.Serializable]
public struct UDG_RewardType
{
    public int Floor;
    public RewardType type;
    public int Value;
}
