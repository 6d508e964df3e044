/*
 * Parses the level XML held in GameSetting.mapXmlData into rooms keyed by their idx, and fills
 * each room with tiles, objects, monster groups and a navigation polygon. Event links are added in
 * a second pass, after every room's objects exist. The per-room builders write into the Map's own
 * collections: objItem, monsGroupItem, eventConnect and polyNav. Set_CharGroup also adds to the
 * shared GameSetting.SumGold, which SettingStage later divides the stage's drop gold by. Normal
 * play then shows the starting room and sets the per-monster gold range. Unlimited mode sends
 * BoxTrigger and SecretZone objects to UnlimitedData as spawn and monster points instead of
 * spawning them.
 */
using System.Xml;
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// One scene-wide instance through MonoSingleton, like the other managers it calls. It owns every
/// room built from the level data.
/// </summary>
public class StageManager : MonoSingleton<StageManager>
{
    /// <summary>
    /// Keyed by each room's idx attribute, not by its position in the XML. A repeated idx makes
    /// Dictionary.Add throw inside SetMap. NowMap and Set_StartingPoint look rooms up here, so an
    /// idx they ask for must have been built.
    /// </summary>
    public Dictionary<int, Map> map = new Dictionary<int, Map>();

    /// <summary>
    /// Instantiated once per room, and the instance must carry a Map component.
    /// </summary>
    [SerializeField] private GameObject mapPrefab;
    /// <summary>
    /// Used only for tiles whose m and s attributes are both zero; the instance must carry
    /// TileItem.
    /// </summary>
    [SerializeField] private GameObject tilePrefab;
    /// <summary>
    /// Used for any tile with a nonzero m or s; the instance must carry TileItem2.
    /// </summary>
    [SerializeField] private GameObject tilePrefab2;
    /// <summary>
    /// Instantiated once per monster group under the room's monsTrans; the instance must carry
    /// MonsGroup.
    /// </summary>
    public GameObject monsGroupPrefab;

    /// <summary>
    /// Kept as a field and reused, so each SettingStage call replaces its contents through LoadXml.
    /// </summary>
    XmlDocument loadDoc = new XmlDocument();

    /// <summary>
    /// 맵제목 마우스 오버시 해당하는 스테이지 보상 견적숫치 계산용
    /// </summary>
    public int clearTempCount;
    /// <summary>
    /// 이전 까지 해당 챕터 클리어 수 계산용
    /// </summary>
    public int prevClearStageCount;
    /// <summary>
    /// 맵 클리어 비율 계산용
    /// </summary>
    public int monsAllCount;
    /// <summary>
    /// 사용된 맵의 개수
    /// </summary>
    int RoomCount;

    /// <summary>
    /// The stage is built only when level text is present. The BGM and hiding the loading screen
    /// happen either way, so a missing level leaves a visible but empty scene.
    /// </summary>
    private void Awake()
    {
        if (GameSetting.mapXmlData != null)
            SettingStage();
        else
            Debug.Log("Xml data is Null");

        SoundManager.instance.PlayBGM_Concept();
        Loading.instance.Hide();
    }

    void Test()
    {
        MonoSingleton<VictoryManager>.instance.Show();
    }

    /// <summary>
    /// Room count used as the denominator of the clear percentage. When SavePoint's RelayUse is
    /// above zero, one room is left out; for example, 6 rooms with RelayUse 1 gives 5.
    /// </summary>
    public int AllCountMap()
    {
        if (MonoSingleton<SavePoint>.instance.RelayUse > 0)
            return map.Count - 1;
        else
            return map.Count;
    }

    /// <summary>
    /// Divides in floating point, scales to 100 and truncates toward zero; for example, 2 cleared
    /// of 3 gives 66.67, returned as 66. prevClearStageCount is never assigned in this class, so
    /// its value must come from outside.
    /// </summary>
    public int GetClearPercent()
    {
        return (int)(((float)prevClearStageCount / (float)AllCountMap()) * 100.0f);
    }

    /// <summary>
    /// Throws KeyNotFoundException if no room with the idx in GameSetting.nowMap was built.
    /// </summary>
    public Map NowMap()
    {
        return map[GameSetting.nowMap];
    }

