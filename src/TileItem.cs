/*
 * Sets up one map tile: parents and places it, applies the sprite and quarter-turn rotation stored
 * for its type, then marks it static.
 */
using UnityEngine;

public class TileItem : MonoBehaviour {

	[SerializeField]
	private SpriteRenderer tileSprite;
	[SerializeField]
	private Transform tileTrans;


	public void Init(Transform parent, Vector2 pos, int tileType){
		this.transform.SetParent (parent);
		this.transform.position = pos;

		tileSprite.sprite = LoadTileData.GetItem (tileType).sprite;

		// Angles 1 to 3 turn tileTrans 90, 180 or 270 degrees about z; any other value keeps its
		// current rotation.
		switch (LoadTileData.GetItem (tileType).angle) {
		case 1:
			tileTrans.rotation = Quaternion.Euler (0f, 0f, Mathf.Round(90f));
			break;

		case 2:
			tileTrans.rotation = Quaternion.Euler (0f, 0f, Mathf.Round(180f));
			break;

		case 3:
			tileTrans.rotation = Quaternion.Euler (0f, 0f, Mathf.Round(270f));
			break;

		default:
			break;
		}

		this.gameObject.isStatic = true;
	}


}
