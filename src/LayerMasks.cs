/*
 * Turns the layer indices held by Layers into single-bit masks and combines them into the masks
 * that physics queries use, such as the sides each character watches or what a touch can hit. Init
 * must run after Layers.Init, because every mask is built from those indices; LoadManager.Init
 * calls them in that order. Until Init runs every field is zero, so a query built on them matches
 * nothing. GetDiscernToAlly and GetDiscernToEnemy then pick one of the prebuilt masks for a
 * GO_Discern value.
 */
using UnityEngine;

public static class LayerMasks{
	
	public static int Discern_Me;
	public static int Discern_Ally;
	public static int Discern_Neutral;
	public static int Discern_Enemy;
	
	// 땅, 상자 벽
	public static int Obj;
	
	// 상자
	public static int Obj_OnlyTouch;
	
	// 상자
	public static int Obj_OnlyTouch_Enemy;

	public static int Etc;
	public static int Garbage;
	public static int UI;
	
	
	// Obj + Obj_OnlyTouch + Obj_OnlyTouch_Enemy
	public static int Obj_All;
	
	
	// 내가 감시 대상으로 하는 오브젝트
	public static int Watch_AllyToAlly;
	public static int Watch_AllyToEnemy;
	public static int Watch_EnemyToAlly;
	public static int Watch_EnemyToEnemy;
	public static int Watch_NeutralToAlly;
	public static int Watch_NeutralToEnemy;
	// Obj_OnlyTouch 은 가지고 있는 캐릭터의 적 유무에 따라 (Obj, Obj_OnlyTouch_Enemy) 가 결정됨
	
	
	// 스와이프 공격시 충돌되는 오브젝트
	public static int OnlyTouch_All;
	
	
	public static int Touch;
	
	public static int All;
	public static int Weight_All;
	
	
	public static int Life_All;
	
	
	public static void Init(){
		
		// Each shift turns a layer index into its bit, e.g. layer 8 becomes 1 << 8 = 256, so masks
		// can be joined with | below.
		Discern_Me = 1 << Layers.Discern_Me;
		Discern_Ally = 1 << Layers.Discern_Ally;
		Discern_Neutral = 1 << Layers.Discern_Neutral;
		Discern_Enemy = 1 << Layers.Discern_Enemy;
		
		Obj = 1 << Layers.Obj;
		Obj_OnlyTouch = 1 << Layers.Obj_OnlyTouch;
		Obj_OnlyTouch_Enemy = 1 << Layers.Obj_OnlyTouch_Enemy;
		
		Etc = 1 << Layers.Etc;
		Garbage = 1 << Layers.Garbage;
		UI = 1 << Layers.UI;
		
		
		Obj_All = Obj | Obj_OnlyTouch | Obj_OnlyTouch_Enemy;
		
		
		// A ToAlly mask holds a side's own layers and a ToEnemy mask holds every other living
		// side: for Enemy, ToAlly is Discern_Enemy alone while ToEnemy is Me, Ally and Neutral.
		Watch_AllyToAlly = Discern_Me | Discern_Ally;
		Watch_AllyToEnemy = Discern_Neutral | Discern_Enemy;
		Watch_EnemyToAlly = Discern_Enemy;
		Watch_EnemyToEnemy = Discern_Me | Discern_Ally | Discern_Neutral;
		Watch_NeutralToAlly = Discern_Neutral;
		Watch_NeutralToEnemy = Discern_Me | Discern_Ally | Discern_Enemy;
		
		OnlyTouch_All = Obj_OnlyTouch | Obj_OnlyTouch_Enemy;
		
		// Touch leaves out Me and Ally, so a touch query reaches only neutral and enemy characters
		// and the object layers.
		Touch = Discern_Neutral | Discern_Enemy | Obj | Obj_OnlyTouch | Obj_OnlyTouch_Enemy;
		
		// All and Weight_All hold the same bits, and both leave out the two touch-only object
		// layers.
		All = Discern_Me | Discern_Ally | Discern_Neutral | Discern_Enemy | Obj;
		Weight_All = Discern_Me | Discern_Ally | Discern_Neutral | Discern_Enemy | Obj;
		
		Life_All = Discern_Me | Discern_Ally | Discern_Neutral | Discern_Enemy;

	}
	
	
	/// <summary>
	/// Returns the layers on the same side as the given discern; Obj and Obj_OnlyTouch are treated
	/// as enemy-side, Etc maps to its own bit, and any other value, including Obj_OnlyTouch_Enemy,
	/// falls back to Garbage.
	/// </summary>
	public static int GetDiscernToAlly(GO_Discern _Discern){
		switch(_Discern){
		case GO_Discern.Me: return Watch_AllyToAlly;
		case GO_Discern.Ally: return Watch_AllyToAlly;
		case GO_Discern.Neutral: return Watch_NeutralToAlly;
		case GO_Discern.Enemy: return Watch_EnemyToAlly;
		case GO_Discern.Obj: return Watch_EnemyToAlly;
		case GO_Discern.Obj_OnlyTouch: return Watch_EnemyToAlly;
		case GO_Discern.Etc: return Etc;
            default: return Garbage;
		}
	}
	
	/// <summary>
	/// Mirror of GetDiscernToAlly returning the opposing layers; here Etc gets All, so it watches
	/// every character layer plus Obj.
	/// </summary>
	public static int GetDiscernToEnemy(GO_Discern _Discern){
		switch(_Discern){
		case GO_Discern.Me: return Watch_AllyToEnemy;
		case GO_Discern.Ally: return Watch_AllyToEnemy;
		case GO_Discern.Neutral: return Watch_NeutralToEnemy;
		case GO_Discern.Enemy: return Watch_EnemyToEnemy;
		case GO_Discern.Obj: return Watch_EnemyToEnemy;
		case GO_Discern.Obj_OnlyTouch: return Watch_EnemyToEnemy;
		case GO_Discern.Etc: return All;
            default : return Garbage;
		}
	}
	
	
}
