/*
 * Builds and resets the bonus room that a resumed run moves into. The first SetupPlace call parses
 * the serialized XML, registers the map under index 999 and fills it through StageManager's
 * loaders; later calls only reset its objects. SetObject re-arms the prisons, opens one exit
 * linked back to the saved door or pipe, and fills a random set of distinct item boxes from the
 * saved skills and the passed item. The serialized int fields are keys into map.objItem, and a
 * bomb is triggered 1.5 seconds after each setup.
 */
using System.Xml;
using UnityEngine;

public class SecretPlace : MonoSingleton<SecretPlace>
{
    public const int MapIdx = 999;
    [SerializeField]
    string mapData;
    [SerializeField]
    int SavePrison;
    [SerializeField]
    int BonusPrison;
    [SerializeField]
    int DoorTop;
    [SerializeField]
    int DoorBot;
    [SerializeField]
    int DoorLeft;
    [SerializeField]
    int DoorRight;
    [SerializeField]
    int[] BoxItems;
    [SerializeField]
    int Bomb;

    public Map map = null;
    public bool isMaked = false;

    public void SetupPlace(ItemType _itemType, int howBonus = 0)
    {
        // isMaked keeps the room from being parsed and registered again; later visits go straight
        // to SetObject.
        if (isMaked)
        {
            SetObject(_itemType, howBonus);
        }
        else
        {
            CreateSecretPlace(_itemType, howBonus);
        }
        
        MonoSingleton<GameManager>.instance.isEndGame = false;
        MonoSingleton<GameOverManager>.instance.Hide();

        map.Show();
        MonoSingleton<HeroManager>.instance.StartChecking();
        MonoSingleton<GestureManager>.instance.SetChecking(true);
        // Invoke finds PlayBomb by its name, so renaming that method silently stops the delayed
        // bomb.
        Invoke("PlayBomb", 1.5f);
    }

    public void CreateSecretPlace(ItemType _itemType, int howBonus = 0)
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(mapData);
        var root = doc.SelectSingleNode("Map");

        // The room always uses index 999 and a fixed camera position and size.
        map.Index = MapIdx;
        map.isFixedCamara = true;
        map.fixedCamaraPos = new Vector2(15, 1);
        map.fixedCamaraSize = 8.8f;
        MonoSingleton<StageManager>.instance.map.Add(map.Index, map);
        int index = GameSetting.Now_Concept * 100;

        // Each section under the Map node is passed to the matching StageManager loader, so the
        // XML must contain Tile, Object, Char, NavPoly and Event nodes.
        MonoSingleton<StageManager>.instance.Set_Tile(map, root.SelectSingleNode("Tile"));
        MonoSingleton<StageManager>.instance.Set_Object(map, root.SelectSingleNode("Object"), index, 0);
        MonoSingleton<StageManager>.instance.Set_CharGroup(map, root.SelectSingleNode("Char"));
        MonoSingleton<StageManager>.instance.Set_Nav(map, root.SelectSingleNode("NavPoly"));
        MonoSingleton<StageManager>.instance.Set_Event(map, root.SelectSingleNode("Event"), true);

        SetObject(_itemType, howBonus);