    /// <summary>
    /// XmlData 를 바탕으로 게임씬 초기화
    /// </summary>
    public void SettingStage()
    {
        GameSetting.SetCustomLvd();

        // Malformed text makes LoadXml throw XmlException before any room is built.
        loadDoc.LoadXml(GameSetting.mapXmlData);
        // SelectSingleNode returns null when there is no Root element, and the next line would
        // then fail with NullReferenceException.
        XmlNode xmlNode = loadDoc.SelectSingleNode("Root");

        RoomCount = xmlNode.ChildNodes.Count;

        // The tile data is set up from Root's concept attribute before the first room loop,
        // because Set_Tile runs inside that loop.
        LoadTileData.Init(int.Parse(xmlNode.Attributes["concept"].Value));

        // First pass: each room is fully built (tiles, objects, groups, navigation) before any
        // event is read.
        for (int i = 0; i < RoomCount; i++)
        {
            SetMap(xmlNode.ChildNodes[i]);
        }

        // Walks the same children in the same order. Each call finds its room by idx in map, so
        // every room must have come through the first pass.
        for (int i = 0; i < RoomCount; i++)
        {
            SetGroupEvent(xmlNode.ChildNodes[i]);
        }

        // Only Normal gets a starting point and a gold range; every other gameType, Unlimited
        // included, takes the else branch.
        if (GameSetting.gameType == GameType.Normal)
        {
            Set_StartingPoint(xmlNode);

            // 스테이지 드랍골드 이상 몬스터를 잡을 수 있게 범위 수정
            int sumGold = LevelDesing.GetStageDropGold(GameSetting.Now_ChapterIdx, GameSetting.Now_StageIdx, GameSetting.StageCPR);
            // SumGold holds the member count of gold-dropping groups added up in Set_CharGroup,
            // and this class only ever adds to it. Example: 1000 stage gold over 40 members is 25
            // per monster, giving a minimum of 20 and a maximum of 31 (31.25 truncated).
            GameSetting.MinMonsGetGold = (int)(sumGold / GameSetting.SumGold * 0.8f);
            GameSetting.MaxMonsGetGold = (int)(sumGold / GameSetting.SumGold * 1.25f);

            // Both branches set the same number of skill slots.
            MonoSingleton<SkillsManager>.instance.SetSkillBlank(3);
        }
        else
        {
            // Called after both room passes, so SetUnlimitedObject has already stored the spawn
            // and monster points of every room in UnlimitedData.
            MonoSingleton<UDG_UInfo>.instance.Init();
            MonoSingleton<SkillsManager>.instance.SetSkillBlank(3);

            // The camera Y offset is set only outside Normal play.
            MonoSingleton<CameraManager>.instance.SetYPos(-1.5f);
        }
    }
    /// <summary>
    /// Creates the Map instance, parents it through Init to this manager's transform, and registers
    /// it under its idx before any builder runs.
    /// </summary>
    void SetMap(XmlNode xmlNode)
    {
        int idx = int.Parse(xmlNode.Attributes["idx"].Value);
        map.Add(idx, Instantiate(mapPrefab).GetComponent<Map>());
        map[idx].Init(transform, idx);

        // Stays 0 when RT cannot be read; roomType is only used in Unlimited mode.
        int roomType = 0;

        // The empty catch absorbs any missing or unparsable fix, x, y, s or RT. RT is read last,
        // so a room with no fix attribute throws first and always keeps roomType 0. The same
        // happens when fix is 1 but x, y or s is missing.
        try
        {
            // 카메라 Fix 방이벤트
            if (int.Parse(xmlNode.Attributes["fix"].Value) == 1)
            {
                map[idx].isFixedCamara = true;
                map[idx].fixedCamaraPos = new Vector2(float.Parse(xmlNode.Attributes["x"].Value, CultureInfo.InvariantCulture), float.Parse(xmlNode.Attributes["y"].Value, CultureInfo.InvariantCulture));
                map[idx].fixedCamaraSize = float.Parse(xmlNode.Attributes["s"].Value, CultureInfo.InvariantCulture);
            }

            roomType = int.Parse(xmlNode.Attributes["RT"].Value);
        }
        catch
        {
        }

        // Each builder needs its child node. When the node is absent, SelectSingleNode gives null
        // and the builder throws on reading ChildNodes.
        Set_Tile(map[idx], xmlNode.SelectSingleNode("Tile"));
        Set_Object(map[idx], xmlNode.SelectSingleNode("Object"), 0, roomType);
        Set_CharGroup(map[idx], xmlNode.SelectSingleNode("Char"));
        Set_Nav(map[idx], xmlNode.SelectSingleNode("NavPoly"));
    }

    /// <summary>
    /// 이벤트세팅은 다른맵의 오브젝트도 참조하니 맵 초기화 이후 실행해야함
    /// </summary>
    /// <param name="xmlNode"></param>
    public void SetGroupEvent(XmlNode xmlNode)
    {
        // The idx must match a room already registered by SetMap.
        int idx = int.Parse(xmlNode.Attributes["idx"].Value);
        Set_Event(map[idx], xmlNode.SelectSingleNode("Event"));
    }

    public void Set_Tile(Map _map, XmlNode _xml)
    {
        // Each tile node must have integer t, m and s attributes and float x and y attributes. Any
        // missing one throws.
        int num = _xml.ChildNodes.Count;
        for (int i = 0; i < num; i++)
        {
            int tileType = int.Parse(_xml.ChildNodes[i].Attributes["t"].Value);
            int moudingType = int.Parse(_xml.ChildNodes[i].Attributes["m"].Value);
            int moudingType2 = int.Parse(_xml.ChildNodes[i].Attributes["s"].Value);

            float posX = float.Parse(_xml.ChildNodes[i].Attributes["x"].Value, CultureInfo.InvariantCulture);
            float posY = float.Parse(_xml.ChildNodes[i].Attributes["y"].Value, CultureInfo.InvariantCulture);

            // Example: m=0 and s=0 makes a plain TileItem; m=0 and s=2 goes to TileItem2.
            if( moudingType == 0 && moudingType2 == 0)
                Instantiate(tilePrefab).GetComponent<TileItem>().Init(_map.tileTrans, new Vector2(posX, posY), tileType);
            else
            {
                TileItem2 tile = Instantiate(tilePrefab2).GetComponent<TileItem2>();
                tile.Init(_map.tileTrans, new Vector2(posX, posY), tileType);
                // Both values go through SetMouding, m first and then s; what the second call does
                // after the first is up to TileItem2.
                tile.SetMouding(moudingType);
                tile.SetMouding(moudingType2);
            }
        }
    }

