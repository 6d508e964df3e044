/*
 * Owns one field hero per character entry and a row of 19 grid cells for them to stand on. gridX
 * holds the deck group of each cell's occupant, or -1 if the cell is free. Items claim cells
 * through GetRandomGird and free them through ResetGroupToGridIdx. Init places the battle-deck
 * heroes, and Refresh hides the rest, clears the grid and places the deck again.
 */
using UnityEngine;
using System.Collections.Generic;

public class LB_FieldChars : MonoSingleton<LB_FieldChars>
{

	[SerializeField] GameObject prefab;

	private const float minX	= -4f;
	private const float maxX	= 4f;
	private const float gridSize= 0.42f;
	private const int gridCount	= 19;



	Dictionary<int, LB_FieldCharItem> Items = new Dictionary<int, LB_FieldCharItem>();

	public int[] gridX = new int[ gridCount ];

	void Awake() {
		for( int i=0; i<GetCharData.instance.MaxCount; i++ ) {
			// An entry that throws while being built is skipped and gets no item.
			try {
				LB_FieldCharItem item = Instantiate( prefab ).GetComponent<LB_FieldCharItem>();
				item.Init( GetCharData.instance.Item[ i ].idx, transform );
				Items.Add( GetCharData.instance.Item[ i ].idx, item );
			} catch {
				
			}
		}

		for( int i=0; i<gridCount; i++ ) {
			gridX[i] = -1;
		}
	}

	public void AllSpringAnim() {
		foreach( var item in Items.Values ) {
			item.SpringAnim();
		}
	}

	public void SetGridInGroupIdx( int _gridIdx, int _groupIdx ) {
		gridX[ _gridIdx ] = _groupIdx;
	}

	public void ResetGroupToGridIdx( int _gridIdx ) {
		gridX[ _gridIdx ] = -1;
	}

	public int GetRandomGird( int _groupIdx ) {
		int idx = 0;
		int i;
		// Makes up to 200 random picks and claims the first free one for the group. If all of them
		// miss, the last pick is returned unclaimed and a message is logged.
		for( i=0; i<200; i++ ) {
			idx = Random.Range( 0, gridCount );
			if( gridX[ idx ] < 0 ) {
				SetGridInGroupIdx( idx, _groupIdx );
				break;
			}
		}

		if( i >= 200 ) {
			Debug.Log( "aaaa" );
		}

		return idx;
	}

	public float GetGridToPos( int _gridIdx ) {
		// Cell centres sit 0.42 apart starting from -4: cell 0 is at -3.79, and cell 18 is at
		// 3.77.
		return _gridIdx * gridSize + minX + 0.21f;
	}

	public void Init() {
		int count = UData_Hero.main.GetCount();

		for( int i=0; i<count; i++ ) {
			if( UData_Hero.main.Items[i].IsBattleDeck() ) {
				// The hero's deck index doubles as its group, which sets its sprite layering.
				Items[ UData_Hero.main.Items[i].GetHeroIdx() ].SetRandomPosition( UData_Hero.main.Items[i], i );
			}
		}
	}

	public void Refresh() {
		int count = UData_Hero.main.GetCount();

		for( int i=0; i<GetCharData.instance.MaxCount; i++ ) {
			bool isEquip = false;

			for( int j=0; j<count; j++ ) {
				if( UData_Hero.main.Items[j].IsBattleDeck()
				   && UData_Hero.main.Items[j].GetHeroIdx() == GetCharData.instance.Item[i].idx ) {
					isEquip = true;
					break;
				}
			}

			if( !isEquip ) {
				try {
					Items[ GetCharData.instance.Item[i].idx ].Hide();
				} catch {}
			}
		}


		for( int i=0; i<gridCount; i++ ) {
			gridX[i] = -1;
		}

		for( int i=0; i<count; i++ ) {
			if( UData_Hero.main.Items[i].IsBattleDeck() ) {
				try {
					Items[ UData_Hero.main.Items[i].GetHeroIdx() ].Check_Refresh( UData_Hero.main.Items[i], i );
				} catch {}
			}
		}
	}
}
