/*
 * One chapter's map page in the lobby. Init builds its stage buttons and the connectors between
 * linked stages, then hides everything. SetAnimation slides the page in or out, and ShowEnd or
 * HideEnd close out the slide. nowAnim holds the slide in progress and is None when idle.
 */
using UnityEngine;

public class ChapterItem : MonoBehaviour
{
	public MapConcept Concept;

	[SerializeField] GameObject Prefab_StageBtn;
	[SerializeField] GameObject Prefab_ConnectPoint;

	[SerializeField] Animator thisAnim;
	[SerializeField] GameObject thisGobj;
	[SerializeField] Transform thisTrans;

	[SerializeField] GameObject StageGboj;
	[SerializeField] Transform StageTrans;

	[HideInInspector] public int ChapterIdx;
	[HideInInspector] public ChapterAnim nowAnim;

	public void Init( int _chatperIdx ) {
		nowAnim = ChapterAnim.None;
		ChapterIdx = _chatperIdx;

		thisAnim.enabled = true;

		// A chapter with no stage data gets no buttons.
		if( LoadSCData.Item.ContainsKey( ChapterIdx ) ) {
			foreach( var pair in LoadSCData.Item[ ChapterIdx ] )
			{
				var stageBtn = Instantiate( Prefab_StageBtn ).GetComponent<LB_StageSelectBtn>();
				Vector3 btnPos1 = stageBtn.Inits( ChapterIdx, pair.Key, StageTrans );

				// Connectors only join a stage to a parent in the same chapter; a parent in
				// another chapter gets no connector.
				if( pair.Value.P_Chapter == ChapterIdx ) {
					Vector3 btnPos0 = LB_StageSelectBtn.GetStageBtnPos( ChapterIdx, pair.Value.P_Stage );

					var connectPoint = Instantiate( Prefab_ConnectPoint ).transform;
					connectPoint.SetParent( StageTrans );
					// Placed midway between the two buttons: positions (0,0) and (2,4) put it at
					// (1,2).
					connectPoint.localPosition = ( (Vector2)btnPos0 + (Vector2)btnPos1 ) * 0.5f;
					connectPoint.localScale = Vector3.one;
				}
			}
		}


		StageGboj.SetActive( false );
		thisGobj.SetActive( false );
	}

	public void Show() {
		StageGboj.SetActive( false );
		thisGobj.SetActive( true );
		thisTrans.position = Vector3.zero;
	}

	public void ShowStageList() {
		StageGboj.SetActive( true );
	}

	public void HideStageList() {
		StageGboj.SetActive( false );
	}

	public void SetAnimation( ChapterAnim _scAnim ) {
		// Activated first so the animator can play the hide slides as well.
		thisGobj.SetActive( true );

		nowAnim = _scAnim;

		// Any other value, such as None, plays nothing but still shows the page and records the
		// value.
		switch( _scAnim ) {
		case ChapterAnim.ShowLeft: {
			thisAnim.Play( AnimHash.ShowLeft, 0, 0.0f );
			break;
		}
		case ChapterAnim.ShowRight: {
			thisAnim.Play( AnimHash.ShowRight, 0, 0.0f );
			break;
		}
		case ChapterAnim.HideLeft: {
			thisAnim.Play( AnimHash.HideLeft, 0, 0.0f );
			break;
		}
		case ChapterAnim.HideRight: {
			thisAnim.Play( AnimHash.HideRight, 0, 0.0f );
			break;
		}
		}
	}

	public void ShowEnd() {
		thisGobj.SetActive( true );
		nowAnim = ChapterAnim.None;
		thisTrans.position = Vector3.zero;
	}

	public void HideEnd() {
		thisGobj.SetActive( false );
		nowAnim = ChapterAnim.None;
	}

	public void Hide() {
		thisGobj.SetActive( false );
		nowAnim = ChapterAnim.None;
	}
}
