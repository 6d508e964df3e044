/*
 * Fills the lobby's stage list from a web server. GetList clears old rows and starts a request,
 * and Setup parses the reply into Robby_StageList records. Setup then stacks one Lb_ListItem row
 * per record and sizes this content rect to their total height. Test_LobbyManager's loading
 * overlay stays up while the request runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Lb_ListContent : MonoBehaviour
{
    [SerializeField]
    GameObject prefab;

    RectTransform thisRect;

    Lb_ListItem[] items;
    public List<Robby_StageList> stages = new List<Robby_StageList>();

    /// <summary>
    /// Row height as a fraction of Size.height, shared by the title, list and row layouts.
    /// </summary>
    public static float height = 0.045f;

    float sumHeight;

    void Start()
    {
        thisRect = GetComponent<RectTransform>();
        thisRect.anchoredPosition = new Vector2(0, -Size.height * height);

        GetList();
    }

    public void GetList()
    {
        // Destroys the rows from an earlier fetch so a refresh doesn't stack duplicates.
        if (items != null)
        {
            for (int i = 0; i < items.Length; i++)
            {
                items[i].Delete();
            }

            items = null;
        }

        StartCoroutine(RecieveDataFromPHPServer());
    }

    IEnumerator RecieveDataFromPHPServer()
    {
        MonoSingleton<Test_LobbyManager>.instance.ShowLoading();

        WWW webRequest = new WWW("http://stageserver.example/list.php");

        yield return webRequest;

        try
        {
            if (webRequest.isDone)
            {
                Setup(webRequest);
            }
        }
        finally
        {
            MonoSingleton<Test_LobbyManager>.instance.HideLoading();
        }
    }

    void Setup(WWW webRequest)
    {
        sumHeight = 0;

        stages.Clear();

        // Records are split by "<>", and each record is "idx|concept|title|date", so "5|2|A|B"
        // gives idx 5, concept 2, title A and date B. int.Parse throws unless the first two fields
        // are integers.
        string[] list = webRequest.text.Split(new string[] { "<>" }, System.StringSplitOptions.RemoveEmptyEntries);

        for (int i = 0; i < list.Length; i++)
        {
            if (list[i] == null || list[i] == string.Empty)
                continue;

            string[] stage = list[i].Split('|');

            stages.Add(new Robby_StageList(int.Parse(stage[0]), int.Parse(stage[1]), stage[2], stage[3]));
        }

        items = new Lb_ListItem[stages.Count];

        for (int i = 0; i < stages.Count; i++)
        {
            items[i] = GameObject.Instantiate(prefab).GetComponent<Lb_ListItem>();
            // Init returns the row height, so with rows of 45 the rows sit at 0, -45 and -90 and
            // the content becomes 135 tall.
            sumHeight += items[i].Init(i, sumHeight, this.transform, stages[i]);
        }

        thisRect.sizeDelta = new Vector2(0, sumHeight);
    }
}

public struct Robby_StageList
{
    public int idx;
    public int concept;
    public string title;
    public string date;

    public Robby_StageList(int _idx, int _concept, string _title, string _date)
    {
        this.idx = _idx;
        this.concept = _concept;
        this.title = _title;
        this.date = _date;
    }
}
