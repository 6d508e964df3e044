/*
 * Developer tool that pulls stage XML from a server into the project's Resources folder. One
 * request saves a chapter's stage list as Stage.xml. The other reads that list back from Resources
 * and downloads each listed stage in turn, writing one Map file per stage. Errors are only logged.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using UnityEngine.UI;
using System.Xml;

public class StageInfo : MonoBehaviour {

    public int Chapter;
	/// <summary>
	/// Static, so the parsed list outlives this component and is still there when the download
	/// coroutine reads it.
	/// </summary>
	public static XmlDocument Doc = null;

    
    
	private const string key = "YOUR_KEY_HERE";

    public void GetServerToStageInfo()
    {
        StartCoroutine(IEGetServerToStageInfo());
    }

    private IEnumerator IEGetServerToStageInfo()
    {
        WWWForm form = new WWWForm();
        form.AddField("chapter", Chapter.ToString());
        WWW download = new WWW("http://stage-server.example/temp/getStageInfo.php", form);
        yield return download;

        if (!string.IsNullOrEmpty(download.error))
        {
            print("Error downloading: " + download.error);
        }
        else
        {
            Debug.Log("aaa");
            MakeFile("Stage", download.text);
        }
    }


    public void GetServerToStageData()
    {
        string _filename = "Stage/Stage";

        Doc = new XmlDocument();

        try
        {
            TextAsset mapDataAsset = (TextAsset)Resources.Load(_filename, typeof(TextAsset));
            // A missing asset or malformed XML lands in the catch, and no download starts.
            Doc.LoadXml(mapDataAsset.text);
            StartCoroutine(IEServerToStageDatas());
        }
        catch
        {
            Debug.LogError("LoadXml failed : ");
        }
    }

    private IEnumerator IEServerToStageDatas()
    {
        XmlNode Root = Doc.DocumentElement;

        int count = Root.ChildNodes.Count;

        for (int i = 0; i < count; i++)
        {
            // Each child needs chapter and stage attributes; chapter 2, stage 7 is saved as
            // Map_2_7.xml.
            XmlNode _xml = Root.ChildNodes[i];
            int chapter_Idx = int.Parse(_xml.Attributes["chapter"].Value);
            int stage_Idx = int.Parse(_xml.Attributes["stage"].Value);

            WWWForm form = new WWWForm();
            form.AddField("chapter", chapter_Idx.ToString());
            form.AddField("stage", stage_Idx.ToString());

            WWW download = new WWW("http://stage-server.example/temp/getStageWeb.php", form);
            // Requests run one after another, each waiting for the previous response.
            yield return download;

            if (!string.IsNullOrEmpty(download.error))
            {
                print("Error downloading: " + download.error);
            }
            else
            {
                MakeFile("Map_" + chapter_Idx + "_" + stage_Idx, download.text);
                Debug.Log((i + 1).ToString() + "/" + count.ToString());
            }
        }
    }

    

    public void MakeFile(string _filename, string _text)
    {
        string path = Application.dataPath + "/Resources/Stage/" + _filename + ".xml";
        // FileMode.Create overwrites an existing file of the same name.
        FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write);
        StreamWriter writer = new StreamWriter(fs);
        writer.WriteLine(_text);
        // Closing the writer flushes the text before the stream itself is closed.
        writer.Close();
        fs.Close();
    }
}
