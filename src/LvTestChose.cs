/*
 * Builds a random test squad for the chapter and stage typed into LvTest_StageManager and shows
 * its strength in Text_Desc. LvBtn checks the inputs, then a coroutine posts chapter−1 and the
 * stage to the server and stores the returned float in GameSetting.StageCPR before calling
 * LvBtnSet. LvBtnSet turns the stage into a capped CP value from stageStars and asks UData_Info
 * for a team level. It splits the team size into three role groups by nowMoney, draws distinct
 * heroes allowed at that team level and fills Items. nowUserStarLv and nowMoney persist between
 * calls, so SetUserLv and LvBtn each rebuild the team with the other's last choice.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using System.Globalization;

public class LvTestChose : MonoSingleton<LvTestChose>
{
    [SerializeField]
    Text Text_Desc;

    /// <summary>
    /// Slots the generated team is written into. LvBtnSet fills Items[0..useMax), so it needs at
    /// least eight entries for the largest team, and StartStage reads the slots whose isUse is set.
    /// </summary>
    public LVTestItem[] Items;
    /// <summary>
    /// Indexed by nowMoney when highlighted, so it needs an entry for every money value passed to
    /// LvBtn.
    /// </summary>
    [SerializeField]
    Button[] LevelBtns;
    /// <summary>
    /// Indexed by the level passed to SetUserLv.
    /// </summary>
    [SerializeField]
    Button[] UserLvBtns;

    /// <summary>
    /// 0 lowers the stage CP to 85%, 2 raises it toward 90% of stageStarsIdx, and any other value
    /// leaves it unchanged. It is set only through SetUserLv.
    /// </summary>
    int nowUserStarLv;
    /// <summary>
    /// Picks the role ratios in LvBtnSet and which LevelBtns entry is highlighted; only 0 to 4 have
    /// ratios.
    /// </summary>
    int nowMoney;

    int chapter, stage;

    public List<Pull_Data> heros = new List<Pull_Data>();

    /// <summary>
    /// Base stage CP table, indexed by (chapter−1)*7+(stage−1) and clamped to its bounds in
    /// LvBtnSet.
    /// </summary>
    int[] stageStars = new int[] { 3, 6, 8, 10, 12, 14, 16, 19, 21, 24, 26, 28, 29, 32, 33, 34, 37, 39, 41, 42, 45, 47, 49, 51, 53, 55, 57, 59, 61, 63, 65, 67, 69, 71, 73, 75, 77, 79, 82, 84, 85, 88, 90, 92, 94, 96, 99, 101, 103, 105, 107, 110, 111, 113, 115, 118, 120, 122, 124, 126, 127, 128, 130, 132, 134, 136, 138, 140, 141, 143, 145, 146, 147, 148, 150, 150, 152, 152, 153, 154, 155, 157, 158, 160, 162, 163, 165, 166, 168, 169, 171, 173, 174, 175, 177, 178, 178, 180, 181, 183, 184, 185, 187, 187, 188, 190, 191, 193, 195, 196, 198, 199, 201, 202, 204, 206, 207, 208, 210, 211, 212, 214, 215, 216, 216, 218, 219, 220, 222, 223, 223, 225, 226, 227, 229, 231, 232, 232, 232 };

    void Start()
    {
        nowMoney = 0;
        // Starts at user level 1 and money 0, which also triggers the first server request and
        // team build.
        SetUserLv(1);
    }

    /// <summary>
    /// Empties every slot, so no slot from a larger earlier team stays in use after LvBtnSet fills
    /// a smaller one.
    /// </summary>
    public void Reset()
    {
        for (int i = 0; i < Items.Length; i++)
        {
            Items[i].Reset();
        }

        heros.Clear();
    }

    /// <summary>
    /// Returns true when at least one slot is in use; otherwise it writes a prompt to Text_Desc so
    /// StartStage can stop.
    /// </summary>
    public bool CheckingStart()
    {
        int useCount = 0;
        for (int i = 0; i < Items.Length; i++)
        {
            if (Items[i].isUse)
                useCount++;
        }

        if (useCount == 0)
        {
            Text_Desc.text = "용병을 선택하세요.";
            return false;
        }

        return true;
    }

    /// <summary>
    /// On a network error it only logs, so StageCPR and the shown team stay as before. float.Parse
    /// throws if the reply is not a number, and LvBtnSet then does not run.
    /// </summary>
    IEnumerator LoadXmlToPHPServer(int _chapter, int _stage)
    {
        WWWForm form = new WWWForm();
        form.AddField("chapter", _chapter.ToString());
        form.AddField("stage", _stage.ToString());
        WWW download = new WWW("http://stage-server.example/temp/getStageCPR.php", form);
        yield return download;
        if (!string.IsNullOrEmpty(download.error))
        {
            print("Error downloading: " + download.error);
        }
        else
        {
            GameSetting.StageCPR = float.Parse(download.text, CultureInfo.InvariantCulture);
            LvBtnSet();
        }
    }

    public void SetUserLv(int ulv)
    {
        for (int i = 0; i < UserLvBtns.Length; i++)
            UserLvBtns[i].image.color = Color.white;
        
        // ulv must be a valid UserLvBtns index.
        UserLvBtns[ulv].image.color = Color.green;
        nowUserStarLv = ulv;
        LvBtn(nowMoney);
    }

    /// <summary>
    /// Rejects a chapter or stage of zero or less with a prompt and leaves nowMoney unchanged.
    /// Otherwise it starts the CPR request, and the team is built only after the reply arrives.
    /// </summary>
    public void LvBtn(int money)
    {
        chapter = LvTest_StageManager.instance.GetChapter();
        stage = LvTest_StageManager.instance.GetStage();

        if (chapter <= 0)
        {
            Text_Desc.text = "먼저 챕터를 입력하세요.";
            return;
        }
        else if (stage <= 0)
        {
            Text_Desc.text = "먼저 스테이지를 입력하세요.";
            return;
        }
        nowMoney = money;

        // Sends chapter−1, matching the zero-based chapter index that StartStage stores.
        StartCoroutine(LoadXmlToPHPServer(chapter-1, stage));
    }

    public void LvBtnSet()
    {
        for (int i = 0; i < LevelBtns.Length; i++)
            LevelBtns[i].image.color = Color.white;

        LevelBtns[nowMoney].image.color = Color.green;

        Reset();

        // Stages above 10 get one fixed hero in slot 0 and skip the rest of the build.
        if (stage > 10)
        {
            Items[0].SetItem(new Pull_Data(0, 50, NewHeroGrade.Normal), 1);
            Text_Desc.text = "서브스테이지";
            return;
        }

        int useMax = 3; //스테이지에 보유해야할 최대 용병 수

        int TeamLevel = 1; //팀레벨 (최대 5)
        int stage_CP = 0; //스테이지 쿠폰 cp (레벨로부터 최대 용병이 보유한 cp)
        int stageStarsIdx;

        //최대 용병 설정
        #region 스테이지의 연
        int getStageIdx;
        if (stage > 10)
        {
            getStageIdx = 0;
        }
        else
        {
            // Example: chapter 2, stage 3 gives index 7+2 = 9 and entry 21; chapter 1, stage 1
            // gives index 0.
            getStageIdx = ((chapter - 1) * 7 + (stage - 1));
            if (getStageIdx < 0)
            {
                getStageIdx = 0;
            }
            else if (stageStars.Length <= getStageIdx)
            {
                getStageIdx = stageStars.Length - 1;
            }
        }
        // Three times the table index; it caps stage_CP below.
        stageStarsIdx = getStageIdx * 3;
        stage_CP = stageStars[getStageIdx];

        // Example, chapter 1 stage 3: index 2, entry 8, cap 6. Level 0 gives (int)(8*0.85) = 6 and
        // level 2 gives max(8, 5) = 8; every level then caps to 6. At index 0 the cap is 0, so
        // stage_CP becomes 0.
        if (nowUserStarLv == 0)
            stage_CP = (int)(stage_CP * 0.85f);
        else if (nowUserStarLv == 2)
        {
            int maxStarCp = (int)(stageStarsIdx * 0.9f);
            if (maxStarCp > stage_CP)
                stage_CP = maxStarCp;
        }

        if (stage_CP > stageStarsIdx)
            stage_CP = stageStarsIdx;
        #endregion

        // Team level sets the team size: levels 1 to 5 give 3 to 7 heroes, and any other value
        // gives 8.
        TeamLevel = MonoSave<UData_Info>.main.GetTeamLevel(stage_CP);

        switch (TeamLevel)
        {
            case 1: //기본 용병단
                useMax = 3;
                break;
            case 2: //상급 용병단
                useMax = 4;
                break;
            case 3: //정예 용병단
                useMax = 5;
                break;
            case 4: //영웅 용병단
                useMax = 6;
                break;
            case 5: //불멸 용병단
                useMax = 7;
                break;
            default: //최상급 용병단
                useMax = 8;
                break;
        }

        //라이터 별(레벨)에 따른 직업 비율 설정

        float fightingRatio = 0;
        float wizardRatio = 0;
        float mainRatio = 0;

        // A nowMoney outside 0 to 4 leaves every ratio at 0, so all heroes fall in the fighting
        // group.
        switch (nowMoney)
        {
            case 0: //1별
                fightingRatio = 0.75f;
                wizardRatio = 0.25f;
                break;
            case 1: //2별
                fightingRatio = 0.5f;
                wizardRatio = 0.5f;
                break;
            case 2: //3별
                fightingRatio = 0.25f;
                wizardRatio = 0.5f;
                mainRatio = 0.25f;
                break;
            case 3: //4별
                wizardRatio = 0.25f;
                mainRatio = 0.75f;
                break;
            case 4: //5별
                wizardRatio = 0f;
                mainRatio = 1f;
                break;
        }

        // Counts truncate and fighting takes the remainder, so the three always sum to useMax.
        // Example: useMax 5 at nowMoney 2 gives vary 1, wizard 2 and fighting 2.
        int vary = (int)(useMax * mainRatio);// 돌격대 수
        int wizard = (int)(useMax * wizardRatio);// 마지션 수
        int fighting = useMax - vary - wizard;// 전투원 수

        int heroLevel = LevelDesing.GetLevelToBaseCp(TeamLevel); //용병 CP = 팀레벨에 따른 CP (기본 평균치)

        Pull_Data[] heroResults = new Pull_Data[useMax]; //결과 배열

        int excelIndex = 0; //이동 인덱스
        // Must run before any draw. It fills findArray with heroes whose release team level is at
        // most TeamLevel.
        SetRandHero(TeamLevel);
        #region 용병단 배치

        // Fighting heroes go first, then wizard, then vary, all in one array through excelIndex.
        // Each group draws its level from its own band of heroLevel (82–97%, 95–110%, 110–125%),
        // truncated to int.
        for (int i = 0; i < fighting; i++)
        {
            int heroIndex = GetPullRandHeroIdx();
            if (excelIndex > 0)
            {
                // Redraws until the index differs from every hero already placed, so no hero
                // appears twice. For this loop to end, findArray must hold at least useMax
                // distinct indices.
                while (true)
                {
                    bool isSame = false;
                    for (int t = 0; t < excelIndex; t++)
                    {
                        if (heroResults[t].HeroIdx == heroIndex)
                        {
                            isSame = true;
                            break;
                        }
                    }

                    if (isSame)
                    {
                        heroIndex = GetPullRandHeroIdx();
                    }
                    else
                    {
                        break;
                    }
                }
            }

            bool heroIsSpSkil = false;
            if (UnityEngine.Random.Range(0f, 1f) < 0.08f)
                heroIsSpSkil = true;

            heroResults[excelIndex] = new Pull_Data(heroIndex, (int)UnityEngine.Random.Range(heroLevel * 0.82f, heroLevel * 0.97f), NewHeroGrade.Normal);
            excelIndex++;
        }

        for (int i = 0; i < wizard; i++)
        {
            int heroIndex = GetPullRandHeroIdx();
            if (excelIndex > 0)
            {
                while (true)
                {
                    bool isSame = false;
                    for (int t = 0; t < excelIndex; t++)
                    {
                        if (heroResults[t].HeroIdx == heroIndex)
                        {
                            isSame = true;
                            break;
                        }
                    }

                    if (isSame)
                    {
                        heroIndex = GetPullRandHeroIdx();
                    }
                    else
                    {
                        break;
                    }
                }
            }

            bool heroIsSpSkil = false;
            if (UnityEngine.Random.Range(0f, 1f) < 0.2f)
                heroIsSpSkil = true;

            heroResults[excelIndex] = new Pull_Data(heroIndex, (int)UnityEngine.Random.Range(heroLevel * 0.95f, heroLevel * 1.1f), NewHeroGrade.Normal);
            excelIndex++;
        }

        for (int i = 0; i < vary; i++)
        {
            int heroIndex = GetPullRandHeroIdx();
            if (excelIndex > 0)
            {
                while (true)
                {
                    bool isSame = false;
                    for (int t = 0; t < excelIndex; t++)
                    {
                        if (heroResults[t].HeroIdx == heroIndex)
                        {
                            isSame = true;
                            break;
                        }
                    }

                    if (isSame)
                    {
                        heroIndex = GetPullRandHeroIdx();
                    }
                    else
                    {
                        break;
                    }
                }
            }

            bool heroIsSpSkil = false;
            if (UnityEngine.Random.Range(0f, 1f) < 0.8f)
                heroIsSpSkil = true;

            heroResults[excelIndex] = new Pull_Data(heroIndex, (int)UnityEngine.Random.Range(heroLevel * 1.1f, heroLevel * 1.25f), NewHeroGrade.Normal);
            excelIndex++;
        }
        #endregion

        //용병단의 레벨 설정
        float newLevel = stage_CP / 38.857f;
        // Example: stage_CP 100 gives 2.57, or 3.57 at nowMoney 4. Each slot then draws from 3.07
        // to 4.07 and truncates to 3 or 4, which SetItem no longer uses: a hero's level follows
        // from its power.
        if (nowMoney == 4)
        {
            newLevel++;
        }
        else if (nowMoney == 3)
        {
            newLevel += 0.5f;
        }

        int hp = 0;

        // hp adds each slot's CP after the slot is set. The averages below use integer division by
        // useMax.
        for (int i = 0; i < useMax; i++)
        {
            Items[i].SetItem(heroResults[i], (int)UnityEngine.Random.Range(newLevel - 0.5f, newLevel + 0.5f));
            hp += Items[i].Hero.GetCp();
        }

        // If building the summary throws, a stage-missing message is shown instead, and
        // HeroTeamLevel is still stored afterwards.
        try
        {
            string text1 = StringMaker.Append("용병단 레벨 : ", TeamLevel.ToString());
            text1 = StringMaker.Append(text1, " / 용병평균 레벨 : ", newLevel.ToString());
            text1 = StringMaker.Append(text1, "\n");
            text1 = StringMaker.Append(text1, "Stage CPR : ", GameSetting.StageCPR.ToString());
            text1 = StringMaker.Append(text1, " / 평균 CPR : ", LevelDesing.GetCPToCPR(hp / useMax).ToString());
            text1 = StringMaker.Append(text1, "\n");
            text1 = StringMaker.Append(text1, "평균 전투력 : ", (hp / useMax).ToString());
            text1 = StringMaker.Append(text1, " / 합계 전투력 : ", hp.ToString());

            Text_Desc.text = text1;
        }
        catch
        {
            Text_Desc.text = "존재하지 않는 스테이지 입니다.";
        }
        GameSetting.HeroTeamLevel = TeamLevel;
    }

    /// <summary>
    /// Pool of eligible hero indices, refilled by SetRandHero on every build.
    /// </summary>
    List<int> findArray = new List<int>();
    void SetRandHero(int TeamLevel)
    {
        findArray.Clear();
        for (int i = 0; i < HeroBaseInfo.instance.Items.Count; i++)
        {
            if (HeroBaseInfo.instance.Items[i].ReleaseTeamLevel <= TeamLevel)
                findArray.Add(HeroBaseInfo.instance.Items[i].HeroIdx);
        }
    }

    int GetPullRandHeroIdx()
    {
        // The int overload excludes the upper bound, so every entry can be drawn. An empty pool
        // makes index 0 out of range.
        return findArray[UnityEngine.Random.Range(0, findArray.Count)];
    }
}