    /// <summary>
    /// _plusIdx is added to every type id before the GetObjData lookup. _roomType is passed on only
    /// to the Unlimited start point.
    /// </summary>
    public void Set_Object(Map _map, XmlNode _xml, int _plusIdx = 0, int _roomType = 0)
    {
        int num = _xml.ChildNodes.Count;
        for (int i = 0; i < num; i++)
        {
            XmlNode xmlNode = _xml.ChildNodes[i];

            // This idx is the key that events and the starting point use. A repeated idx within
            // one room makes objItem.Add throw.
            int idx = int.Parse(xmlNode.Attributes["idx"].Value);
            int type = int.Parse(xmlNode.Attributes["t"].Value) + _plusIdx;

            int angle = int.Parse(xmlNode.Attributes["a"].Value);

            float posX = float.Parse(xmlNode.Attributes["x"].Value, CultureInfo.InvariantCulture);
            float posY = float.Parse(xmlNode.Attributes["y"].Value, CultureInfo.InvariantCulture);

            // Null for objects without an Attr child. Only the cases below that read it depend on
            // it.
            XmlNode attrXml = xmlNode.SelectSingleNode("Attr");

            ObjClass oClass = GetObjData.instance.GetItem(type).oClass;
            // In Unlimited mode, BoxTrigger and SecretZone are recorded in UnlimitedData and
            // skipped entirely: no instance is made and no objItem entry is added. All other
            // classes fall through.
            if (GameSetting.gameType == GameType.Unlimited) if (SetUnlimitedObject(oClass, _map, attrXml, _roomType, new Vector2(posX, posY))) continue;

            // Every object is spawned and added to objItem before the switch, so even the None
            // class and unknown classes get a positioned, rotated ObjItem.
            _map.objItem.Add(idx, Instantiate(GetObjData.instance.GetItem(type).prefab, _map.objTrans).GetComponent<ObjItem>());
            _map.objItem[idx].Init(new Vector2(posX, posY), angle);

            // Each case fetches the component for its class and passes in the Attr values it
            // needs. The prefab must carry that component, or GetComponent returns null and the
            // Init call throws.
            switch (oClass)
            {
                case ObjClass.None:
                    break;

                // Gate_Bothend, like None, gets no setup beyond ObjItem.Init.
                case ObjClass.Gate_Bothend:
                    break;

                case ObjClass.Gate_Clear:
                    // Gets the room index as well as the object idx.
                    _map.objItem[idx].GetComponent<OBJ_EndPoint>().Init(_map.Index, idx);
                    break;

                case ObjClass.Gate:
                    // Throughout the switch, an object counts as active only when it has no atv
                    // attribute; the value is never read, so atv="1" still means inactive. Doors
                    // and pipes also receive the room index.
                    _map.objItem[idx].GetComponent<OBJ_Door>().
                        Init(_map.Index, idx, xmlNode.Attributes["atv"] == null ? true : false,
                            int.Parse(attrXml.Attributes["on"].Value),
                            int.Parse(attrXml.Attributes["cm"].Value),
                            int.Parse(attrXml.Attributes["ci"].Value));
                    break;

                case ObjClass.Pipe:
                    _map.objItem[idx].GetComponent<OBJ_Pipe>().
                        Init(_map.Index, idx, xmlNode.Attributes["atv"] == null ? true : false,
                            int.Parse(attrXml.Attributes["cm"].Value),
                            int.Parse(attrXml.Attributes["ci"].Value));
                    break;

                case ObjClass.Switch_Push:
                    _map.objItem[idx].GetComponent<OBJ_Switch_Push>().
                        Init(idx, xmlNode.Attributes["atv"] == null ? true : false,
                            int.Parse(attrXml.Attributes["on"].Value));
                    break;

                case ObjClass.FloorRune:
                    _map.objItem[idx].GetComponent<OBJ_FloorRune>().
                    Init(idx, xmlNode.Attributes["atv"] == null ? true : false,
                        int.Parse(attrXml.Attributes["on"].Value));
                    break;

                case ObjClass.Prison:
                    // All arguments are evaluated before Init runs, so a missing f or s throws
                    // before any call. The catch then makes the only Init call, with f set to 0
                    // and s set to null. sp and pb are still required there, and an error in them
                    // escapes the catch.
                    try
                    {
                        _map.objItem[idx].GetComponent<OBJ_Prison>().
                            Init(idx, xmlNode.Attributes["atv"] == null ? true : false,
                                int.Parse(attrXml.Attributes["sp"].Value),
                                int.Parse(attrXml.Attributes["pb"].Value),
                                int.Parse(attrXml.Attributes["f"].Value),
                                attrXml.Attributes["s"].Value);
                    }
                    catch
                    {
                        _map.objItem[idx].GetComponent<OBJ_Prison>().
                            Init(idx, xmlNode.Attributes["atv"] == null ? true : false,
                                int.Parse(attrXml.Attributes["sp"].Value),
                                int.Parse(attrXml.Attributes["pb"].Value),
                                0,
                                null);
                    }
                    break;

                case ObjClass.Block_Toggle:
                    _map.objItem[idx].GetComponent<OBJ_ToggleBlock>().
                    Init(idx, xmlNode.Attributes["atv"] == null ? true : false,
                        int.Parse(attrXml.Attributes["on"].Value));
                    break;

                case ObjClass.BoxTrigger:
                    // A missing a attribute falls back to an angle argument of 0; sx and sy are
                    // still required in both calls.
                    try
                    {
                        _map.objItem[idx].GetComponent<OBJ_BoxTrigger>().
                            Init(idx, xmlNode.Attributes["atv"] == null ? true : false,
                                float.Parse(attrXml.Attributes["sx"].Value, CultureInfo.InvariantCulture),
                                float.Parse(attrXml.Attributes["sy"].Value, CultureInfo.InvariantCulture),
                                int.Parse(attrXml.Attributes["a"].Value));
                    }
                    catch
                    {
                        _map.objItem[idx].GetComponent<OBJ_BoxTrigger>().
                            Init(idx, xmlNode.Attributes["atv"] == null ? true : false,
                                float.Parse(attrXml.Attributes["sx"].Value, CultureInfo.InvariantCulture),
                                float.Parse(attrXml.Attributes["sy"].Value, CultureInfo.InvariantCulture),
                                0);
                    }
                    break;

                case ObjClass.SecretZone:
                    // Spawned only in Normal play; Unlimited mode never reaches this case for
                    // SecretZone.
                    _map.objItem[idx].GetComponent<OBJ_SecretZone>().
                    Init(idx, xmlNode.Attributes["atv"] == null ? true : false,
                        float.Parse(attrXml.Attributes["sx"].Value, CultureInfo.InvariantCulture),
                        float.Parse(attrXml.Attributes["sy"].Value, CultureInfo.InvariantCulture));
                    break;

                case ObjClass.Timer:
                    _map.objItem[idx].GetComponent<OBJ_Timer>().
                    Init(idx, xmlNode.Attributes["atv"] == null ? true : false,
                        float.Parse(attrXml.Attributes["tm"].Value, CultureInfo.InvariantCulture));
                    break;

                case ObjClass.CountDown:
                    _map.objItem[idx].GetComponent<OBJ_CountDown>().
                    Init(idx, xmlNode.Attributes["atv"] == null ? true : false,
                        float.Parse(attrXml.Attributes["tm"].Value, CultureInfo.InvariantCulture));
                    break;

                case ObjClass.UI_Touch:
                    _map.objItem[idx].GetComponent<OBJ_UI_Touch>().
                    Init(idx, xmlNode.Attributes["atv"] == null ? true : false,
                        int.Parse(attrXml.Attributes["tw"].Value),
                        int.Parse(attrXml.Attributes["tc"].Value));
                    break;

                case ObjClass.UI_Skill:
                    _map.objItem[idx].GetComponent<OBJ_UI_Skill>().
                    Init(idx, xmlNode.Attributes["atv"] == null ? true : false,
                        int.Parse(attrXml.Attributes["sk"].Value),
                        int.Parse(attrXml.Attributes["tc"].Value));
                    break;

                case ObjClass.UI_Drag:
                    _map.objItem[idx].GetComponent<OBJ_UI_Drag>().
                    Init(idx, xmlNode.Attributes["atv"] == null ? true : false,
                        attrXml.SelectSingleNode("Move"),
                        int.Parse(attrXml.Attributes["tc"].Value));
                    break;

                case ObjClass.Effect_Event:
                    _map.objItem[idx].GetComponent<OBJ_Effect_Event>().
                    Init(idx, xmlNode.Attributes["atv"] == null ? true : false,
                        int.Parse(attrXml.Attributes["on"].Value),
                        int.Parse(attrXml.Attributes["tc"].Value),
                        int.Parse(attrXml.Attributes["sc"].Value));
                    break;

                case ObjClass.UI_StopText:
                    // Takes no atv flag, unlike its neighbours.
                    _map.objItem[idx].GetComponent<OBJ_UI_StopText>().
                    Init(idx,
                        int.Parse(attrXml.Attributes["on"].Value),
                        int.Parse(attrXml.Attributes["tc"].Value));
                    break;

                case ObjClass.Trap_Floor:
                    // Here sx and sy are parsed as integers, so a fractional value such as 2.5
                    // throws FormatException. BoxTrigger and SecretZone read the same names as
                    // floats.
                    _map.objItem[idx].GetComponent<OBJ_Trap_Floor>().
                    Init(idx, xmlNode.Attributes["atv"] == null ? true : false,
                        int.Parse(attrXml.Attributes["on"].Value),
                        int.Parse(attrXml.Attributes["sx"].Value),
                        int.Parse(attrXml.Attributes["sy"].Value),
                        float.Parse(attrXml.Attributes["sd"].Value, CultureInfo.InvariantCulture),
                        float.Parse(attrXml.Attributes["dt"].Value, CultureInfo.InvariantCulture),
                        float.Parse(attrXml.Attributes["ut"].Value, CultureInfo.InvariantCulture));
                    break;

                case ObjClass.Weight_Stone:
                    _map.objItem[idx].GetComponent<OBJ_Weight_Stone>().
                    Init(idx, xmlNode.Attributes["atv"] == null ? true : false);
                    break;

                case ObjClass.Stone:
                    _map.objItem[idx].GetComponent<OBJ_Stone>().
                    Init(idx, xmlNode.Attributes["atv"] == null ? true : false);
                    break;

                case ObjClass.Switch_Toggle:
                    _map.objItem[idx].GetComponent<OBJ_Switch_Toggle>().
                    Init(idx, xmlNode.Attributes["atv"] == null ? true : false,
                        int.Parse(attrXml.Attributes["on"].Value));
                    break;

                case ObjClass.Block_Thorn:
                    // once and circle map 0 to false and any other integer to true. Move is passed
                    // as the raw XML node.
                    _map.objItem[idx].GetComponent<OBJ_BlockThorn>().
                    Init(idx, xmlNode.Attributes["atv"] == null ? true : false,
                        int.Parse(attrXml.Attributes["on"].Value),
                        attrXml.SelectSingleNode("Move"),
                        float.Parse(attrXml.Attributes["tm"].Value, CultureInfo.InvariantCulture),
                        float.Parse(attrXml.Attributes["speed"].Value, CultureInfo.InvariantCulture),
                        int.Parse(attrXml.Attributes["once"].Value) == 0 ? false : true,
                        int.Parse(attrXml.Attributes["circle"].Value) == 0 ? false : true);
                    break;

                case ObjClass.GameClear:
                    _map.objItem[idx].GetComponent<OBJ_GameClear>().
                    Init(idx, xmlNode.Attributes["atv"] == null ? true : false);
                    break;

                case ObjClass.ItemBox:
                    _map.objItem[idx].GetComponent<OBJ_ItemBox>().
                    Init(idx, xmlNode.Attributes["atv"] == null ? true : false,
                        int.Parse(attrXml.Attributes["t"].Value));
                    break;

                case ObjClass.ItemBoxHigh:
                    _map.objItem[idx].GetComponent<OBJ_ItemBoxHigh>().
                    Init(idx, xmlNode.Attributes["atv"] == null ? true : false,
                        int.Parse(attrXml.Attributes["t"].Value));
                    break;

                case ObjClass.ItemBronze:
                    _map.objItem[idx].GetComponent<OBJ_BronzeItem>().
                    Init(idx, xmlNode.Attributes["atv"] == null ? true : false,
                        int.Parse(attrXml.Attributes["t"].Value),
                        float.Parse(attrXml.Attributes["d"].Value, CultureInfo.InvariantCulture));
                    break;

                case ObjClass.Text:
                    _map.objItem[idx].GetComponent<OBJ_Text>().
                        Init(idx, xmlNode.Attributes["atv"] == null ? true : false,
                            int.Parse(attrXml.Attributes["t"].Value),
                            int.Parse(attrXml.Attributes["a"].Value),
                            float.Parse(attrXml.Attributes["s"].Value, CultureInfo.InvariantCulture));
                    break;

                case ObjClass.Mine:
                    _map.objItem[idx].GetComponent<OBJ_Mine>().
                    Init(idx, xmlNode.Attributes["atv"] == null ? true : false,
                        int.Parse(attrXml.Attributes["on"].Value),
                        float.Parse(attrXml.Attributes["t"].Value, CultureInfo.InvariantCulture));
                    break;

                case ObjClass.Bomb:
                    _map.objItem[idx].GetComponent<OBJ_Bomb>().
                        Init(idx, xmlNode.Attributes["atv"] == null ? true : false,
                            int.Parse(attrXml.Attributes["on"].Value));
                    break;

                case ObjClass.PatternArea:
                    _map.objItem[idx].GetComponent<OBJ_PatternArea>().
                        Init(idx, xmlNode.Attributes["atv"] == null ? true : false,
                            int.Parse(attrXml.Attributes["n"].Value),
                            int.Parse(attrXml.Attributes["a"].Value),
                            int.Parse(attrXml.Attributes["d"].Value),
                            int.Parse(attrXml.Attributes["x"].Value),
                            int.Parse(attrXml.Attributes["y"].Value));
                    break;

                case ObjClass.WindWall:
                    _map.objItem[idx].GetComponent<OBJ_WindWall>().
                        Init(idx, xmlNode.Attributes["atv"] == null ? true : false,
                            int.Parse(attrXml.Attributes["on"].Value),
                            float.Parse(attrXml.Attributes["f"].Value, CultureInfo.InvariantCulture),
                            float.Parse(attrXml.Attributes["w"].Value, CultureInfo.InvariantCulture),
                            int.Parse(attrXml.Attributes["p"].Value));
                    break;

                case ObjClass.Jumping:

                    _map.objItem[idx].GetComponent<OBJ_Jumping>().Init
                        (
                        idx,
                        xmlNode.Attributes["atv"] == null ? true : false,
                        float.Parse(attrXml.Attributes["a"].Value, CultureInfo.InvariantCulture)
                        );
                    break;

                case ObjClass.While:
                    // A missing or bad r falls back to 0. t and tt are required in both calls.
                    try
                    {
                        _map.objItem[idx].GetComponent<OBJ_While>().Init
                            (
                            idx,
                            xmlNode.Attributes["atv"] == null ? true : false,
                            float.Parse(attrXml.Attributes["t"].Value, CultureInfo.InvariantCulture),
                            float.Parse(attrXml.Attributes["tt"].Value, CultureInfo.InvariantCulture),
                            int.Parse(attrXml.Attributes["r"].Value)
                            );
                    }
                    catch
                    {
                        _map.objItem[idx].GetComponent<OBJ_While>().Init
                        (
                        idx,
                        xmlNode.Attributes["atv"] == null ? true : false,
                        float.Parse(attrXml.Attributes["t"].Value, CultureInfo.InvariantCulture),
                        float.Parse(attrXml.Attributes["tt"].Value, CultureInfo.InvariantCulture),
                        0
                        );
                    }
                    break;

                case ObjClass.CameraFixed:
                    // The camera-fixed and cannon objects take no atv flag.
                    _map.objItem[idx].GetComponent<Obj_CameraFixed>().Init
                        (
                        idx,
                        int.Parse(attrXml.Attributes["on"].Value),
                        float.Parse(attrXml.Attributes["s"].Value, CultureInfo.InvariantCulture)
                        );
                    break;

                case ObjClass.Cannon:
                    _map.objItem[idx].GetComponent<OBJ_Cannon>().Init(
                        idx,
                        int.Parse(attrXml.Attributes["on"].Value),
                        float.Parse(attrXml.Attributes["d"].Value, CultureInfo.InvariantCulture),
                        float.Parse(attrXml.Attributes["s"].Value, CultureInfo.InvariantCulture));
                    break;

                case ObjClass.FireWheel:
                    _map.objItem[idx].GetComponent<OBJ_FireWheel>().Init(
                        idx,
                        xmlNode.Attributes["atv"] == null ? true : false,
                        int.Parse(attrXml.Attributes["on"].Value),
                        int.Parse(attrXml.Attributes["s"].Value),
                        int.Parse(attrXml.Attributes["a"].Value),
                        float.Parse(attrXml.Attributes["t"].Value, CultureInfo.InvariantCulture),
                        int.Parse(attrXml.Attributes["dir"].Value));
                    break;

                // Both move-group classes share one component and the same attributes.
                case ObjClass.MoveGroup_Thorn:
                case ObjClass.MoveGroup_Block:
                    _map.objItem[idx].GetComponent<OBJ_MoveGroup>().
                    Init(idx, xmlNode.Attributes["atv"] == null ? true : false,
                        int.Parse(attrXml.Attributes["on"].Value),
                        attrXml.SelectSingleNode("Move"),
                        attrXml.SelectSingleNode("Item"),
                        float.Parse(attrXml.Attributes["tm"].Value, CultureInfo.InvariantCulture),
                        float.Parse(attrXml.Attributes["speed"].Value, CultureInfo.InvariantCulture),
                        int.Parse(attrXml.Attributes["once"].Value) == 0 ? false : true,
                        int.Parse(attrXml.Attributes["circle"].Value) == 0 ? false : true);
                    break;

                case ObjClass.FloorERune:
                    _map.objItem[idx].GetComponent<OBJ_ERune>().
                    Init(idx, xmlNode.Attributes["atv"] == null ? true : false,
                        attrXml.SelectSingleNode("Item"),
                        float.Parse(attrXml.Attributes["t"].Value, CultureInfo.InvariantCulture));
                    break;

                case ObjClass.StarSwitch:
                    // A missing or bad t falls back to 5.
                    try
                    {
                        _map.objItem[idx].GetComponent<OBJ_StarSwitch>().Init(
                        idx,
                        float.Parse(attrXml.Attributes["t"].Value, CultureInfo.InvariantCulture));
                    }
                    catch
                    {
                        _map.objItem[idx].GetComponent<OBJ_StarSwitch>().Init(
                        idx,
                        5);
                    }
                    break;

                case ObjClass.SpiderWeb:
                    _map.objItem[idx].GetComponent<OBJ_SpiderWeb>().
                    Init(idx, xmlNode.Attributes["atv"] == null ? true : false,
                        int.Parse(attrXml.Attributes["x"].Value),
                        int.Parse(attrXml.Attributes["y"].Value));
                    break;

                case ObjClass.FireFloor:
                    _map.objItem[idx].GetComponent<OBJ_FireFloor>().Init(
                        idx,
                        xmlNode.Attributes["atv"] == null ? true : false,
                        int.Parse(attrXml.Attributes["on"].Value),
                        int.Parse(attrXml.Attributes["sx"].Value),
                        int.Parse(attrXml.Attributes["sy"].Value),
                        float.Parse(attrXml.Attributes["sd"].Value, CultureInfo.InvariantCulture),
                        float.Parse(attrXml.Attributes["dt"].Value, CultureInfo.InvariantCulture),
                        float.Parse(attrXml.Attributes["ut"].Value, CultureInfo.InvariantCulture));
                    break;

                case ObjClass.DropStone:
                    try
                    {
                        _map.objItem[idx].GetComponent<OBJ_DropStone>().Init
                            (
                            idx,
                            xmlNode.Attributes["atv"] == null ? true : false,
                            int.Parse(attrXml.Attributes["c"].Value),
                            float.Parse(attrXml.Attributes["r"].Value, CultureInfo.InvariantCulture)
                            );
                    }
                    catch
                    {
                        // c is still required in the fallback call.
                        _map.objItem[idx].GetComponent<OBJ_DropStone>().Init
                            (
                            idx,
                            xmlNode.Attributes["atv"] == null ? true : false,
                            int.Parse(attrXml.Attributes["c"].Value),
                            3 // r Default = 3
                            );
                    }
                    break;

                default:
                    // Unknown classes are only logged; the object created above stays in the room
                    // with its basic Init.
                    Debug.Log("추가 작업 요망 : " + GetObjData.instance.GetItem(type).oClass);
                    break;
            }
        }
    }

