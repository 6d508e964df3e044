/*
 * Runs the one-time startup of the static tables in dependency order, with Layers before
 * LayerMasks; isLoad makes every later call return at once.
 */
using UnityEngine;

public static class LoadManager {
	
	public static bool isLoad = false;
	
	public static void Init(){
		if(isLoad) return;
		isLoad = true;
		
		Application.targetFrameRate = 50;
		
		Size.Init();
		Layers.Init();
		LayerMasks.Init();
		SortLayers.Init();
		AnimHash.Init();
		
		LoadSCData.Init();
		LoadTextData.Init();
	}
	
}
