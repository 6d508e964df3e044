/*
 * Lobby singleton that loads the Resources scene beside it, shows and hides the loading overlay
 * and remembers the clicked row, revealing the enter button. On entry it posts the stage's idx to
 * the server and opens the Stage scene with the data the server returns and the deck's squad; the
 * run then comes back here (Setting.isDebug 2).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Test_LobbyManager : MonoSingleton<Test_LobbyManager>
{
    [SerializeField]
    GameObject Loading;

    [SerializeField]
    GameObject EnterBtn;

    Robby_StageList seletedData;

    void Awake()
    {
        SceneManager.LoadScene("Resources", LoadSceneMode.Additive);
        LoadManager.Init();
    }

    public void ShowLoading()
    {
        Loading.SetActive(true);
    }

    public void HideLoading()
    {
        Loading.SetActive(false);
    }

    public void Seleted(Robby_StageList _data)
    {
        seletedData = _data;
        EnterBtn.SetActive(true);
    }

    public void EnterStage()
    {
        StartCoroutine(LoadXmlToPHPServer());
    }

    IEnumerator LoadXmlToPHPServer()
    {
        MonoSingleton<Test_LobbyManager>.instance.ShowLoading();

        WWWForm form = new WWWForm();
        form.AddField("idx", seletedData.idx.ToString());

        WWW download = new WWW("http://stageserver.example/loadxml.php", form);

        yield return download;

        if (!string.IsNullOrEmpty(download.error))
        {
            print("Error downloading: " + download.error);
            HideLoading();
        }
        else
        {
            // The concept, the idx and the raw reply text pass to the next scene through
            // GameSetting's static fields, set before LoadScene replaces this scene.
            GameSetting.Now_Concept = seletedData.concept;
            GameSetting.Now_ChapterIdx = seletedData.idx;
            GameSetting.mapXmlData = download.text;
            GameSetting.StartHeroCount = Delivery.Ready();
            Setting.isDebug = 2;

            SceneManager.LoadScene("Stage");
        }
    }
}
