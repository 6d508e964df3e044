/*
 * Looks up project layer indices by name once and keeps them in static fields so other code avoids
 * repeated string lookups. Init must run before LayerMasks.Init, which shifts these indices into
 * bit masks; before Init every field is 0, Unity's Default layer. The names must match the
 * project's layer settings exactly, or NameToLayer returns -1 for that field.
 */
using UnityEngine;

public static class Layers{
	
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
	
	public static int Lobby_Background;
	public static int Lobby_Mid;
	public static int Lobby_Front;
	
	public static int UI;
	public static int Obstacle;
	
	
	
	public static void Init(){
		
		Discern_Me = LayerMask.NameToLayer("Discern_Me");
		Discern_Ally = LayerMask.NameToLayer("Discern_Ally");
		Discern_Neutral = LayerMask.NameToLayer("Discern_Neutral");
		Discern_Enemy = LayerMask.NameToLayer("Discern_Enemy");
		
		Obj = LayerMask.NameToLayer("Obj");
		Obj_OnlyTouch = LayerMask.NameToLayer("Obj_OnlyTouch");
		Obj_OnlyTouch_Enemy = LayerMask.NameToLayer("Obj_OnlyTouch_Enemy");
		
		Etc = LayerMask.NameToLayer("Etc");
		Garbage = LayerMask.NameToLayer("Garbage");

        Lobby_Background = LayerMask.NameToLayer("Lobby_Background");
        Lobby_Mid = LayerMask.NameToLayer("Lobby_Mid");
        Lobby_Front = LayerMask.NameToLayer("Lobby_Front");

        UI = LayerMask.NameToLayer("UI");
		Obstacle = LayerMask.NameToLayer("Obstacle");

	}

    /// <summary>
    /// Gives the layer index a game object of the given discern should sit on; unlike the
    /// LayerMasks lookups this one handles Obj_OnlyTouch_Enemy, and only values with no case land
    /// on Garbage.
    /// </summary>
    public static int GetDiscernToGOLayer(GO_Discern _Discern)
    {
        switch (_Discern)
        {
            case GO_Discern.Me: return Discern_Me;
            case GO_Discern.Ally: return Discern_Ally;
            case GO_Discern.Neutral: return Discern_Neutral;
            case GO_Discern.Enemy: return Discern_Enemy;
            case GO_Discern.Obj: return Obj;
            case GO_Discern.Obj_OnlyTouch: return Obj_OnlyTouch;
		    case GO_Discern.Obj_OnlyTouch_Enemy: return Obj_OnlyTouch_Enemy;
		    case GO_Discern.Etc: return Etc;
            default: return Garbage;
        }
    }
	
}