    /// <summary>
    /// Each group node needs idx, x, y, collabo, showeffect, guardarea, move and autostart. The lv,
    /// gold and rwd attributes are optional.
    /// </summary>
    public void Set_CharGroup(Map _map, XmlNode _xml)
    {
        int num = _xml.ChildNodes.Count;
        for (int i = 0; i < num; i++)
        {
            int idx = int.Parse(_xml.ChildNodes[i].Attributes["idx"].Value);
            float posX = float.Parse(_xml.ChildNodes[i].Attributes["x"].Value, CultureInfo.InvariantCulture);
            float posY = float.Parse(_xml.ChildNodes[i].Attributes["y"].Value, CultureInfo.InvariantCulture);
            // -1 is passed on when lv is absent.
            int lvVar = -1;

            if (_xml.ChildNodes[i].Attributes["lv"] != null)
            {
                lvVar = int.Parse(_xml.ChildNodes[i].Attributes["lv"].Value);
            }

            // Stays true when gold is absent. Only the exact text "0" turns it off.
            bool isGold = true;
            try
            {
                isGold = _xml.ChildNodes[i].Attributes["gold"].Value == "0" ? false : true;
            }
            catch
            {
            }

            bool isCollabo = _xml.ChildNodes[i].Attributes["collabo"].Value == "0" ? false : true;
            // Enum.Parse accepts a member name or a numeric string; an unknown name throws
            // ArgumentException.
            CharShowEffect showEffect = (CharShowEffect)System.Enum.Parse(typeof(CharShowEffect), _xml.ChildNodes[i].Attributes["showeffect"].Value);
            bool guardArea = _xml.ChildNodes[i].Attributes["guardarea"].Value == "0" ? false : true;
            float guardSize = 0;
            // guardsize is read only when guardarea is nonzero; otherwise 0 is passed.
            if (guardArea) guardSize = float.Parse(_xml.ChildNodes[i].Attributes["guardsize"].Value, CultureInfo.InvariantCulture);

            bool isMove = _xml.ChildNodes[i].Attributes["move"].Value == "0" ? false : true;
            // When the group does not move, moveonce, movecircle and sbtime are never read, and
            // the defaults true, true and 0.5 are passed.
            bool moveOnce = true;
            bool moveCircle = true;
            float beforeTime = 0.5f;
            if (isMove)
            {
                moveOnce = _xml.ChildNodes[i].Attributes["moveonce"].Value == "0" ? false : true;
                moveCircle = _xml.ChildNodes[i].Attributes["movecircle"].Value == "0" ? false : true;
                beforeTime = float.Parse(_xml.ChildNodes[i].Attributes["sbtime"].Value, CultureInfo.InvariantCulture);
            }
            bool isStart = _xml.ChildNodes[i].Attributes["autostart"].Value == "0" ? false : true;
            // A missing or bad rwd falls back to 1.
            int rewardType = 1;
            try
            {
                rewardType = int.Parse(_xml.ChildNodes[i].Attributes["rwd"].Value);
            }
            catch
            {
                rewardType = 1;
            }

            // A repeated group idx within one room makes monsGroupItem.Add throw.
            _map.monsGroupItem.Add(idx, Instantiate(monsGroupPrefab, _map.monsTrans).GetComponent<MonsGroup>());
            _map.monsGroupItem[idx].Init(_map.Index, idx, new Vector2(posX, posY), lvVar, isGold, isCollabo, showEffect, guardArea, guardSize, isMove, moveOnce, moveCircle, beforeTime, isStart, rewardType);
            if (isMove)
            {
                XmlNode Movexml = _xml.ChildNodes[i].SelectSingleNode("Move");
                int childNodeCount = Movexml.ChildNodes.Count;
                // The path starts at the group's own position, followed by its Move points.
                // Example: two Move children give [start, m1, m2].
                Vector2[] nodes = new Vector2[childNodeCount + 1];
                nodes[0] = new Vector2(posX, posY);
                for (int nnum = 1; nnum <= childNodeCount; nnum++)
                {
                    nodes[nnum] = new Vector2(float.Parse(Movexml.ChildNodes[nnum - 1].Attributes["x"].Value, CultureInfo.InvariantCulture), float.Parse(Movexml.ChildNodes[nnum - 1].Attributes["y"].Value, CultureInfo.InvariantCulture));
                }

                _map.monsGroupItem[idx].SetMoveNode(nodes);
            }
            // SetMembers runs only after SetCharXml has received the group's Char node.
            _map.monsGroupItem[idx].SetCharXml(_xml.ChildNodes[i].SelectSingleNode("Char"));
            _map.monsGroupItem[idx].SetMembers(false);
            // Reads isGoldDrop and MonsGroupMemCount from the group after SetMembers, not from the
            // local isGold. Example: gold groups of 3 and 5 plus a non-gold group of 4 raise
            // SumGold by 8.
            if (_map.monsGroupItem[idx].isGoldDrop) GameSetting.SumGold += _map.monsGroupItem[idx].MonsGroupMemCount;
        }
    }

