/*
 * Keeps one SaveNLoad object alive across scene loads and builds per-platform file paths for save
 * data. Awake destroys any later copy, so instance always points at the first one created.
 */
using UnityEngine;
using System;
using System.IO;
using System.IO.Compression;

public class SaveNLoad : MonoBehaviour
{
    public static SaveNLoad instance;

    [SerializeField]
    private string AES256Key;

    void Awake()
    {
        if (SaveNLoad.instance != null)
        {
            Destroy(this.gameObject);
            return;
        }
        SaveNLoad.instance = this;
        DontDestroyOnLoad(this.gameObject);
    }

    void Save()
    {

    }
    string Load()
    {
        return String.Empty;
    }

    public string pathForDocumentsFile(string filename)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // On iOS this drops the last five characters of dataPath, then its final folder, and
            // appends Documents, so "/x/Name.app/Data" becomes "/x/Documents/" plus the filename.
            string path = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
            path = path.Substring(0, path.LastIndexOf('/'));
            return Path.Combine(Path.Combine(path, "Documents"), filename);
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            // On Android the file goes in the parent folder of persistentDataPath, and on other
            // platforms in the parent of dataPath; both expect the path to contain a '/'.
            string path = Application.persistentDataPath;
            path = path.Substring(0, path.LastIndexOf('/'));
            return Path.Combine(path, filename);
        }
        else
        {
            string path = Application.dataPath;          
            path = path.Substring(0, path.LastIndexOf('/'));
            return Path.Combine(path, filename);
        }
    }
}