        isMaked = true;
    }

    void PlayBomb()
    {
        OBJ_Bomb bomb = map.objItem[Bomb].GetComponent<OBJ_Bomb>();
        bomb.RelayGame(bomb.eState);
        bomb.SetState(EventObjState.Active);
    }

    public void SetObject(ItemType _itemType, int howBonus)
    {
        // The save prison is always re-armed as a Relay prison. The bonus prison is armed with
        // howBonus prisoners only when howBonus is positive; otherwise it is set Inactive.
        map.objItem[SavePrison].GetComponent<OBJ_Prison>().RelayGame(EventObjState.On);
        map.objItem[SavePrison].GetComponent<OBJ_Prison>().pType = PrisonType.Relay;
        map.objItem[SavePrison].GetComponent<OBJ_Prison>().SetState(EventObjState.On);

        OBJ_Prison bonusPrison = map.objItem[BonusPrison].GetComponent<OBJ_Prison>();
        if (0 < howBonus)
        {
            bonusPrison.RelayGame(EventObjState.On);
            bonusPrison.pType = PrisonType.Bonus;
            bonusPrison.outPrisoner = howBonus;
            bonusPrison.SetState(EventObjState.On);
            bonusPrison.thisGobj.SetActive(true);
        }
        else
        {
            bonusPrison.SetState(EventObjState.Inactive);
        }
        // All four exits are hidden first, then exactly one is picked, linked back and set Active.
        map.objItem[DoorBot].gameObject.SetActive(false);
        map.objItem[DoorRight].gameObject.SetActive(false);
        map.objItem[DoorTop].gameObject.SetActive(false);
        map.objItem[DoorLeft].gameObject.SetActive(false);

        int tmpOutAngle = Random.Range(0, 4);

        // With a saved door, its angle 0..3 selects the bottom, right, top or left exit, which is
        // then linked to that door. Without one, a random 0..3 maps in the order bottom, left,
        // right, top, and the exit is linked to the saved pipe.
        if (MonoSingleton<SavePoint>.instance.OutDoor != null)
        {
            switch (MonoSingleton<SavePoint>.instance.OutDoor.GetAngle())
            {
                case 0: tmpOutAngle = DoorBot; break;
                case 1: tmpOutAngle = DoorRight; break;
                case 2: tmpOutAngle = DoorTop; break;
                case 3: tmpOutAngle = DoorLeft; break;
            }
            map.objItem[tmpOutAngle].GetComponent<OBJ_Door>().SetState(EventObjState.Off);
            map.objItem[tmpOutAngle].GetComponent<OBJ_Door>().connectDoor = MonoSingleton<SavePoint>.instance.OutDoor;
        }
        else
        {
            switch (tmpOutAngle)
            {
                case 0: tmpOutAngle = DoorBot; break;
                case 1: tmpOutAngle = DoorLeft; break;
                case 2: tmpOutAngle = DoorRight; break;
                case 3: tmpOutAngle = DoorTop; break;
            }
            map.objItem[tmpOutAngle].GetComponent<OBJ_Door>().SetState(EventObjState.Off);
            map.objItem[tmpOutAngle].GetComponent<OBJ_Door>().connectPipe = MonoSingleton<SavePoint>.instance.OutPipe;
        }
        map.objItem[tmpOutAngle].GetComponent<OBJ_Door>().SetState(EventObjState.Active);

        for (int i = 0; i < BoxItems.Length; i++)
        {
            // Every box is reset to Inactive first, so boxes from an earlier visit do not carry
            // over.
            map.objItem[BoxItems[i]].GetComponent<OBJ_ItemBox>().SetState(EventObjState.Inactive);
        }

        // The integer Random.Range excludes 7, so 4 to 6 boxes are used, plus one more when an
        // item is passed.
        int setCount = Random.Range(4, 7);
        if (ItemType.None != _itemType)
        {
            setCount++;
        }
        int[] setBox = new int[setCount];
        for (int i = 0; i < setCount; i++)
        {
            setBox[i] = -1;
        }
        int arryIdx = 0;
        // Draws random keys until setCount distinct ones are found; a repeated key is simply
        // redrawn, so BoxItems must hold at least setCount different keys.
        while (arryIdx < setCount)
        {
            int random = Random.Range(0, BoxItems.Length);

            bool isOrg = true;
            for (int i = 0; i < setCount; i++)
            {
                if (setBox[i] == BoxItems[random])
                {
                    isOrg = false;
                    break;
                }
            }

            if (isOrg)
            {
                setBox[arryIdx] = BoxItems[random];
            }
            else
            {
                continue;
            }
            arryIdx++;
        }

        for (int i = 0; i < setCount; i++)
        {
            OBJ_ItemBox item = map.objItem[setBox[i]].GetComponent<OBJ_ItemBox>();
            // The first SkillsManager.MaxCount boxes get the saved skills, and a slot whose skill
            // is None keeps its previous content. Slot 3, if it is not a skill slot, gets item
            // type 3. The last slot gets the passed item when there is one, and the rest get item
            // type 2.
            if (i < SkillsManager.MaxCount)
            {
                if (MonoSingleton<SavePoint>.instance.skills[i] != SkillName.None)
                {
                    item.SetSkillItem(MonoSingleton<SavePoint>.instance.skills[i]);
                }
            }
            else if (i == 3)
            {
                item.ItemType = 3;
            }
            else if (_itemType != ItemType.None && i == setCount - 1)
            {
                item.SetItemType(_itemType);
            }
            else
            {
                item.ItemType = 2;
            }

            item.eState = EventObjState.Active;
            item.RelayGame(EventObjState.On);
            item.gameObject.SetActive(true);
        }
    }
}