    /// <summary>
    /// When _isSecretPlace is true, every m value is replaced by 999. SetGroupEvent always uses the
    /// default false.
    /// </summary>
    public void Set_Event(Map _map, XmlNode _xml, bool _isSecretPlace = false)
    {
        int num = _xml.ChildNodes.Count;
        for (int i = 0; i < num; i++)
        {
            int idx = int.Parse(_xml.ChildNodes[i].Attributes["idx"].Value);
            // A repeated event idx within one room throws. isand is passed to EventConnect as an
            // integer.
            _map.eventConnect.Add(idx, new EventConnect(int.Parse(_xml.ChildNodes[i].Attributes["isand"].Value)));

            {
                // Each event needs an Order child. Every entry carries t as an AllType name, m,
                // idx, and terms as an EventObjState name.
                XmlNode oderEvent = _xml.ChildNodes[i].SelectSingleNode("Order");
                int oderEvntCount = oderEvent.ChildNodes.Count;
                for (int o = 0; o < oderEvntCount; o++)
                {
                    _map.eventConnect[idx].AddOrder(
                        ((AllType)System.Enum.Parse(typeof(AllType), oderEvent.ChildNodes[o].Attributes["t"].Value)),
                        _isSecretPlace ? 999 : int.Parse(oderEvent.ChildNodes[o].Attributes["m"].Value),
                                    int.Parse(oderEvent.ChildNodes[o].Attributes["idx"].Value),
                                    ((EventObjState)System.Enum.Parse(typeof(EventObjState), oderEvent.ChildNodes[o].Attributes["terms"].Value)));
                }
            }

            {
                // Action entries have the same four attributes as Order entries and go through
                // AddAction the same way.
                XmlNode actionEvent = _xml.ChildNodes[i].SelectSingleNode("Action");
                int actionEvntCount = actionEvent.ChildNodes.Count;
                for (int a = 0; a < actionEvntCount; a++)
                {
                    _map.eventConnect[idx].AddAction(
                        ((AllType)System.Enum.Parse(typeof(AllType), actionEvent.ChildNodes[a].Attributes["t"].Value)),
                        _isSecretPlace ? 999 : int.Parse(actionEvent.ChildNodes[a].Attributes["m"].Value),
                                    int.Parse(actionEvent.ChildNodes[a].Attributes["idx"].Value),
                                    ((EventObjState)System.Enum.Parse(typeof(EventObjState), actionEvent.ChildNodes[a].Attributes["terms"].Value)));
                }
            }
        }
    }

