/*
 * Caches sorting layer IDs looked up by name, because renderers take IDs rather than names;
 * LoadManager.Init fills them before they are read. GetLayerID maps a particle layer choice onto
 * one of these IDs.
 */
using UnityEngine;

public static class SortLayers{
	
	public static int Floor;	// 바닥 천
	public static int Garbage;   // 폐허
	public static int ObjectBot;
	public static int ParticleBot;	// 바닥 타일 이펙트
	public static int Character;    // 캐릭 위치 1
	public static int ParticleMid;  // 캐릭 위치 2
	public static int ObjectTop;
	public static int ParticleTop;  // 최상위
	public static int UI;
	
	public static int Drop;
	
	
	public static void Init(){
		Floor = SortingLayer.NameToID("Floor");
		
		ObjectBot = SortingLayer.NameToID("ObjectBot");
		Garbage = SortingLayer.NameToID("Garbage");
		
		ParticleBot = SortingLayer.NameToID("ParticleBot");
		Character = SortingLayer.NameToID("Character");
		ParticleMid = SortingLayer.NameToID("ParticleMid");
		ObjectTop = SortingLayer.NameToID("ObjectTop");
		ParticleTop = SortingLayer.NameToID("ParticleTop");
		
		UI = SortingLayer.NameToID("UI");
		
		Drop = SortingLayer.NameToID("Drop");
	}
	
	
	/// <summary>
	/// Only four particle choices are mapped; any other GO_ParticleLayer value draws on
	/// ParticleTop.
	/// </summary>
	public static int GetLayerID(GO_ParticleLayer _s){
		switch(_s){
		case GO_ParticleLayer.Garbage: return Garbage;
		case GO_ParticleLayer.ParticleBot: return ParticleBot;
		case GO_ParticleLayer.ParticleMid: return ParticleMid;
		case GO_ParticleLayer.ParticleTop: return ParticleTop;
		default: return ParticleTop;
		}
	}
	
	
}
