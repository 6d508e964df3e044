/*
 * Adds two optional layers to a map tile: an overlay sprite with its own quarter-turn rotation,
 * and a shadow sprite, both looked up by type.
 */
using UnityEngine;

public class TileItem2 : TileItem {
	
	[SerializeField]
	private SpriteRenderer mdSprite;
	[SerializeField]
	private SpriteRenderer shwSprite;
	[SerializeField]
	private Transform mdTrans;


	public void SetMouding(int mType){
		// Zero or below means no overlay, so the layer keeps whatever sprite and rotation it
		// already had.
		if (mType <= 0) {
			return;
		}

		mdSprite.sprite = LoadTileData.GetItem (mType).sprite;

		switch (LoadTileData.GetItem (mType).angle) {
		case 1:
			mdTrans.rotation = Quaternion.Euler (0f, 0f, Mathf.Round(90f));
			break;

		case 2:
			mdTrans.rotation = Quaternion.Euler (0f, 0f, Mathf.Round(180f));
			break;

		case 3:
			mdTrans.rotation = Quaternion.Euler (0f, 0f, Mathf.Round(270f));
			break;

		default:
			break;
		}
	}

	public void SetShadow(int sType){
		if (sType <= 0) {
			return;
		}

		shwSprite.sprite = LoadTileData.GetItem (sType).sprite;
	}

}
