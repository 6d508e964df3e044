/*
 * Pools magnet pickups for drops. Awake builds pools by game type: Unlimited gets 120 souls, any
 * other type gets 200 coins and 30 items, and both get 3 gifts, so only the pools for the type set
 * at Awake exist. Each getter returns the first slot that is unused or was shown over 120 s ago,
 * and otherwise returns slot 0. DropCoin and DropSoul split an amount into several pickups.
 * AllReset hides every pool built for the current type.
 */
using System;
using UnityEngine;

public class GameItemManager : MonoSingleton<GameItemManager>
{
    [SerializeField]
    GameObject prefab_coin;
    [SerializeField]
    GameObject prefab_item;
    [SerializeField]
    GameObject prefab_gift;

    

    [SerializeField]
    GameObject prefab_soul;

    const int maxCoinCount = 200;
    MagentCoin[] Coins;

    const int maxItemCount = 30;
    MagentItem[] Items;



    /// <summary>
    /// Seconds after showTime when an in-use pickup may be taken again by a getter.
    /// </summary>
    const float maxTime = 120;

    const int maxSoulCount = 120;
    MagentSoul[] Souls;


    private const int maxGiftCount = 3;
    MagentGift[] Gifts = new MagentGift[maxGiftCount];

    private void Awake()
    {
        switch (GameSetting.gameType)
        {
            case GameType.Unlimited:
                Souls = new MagentSoul[maxSoulCount];
                for (int i = 0; i < maxSoulCount; i++)
                {
                    Souls[i] = Instantiate(prefab_soul).GetComponent<MagentSoul>();
                    Souls[i].Init(transform);
                }
                break;
            case GameType.Base:
            default:
                Coins = new MagentCoin[maxCoinCount];
                Items = new MagentItem[maxItemCount];
                for (int i = 0; i < maxCoinCount; i++)
                {
                    Coins[i] = Instantiate(prefab_coin).GetComponent<MagentCoin>();
                    Coins[i].Init(transform);
                }
                for (int i = 0; i < maxItemCount; i++)
                {
                    Items[i] = Instantiate(prefab_item).GetComponent<MagentItem>();
                    Items[i].Init(transform);
                }
                break;
        }

        for (int i = 0; i < maxGiftCount; i++)
        {
            Gifts[i] = Instantiate(prefab_gift).GetComponent<MagentGift>();
            Gifts[i].Init(transform);
        }
    }

    public MagentCoin GetCoin()
    {
        for (int i = 0; i < maxCoinCount; i++)
        {
            if (!Coins[i].isUse)
            {
                return Coins[i];
            }
            else if (Coins[i].showTime + maxTime < Time.time)
            {
                return Coins[i];
            }
        }
        // Every coin is in use and was shown recently, so slot 0 is handed out again.
        return Coins[0];
    }

    public MagentGift GetGift()
    {
        for (int i = 0; i < maxGiftCount; i++)
        {
            if (!Gifts[i].isUse)
            {
                return Gifts[i];
            }

            else if (Gifts[i].showTime + maxTime < Time.time)
            {
                return Gifts[i];
            }

        }

        return Gifts[0];
    }

    public MagentSoul GetSoul()
    {
        for (int i = 0; i < maxSoulCount; i++)
        {
            if (!Souls[i].isUse)
            {
                return Souls[i];
            }

            else if (Souls[i].showTime + maxTime < Time.time)
            {
                return Souls[i];
            }

        }

        return Souls[0];
    }

    public void DropCoin(int Amont, Vector3 _pos)
    {
        // Splits Amont into tens, fives and ones without changing the total. For 100: 4 tens leave
        // 60, a factor of 0.12 gives 7 fives leaving 25, and 25 ones follow, making 36 coins worth
        // 100. Zero or negative amounts drop nothing.
        int count = (int)(Amont * 0.04f);
        if (count > 0)
        {
            Amont -= count * 10;
            for (int i = 0; i < count; i++)
            {
                GetCoin().Show(_pos, CoinType.Ten);
            }
        }

        // UnityEngine.Random is named in full because using System also brings in System.Random.
        // The count of fives is 10–17% of what remains, so the fives take at most 85% of its
        // value.
        count = (int)(Amont * UnityEngine.Random.Range(0.1f, 0.17f));
        if (count > 0)
        {
            Amont -= count * 5;
            for (int i = 0; i < count; i++)
            {
                GetCoin().Show(_pos, CoinType.Five);
            }
        }

        for (int i = 0; i < Amont; i++)
        {
            GetCoin().Show(_pos, CoinType.One);
        }

    }

    public void DropSoul(int Amont, Vector3 _pos)
    {
        // Peels off the largest chunk DivSoul allows until nothing remains, so 87 becomes souls of
        // 50, 25, 10, 1 and 1.
        while (Amont > 0)
        {
            int Div = DivSoul(Amont);
            Amont -= Div;
            GetSoul().Show(_pos, Div);
        }
    }

    int DivSoul(int Amont)
    {
        // For any positive Amont the steps 50, 25, 10, 5, 3 and 1 never exceed it, so DropSoul
        // ends at exactly 0.
        if (Amont >= 50)
            return 50;
        if (Amont >= 25)
            return 25;
        if (Amont >= 10)
            return 10;
        if (Amont >= 5)
            return 5;
        if (Amont >= 3)
            return 3;

        return 1;
    }

    public MagentItem GetItem(ItemType _type)
    {
        for (int i = 0; i < maxItemCount; i++)
        {
            if (!Items[i].isUse)
            {
                // The type is set on whichever slot is returned, including a reclaimed or fallback
                // one.
                Items[i].SetChangeType(_type);
                return Items[i];
            }
            else if (Items[i].showTime + maxTime < Time.time)
            {
                Items[i].SetChangeType(_type);
                return Items[i];
            }
        }

        Items[0].SetChangeType(_type);
        return Items[0];
    }

    public void AllReset()
    {
        // Hides only the pools Awake built for this game type; gifts always exist and are hidden
        // too.
        switch (GameSetting.gameType)
        {
            case GameType.Unlimited:
                for (int i = 0; i < maxSoulCount; i++)
                {
                    Souls[i].Hide();
                }
                break;
            case GameType.Base:
            default:
                for (int i = 0; i < maxCoinCount; i++)
                {
                    Coins[i].Hide();
                }
                for (int i = 0; i < maxItemCount; i++)
                {
                    Items[i].Hide();
                }
                break;
        }

        for (int i = 0; i < maxGiftCount; i++)
        {
            Gifts[i].Hide();
        }
    }

}
