/*
 * Loads the player's interface text from per-language XML resources into static tables that the
 * rest of the game reads by index or code. Init first settles the language, then loads the Hero,
 * Common, UI and Stage files from Data/Text/<language>/. Each LoadXml_ method parses its file into
 * the shared Doc and at once calls its Ready_ partner, which reads Doc, so the two must run in
 * that order. Lookups that take a replacement value swap every "@" in the stored text for it.
 * Switching language through SetLanguage(LanguageType) empties the dictionaries and reloads
 * everything.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public static class LoadTextData{
	/// <summary>
	/// Shared by every loader and overwritten on each load, so a Ready_ method called on its own
	/// reads whichever file was loaded last.
	/// </summary>
	public static XmlDocument Doc;	
	/// <summary>
	/// Keyed by each element's code attribute and filled by Ready_UI with Add, so a repeated code
	/// throws and the catch in LoadXml_UI ends that load with only the entries read so far.
	/// </summary>
	public static Dictionary<int,string> UI = new Dictionary<int,string>();
	/// <summary>
	/// Keyed by code from the Name section of the Hero file; filled with Add, so it must be empty
	/// before a reload.
	/// </summary>
	public static Dictionary<int,string> HeroName = new Dictionary<int,string> ();
	/// <summary>
	/// Indexed by element position in the Common file, so the entry order in the XML is the lookup
	/// key.
	/// </summary>
	public static string[] Item_Comon;



	/*ACIVE OR STATUS*/
	public static string[] HeroOption;
	/// <summary>
	/// Indexed by element position under the Mission section of the Stage file.
	/// </summary>
	public static string[] StageMission;

	/// <summary>
	/// Reads the saved preference; on first run, with nothing saved, it maps the system language
	/// with English as the fallback and saves the result, so later runs skip the mapping.
	/// </summary>
	public static void SetLanguage(){
		string language=PlayerPrefs.GetString("language", string.Empty);
		if (string.IsNullOrEmpty(language) || language==string.Empty) {
			Setting.nowLanguage=LanguageType.en; 
			// Chinese and ChineseSimplified both map to cab and ChineseTraditional to caa; any
			// language not listed falls to the default en.
			switch (Application.systemLanguage) {
			case SystemLanguage.English:
				Setting.nowLanguage=LanguageType.en;
				break;
			case SystemLanguage.Korean:
				Setting.nowLanguage=LanguageType.ko;
				break;
			case SystemLanguage.Japanese:
				Setting.nowLanguage=LanguageType.jp;
				break;
			case SystemLanguage.Chinese:
			case SystemLanguage.ChineseSimplified:
				Setting.nowLanguage=LanguageType.cab;
				break;
			case SystemLanguage.ChineseTraditional:
				Setting.nowLanguage=LanguageType.caa;
				break;
			case SystemLanguage.Spanish:
				Setting.nowLanguage=LanguageType.es;
				break;
			case SystemLanguage.French:
				Setting.nowLanguage=LanguageType.fr;
				break;
			case SystemLanguage.German:
				Setting.nowLanguage=LanguageType.de;
				break;
			case SystemLanguage.Turkish:
				Setting.nowLanguage=LanguageType.tr;
				break;
			case SystemLanguage.Russian:
				Setting.nowLanguage=LanguageType.ru;
				break;
			case SystemLanguage.Catalan:
				Setting.nowLanguage=LanguageType.ct;
				break;
			default:
				Setting.nowLanguage=LanguageType.en;
				break;
			}
			PlayerPrefs.SetString("language",Setting.nowLanguage.ToString());
		} else {
			try {
				// The saved value is an enum name written by ToString; Enum.Parse here is
				// case-sensitive, and an unknown name throws and falls back to en without
				// overwriting the saved value.
				Setting.nowLanguage = (LanguageType)System.Enum.Parse (typeof(LanguageType), language);
			} catch {
				Setting.nowLanguage = LanguageType.en;
			}
		}
	}

	public static void SetLanguage(LanguageType _type){
		Setting.nowLanguage =_type;
		PlayerPrefs.SetString("language", Setting.nowLanguage.ToString());
		// Fresh dictionaries are needed because the Ready_ methods fill them with Add, and
		// reloading into the old ones would throw on the first repeated code.
		UI = new Dictionary<int, string>();
		HeroName = new Dictionary<int, string>();
		// Init calls the parameterless SetLanguage, which reads back the value just saved.
		Init ();
	}


	public static void Init(){
		SetLanguage();

		// Paths are relative to Resources, e.g. language ko gives Data/Text/ko/Hero.
		LoadXml_Hero("Data/Text/" + Setting.nowLanguage.ToString()+"/Hero");
		LoadXml_Common("Data/Text/" + Setting.nowLanguage.ToString()+"/Common");
		LoadXml_UI("Data/Text/" + Setting.nowLanguage.ToString()+"/UI");
		LoadXml_Stage("Data/Text/" + Setting.nowLanguage.ToString()+"/Stage");
	}
	public static string Get_Common(int _idx){
		return Item_Comon[_idx];
	}
	public static string Get_Common(int _idx,string _replace){
		// Every "@" is replaced, e.g. an entry "Got @" with "Meteor" gives "Got Meteor".
		return Item_Comon[_idx].Replace("@",_replace);
	}
	public static void LoadXml_Common(string _xmlPath){
		Doc = new XmlDocument();		
		try{
			TextAsset ta = Resources.Load(_xmlPath, typeof(TextAsset)) as TextAsset;
			// If the resource is missing, ta is null and reading ta.text throws; the catch logs
			// the error and leaves Item_Comon as it was.
			Doc.LoadXml(ta.text);
			Ready_Common();		
		}catch{
			Debug.LogError("LoadXml failed : ");
		}
	}
	public static void Ready_Common(){
		XmlNode itemNode = Doc.DocumentElement;
		int itemChildNum = itemNode.ChildNodes.Count;
		Item_Comon = new string[itemChildNum];
		for (int i=0; i<itemChildNum; i++) {
			// Each child element must carry a text attribute; a missing one throws and ends the
			// load.
			Item_Comon[i]=itemNode.ChildNodes[i].Attributes["text"].Value;
		}
	}
	public static void LoadXml_Hero(string _xmlPath){
		Doc = new XmlDocument();		
		try{
			TextAsset ta = Resources.Load(_xmlPath, typeof(TextAsset)) as TextAsset;
			Doc.LoadXml(ta.text);
			Ready_Hero();		
		}catch{
			Debug.LogError("LoadXml failed : "+_xmlPath);
		}
	}
	public static void Ready_Hero(){
		XmlNode node = Doc.DocumentElement;
		// The Hero file holds two sections under its root: Name entries with code and text, and
		// Option entries with text only.
		XmlNode itemNode = node.SelectSingleNode("Name");
		int itemChildNum = itemNode.ChildNodes.Count;
		for (int i=0; i<itemChildNum; i++) {
			// A non-numeric code makes int.Parse throw, and the catch in LoadXml_Hero then skips
			// the rest of the file, including Option.
			HeroName.Add(int.Parse(itemNode.ChildNodes[i].Attributes["code"].Value), itemNode.ChildNodes[i].Attributes["text"].Value);
		}
		itemNode = node.SelectSingleNode("Option");
		itemChildNum = itemNode.ChildNodes.Count;
		HeroOption= new string[itemChildNum];
		for (int i=0; i<itemChildNum; i++) {
			HeroOption[i]=itemNode.ChildNodes[i].Attributes["text"].Value;
		}
	}
	public static void LoadXml_Stage(string _xmlPath){
		Doc = new XmlDocument();		
		try{
			TextAsset ta = Resources.Load(_xmlPath, typeof(TextAsset)) as TextAsset;
			Doc.LoadXml(ta.text);
			Ready_Stage();		
		}catch{
			Debug.LogError("LoadXml failed : "+_xmlPath);
		}
	}
	public static void Ready_Stage(){
		XmlNode node = Doc.DocumentElement;
		XmlNode itemNode = node.SelectSingleNode("Mission");
		int itemChildNum = itemNode.ChildNodes.Count;
		StageMission= new string[itemChildNum];
		for (int i=0; i<itemChildNum; i++) {
			StageMission[i]=itemNode.ChildNodes[i].Attributes["text"].Value;
		}
	}
	public static string Get_StageGoal(int _idx){
		return StageMission[_idx];
	}
	public static string Get_StageGoal(int _idx,int _value){
		return StageMission[_idx].Replace("@",_value.ToString());
	}
	public static string Get_Option(OptionType _type, int _lv){
		// The enum's integer value indexes HeroOption, and "@" becomes the level times the
		// option's levelTerm, e.g. levelTerm 5 at level 3 gives 15.
		return HeroOption[(int)_type].Replace("@", (_lv * OptionData.instance.GetOpInfo (_type).levelTerm).ToString());
	}
	/*ACIVE OR STATUS*/


	public static string Get_UI(int _idx){
		// Throws KeyNotFoundException for a code that is not in the loaded UI file.
		return UI [_idx];
	}
	public static string Get_UI(int _idx,string _replace){
		return UI [_idx].Replace("@",_replace);
	}

	public static void LoadXml_UI(string _xmlPath){
		Doc = new XmlDocument();		
		try{
			TextAsset ta = Resources.Load(_xmlPath, typeof(TextAsset)) as TextAsset;
			Doc.LoadXml(ta.text);
			Ready_UI();		
		}catch{
			Debug.LogError("LoadXml failed : ");
		}
	}

	public static void Ready_UI(){
		XmlNode node = Doc.DocumentElement;
		// UI entries sit directly under the root, unlike the Hero and Stage files, which use named
		// sections.
		int itemChildNum = node.ChildNodes.Count;
		for (int i=0; i<itemChildNum; i++) {
			UI.Add (int.Parse(node.ChildNodes [i].Attributes ["code"].Value),
				node.ChildNodes [i].Attributes ["text"].Value);
		}
	}
}