    /// <summary>
    /// 맵의 몬스터 길찾기 범위
    /// </summary>
    /// <param name="_map"></param>
    /// <param name="_xml"></param>
    public void Set_Nav(Map _map, XmlNode _xml)
    {
        // The base area comes from NavPoly's own attributes. Each child adds another four-corner
        // polygon with the same attribute names.
        Polygon baseNav;
        List<Polygon> navList = new List<Polygon>();

        baseNav = new Polygon(
            new Vector2(float.Parse(_xml.Attributes["qx"].Value, CultureInfo.InvariantCulture), float.Parse(_xml.Attributes["qy"].Value, CultureInfo.InvariantCulture)),
            new Vector2(float.Parse(_xml.Attributes["px"].Value, CultureInfo.InvariantCulture), float.Parse(_xml.Attributes["py"].Value, CultureInfo.InvariantCulture)),
            new Vector2(float.Parse(_xml.Attributes["bx"].Value, CultureInfo.InvariantCulture), float.Parse(_xml.Attributes["by"].Value, CultureInfo.InvariantCulture)),
            new Vector2(float.Parse(_xml.Attributes["dx"].Value, CultureInfo.InvariantCulture), float.Parse(_xml.Attributes["dy"].Value, CultureInfo.InvariantCulture)));

        int num = _xml.ChildNodes.Count;
        for (int i = 0; i < num; i++)
        {
            navList.Add(
            new Polygon(
            new Vector2(float.Parse(_xml.ChildNodes[i].Attributes["qx"].Value, CultureInfo.InvariantCulture) + 0.01f, float.Parse(_xml.ChildNodes[i].Attributes["qy"].Value, CultureInfo.InvariantCulture) + 0.01f),
            new Vector2(float.Parse(_xml.ChildNodes[i].Attributes["px"].Value, CultureInfo.InvariantCulture), float.Parse(_xml.ChildNodes[i].Attributes["py"].Value, CultureInfo.InvariantCulture)),
            new Vector2(float.Parse(_xml.ChildNodes[i].Attributes["bx"].Value, CultureInfo.InvariantCulture), float.Parse(_xml.ChildNodes[i].Attributes["by"].Value, CultureInfo.InvariantCulture)),
            new Vector2(float.Parse(_xml.ChildNodes[i].Attributes["dx"].Value, CultureInfo.InvariantCulture), float.Parse(_xml.ChildNodes[i].Attributes["dy"].Value, CultureInfo.InvariantCulture))));
        }

        // The child polygons are passed as an array, in XML order.
        _map.polyNav.Init(baseNav, navList.ToArray());
    }

