/*
 * Builds the tile table for the current stage concept. Init records the concept, loads the
 * tileData XML into Doc, then Ready picks that concept's tile sprite sheet and turns each XML
 * element into a TileData. Ready needs Doc and GameSetting.Now_Concept set first.
 */
using UnityEngine;
using System.Xml;

public static class LoadTileData{
	[HideInInspector]
	public static XmlDocument Doc;
	[HideInInspector]
	public static TileData[] Item;
	public static Sprite[] Tiles;
	public static Sprite[] Text;


	public static void Init(int _concept){
		GameSetting.Now_Concept=_concept;
		LoadXml("Data/tileData");
		Ready ();
	}
	public static TileData GetItem(int _idx){
		return Item [_idx];
	}
	public static void LoadXml(string _xmlPath){
		Doc = new XmlDocument();		
		try{
			TextAsset ta = Resources.Load(_xmlPath, typeof(TextAsset)) as TextAsset;
			Doc.LoadXml(ta.text);
		}catch{
			Debug.LogError("LoadXml failed : ");
		}
	}
	public static void Ready(){
		// Text sprites are the same for every concept, so they load once and are kept across Init
		// calls.
		if (Text == null) {
			Text = Resources.LoadAll<Sprite> ("Images/TextObject");
		}
		// Only concepts 0 to 4 have a sheet; any other value keeps the previous Tiles, or null on
		// the first call, which makes the lookup below throw.
		switch (GameSetting.Now_Concept) {
		case 0:
			Tiles = Resources.LoadAll<Sprite> ("Images/Tileset_Bot_0");
			break;
		case 1:
			Tiles = Resources.LoadAll<Sprite> ("Images/Tileset_Bot_1");
			break;
		case 2:
			Tiles = Resources.LoadAll<Sprite> ("Images/Tileset_Bot_2");
			break;
		case 3:
			Tiles = Resources.LoadAll<Sprite> ("Images/Tileset_Bot_3");
			break;
		case 4:
			Tiles = Resources.LoadAll<Sprite> ("Images/Tileset_Bot_4");
			break;
		}
		// If LoadXml failed, Doc is empty and DocumentElement is null, so this throws; Ready has
		// no catch of its own.
		XmlNode node = Doc.DocumentElement;
		int itemChildNum = node.ChildNodes.Count;
		Item= new TileData[itemChildNum];
		for (int i=0; i<itemChildNum; i++) {
			// ImageIdx indexes the concept's sheet, e.g. ImageIdx 3 picks the fourth sprite in
			// Tiles; Idx and angle are passed through as integers.
			Item[i]=new TileData(
				int.Parse(node.ChildNodes[i].Attributes["Idx"].Value),
				Tiles[int.Parse(node.ChildNodes[i].Attributes["ImageIdx"].Value)],
				int.Parse(node.ChildNodes[i].Attributes["angle"].Value)
			);
		}
	}
}