    void Set_StartingPoint(XmlNode _xml)
    {
        // Both values come from attributes on Root.
        GameSetting.startMap = int.Parse(_xml.Attributes["startMap"].Value);
        GameSetting.startPoint = int.Parse(_xml.Attributes["startPoint"].Value);

        // A negative room or object index logs an error and returns without showing any room.
        if (GameSetting.startMap < 0 || GameSetting.startPoint < 0)
        {
            Debug.LogError("스타팅포인트가 설정되지 않았습니다.");
            return;
        }

        // The room idx must exist in map, and the object at startPoint in that room must carry
        // OBJ_StartPoint.
        map[GameSetting.startMap].objItem[GameSetting.startPoint].GetComponent<OBJ_StartPoint>().SetStart();

        // Only the starting room is shown here.
        map[GameSetting.startMap].Show();
    }

    /// <summary>
    /// Returns true only for BoxTrigger and SecretZone, which tells Set_Object to skip spawning
    /// them. Every other class returns false and is spawned normally.
    /// </summary>
    bool SetUnlimitedObject(ObjClass oClass, Map _map, XmlNode xmlAttr, int _roomType, Vector2 _pos)
    {
        bool isSpecialObj = false;
        switch (oClass)
        {
            case ObjClass.BoxTrigger:
                isSpecialObj = true;
                // A BoxTrigger becomes the room's start point, with sx and sy read as integers and
                // type 0. A fractional size therefore throws here, even though Normal play reads
                // those values as floats.
                MonoSingleton<UnlimitedData>.instance.GetMap(_map.Index).SetStartPoint(
                    _map,
                    _pos, new UDG_Point(
                        _pos,
                        int.Parse(xmlAttr.Attributes["sx"].Value),
                        int.Parse(xmlAttr.Attributes["sy"].Value),
                        0),
                    _map.Index,
                    _roomType);
                break;
            case ObjClass.SecretZone:
                isSpecialObj = true;
                // A SecretZone becomes a monster point. Its t attribute is passed as the fourth
                // value where the start point passes 0.
                MonoSingleton<UnlimitedData>.instance.GetMap(_map.Index).AddMonsPoint(new UDG_Point(
                        _pos,
                        int.Parse(xmlAttr.Attributes["sx"].Value),
                        int.Parse(xmlAttr.Attributes["sy"].Value),
                        int.Parse(xmlAttr.Attributes["t"].Value)
                        ));
                break;
        }

        return isSpecialObj;
    }
}
