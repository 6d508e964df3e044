/*
 * Base for every field object. Init_GO caches the transform and game object, sets the physics
 * layer and the ally and enemy layer masks from Discern, and, when a GO_State is attached, builds
 * its stats by character type. AddForce starts a short knockback and CalculatorAddForce moves the
 * object along it, so CalculatorAddForce has to be called every frame for the push to play out.
 * Dead and Interaction are left to subclasses.
 */
using UnityEngine;

public abstract class GO : MonoBehaviour {
	public GO_Type Type;
	public GO_CharType CharType;
	private const float _addForceSpeed = 0.2f;

	//적인지 용사인지
	public GO_Character _GoChar;

	public int GroupIdx = 0;
	[HideInInspector]
	public int Level;

	[HideInInspector]
	public GO_Discern Discern;
	[HideInInspector]
	public bool isActive;
	[HideInInspector]
	public int WatchLayer_Ally;
	[HideInInspector]
	public int WatchLayer_Enemy;
	[HideInInspector]
	public Transform thisTrans;
	[HideInInspector]
	public GameObject thisGobj;
	
	public GO_State go_State;
	public GO_Sprites go_Sprites;
	public SpecialOption specialOption;

	private float addForceTime = 0;
	private Vector2 addForceVec = Vector2.zero;

	public int Sound_Destory = 0;
	public int Sound_Function0 = 0;
	public int Sound_Function1 = 0;

	public void Init_GO(int _level, GO_Discern _discern, GO_CharType _charType = GO_CharType.None,int _DeckIdx = 0,HeroGrade _grade = HeroGrade.Normal) {
		isActive = true;
		thisTrans = base.transform;
		thisGobj = base.gameObject;
		
		Level = _level;
		Discern = _discern;
		thisGobj.layer = Layers.GetDiscernToGOLayer(Discern);
		WatchLayer_Ally = LayerMasks.GetDiscernToAlly(Discern);
		WatchLayer_Enemy = LayerMasks.GetDiscernToEnemy(Discern);
		// Passing GO_CharType.None keeps the type set on the prefab.
		if (_charType != GO_CharType.None) {
			CharType = _charType;
		}

		if (go_State != null) {
			go_State.Init(this);
			switch (CharType) {
				// 용사 일 경우
				case GO_CharType.Hero:
					// Heroes take their stats and special option from the deck entry at _DeckIdx.
					HeroState setDelivery = Delivery.heroDeliverys[_DeckIdx].Item.GetState();
					specialOption = Delivery.heroDeliverys[_DeckIdx].Item.GetSpecialState();
					go_State.InitState(setDelivery);
					break;
				case GO_CharType.PrisonerHero:
					float startCpr = HeroBaseInfo.instance.GetInfo(_DeckIdx).State.GetHopeCpToRatio(LevelDesing.GetLevelToPrisonCp(GameSetting.HeroTeamLevel), HeroBaseInfo.instance.GetInfo(_DeckIdx).correctionCP, SpecialOption.None);
					HeroState setDelivery2 = HeroBaseInfo.instance.GetInfo(_DeckIdx).State;
					// Grade raises the starting ratio: 2.0 becomes 2.1 for Rare, 2.2 for Hero and
					// 2.4 for Legend, and stays 2.0 for Normal.
					switch (_grade) {
						case HeroGrade.Rare:
							startCpr *= 1.05f;
							break;
						case HeroGrade.Hero:
							startCpr *= 1.1f;
							break;
						case HeroGrade.Legend:
							startCpr *= 1.2f;
							break;

					}
					setDelivery2.SetCPR(startCpr);

					go_State.InitState(setDelivery2);
					// Only graded prisoner heroes receive the hero's special option and motion.
					if(_grade != HeroGrade.Normal) {
						specialOption = HeroBaseInfo.instance.GetInfo(_DeckIdx).specialOption;
						go_State.HeroOnly_ApplyMotion(_DeckIdx);
					}
					break;
				// 포로 일 경우
				case GO_CharType.Prisoner:
					// Prisoners keep the Hp, Att and AttSpeed already on their state and take only
					// a new ratio, derived from the hero team level.
					HeroState tmpState = new HeroState(go_State.Hp, go_State.Att,go_State.AttSpeed,0,SpecialOption.None);
					tmpState.SetCPR(LevelDesing.GetLevelToCPR(GameSetting.HeroTeamLevel));
					go_State.InitState(tmpState);
					break;

				// 몬스터 일 경우
				case GO_CharType.Mons:
				case GO_CharType.MonBoss:
				case GO_CharType.MonsSummon:
					// Monsters do the same with the stage ratio; other types, such as objects, get
					// only go_State.Init.
					HeroState stageState = new HeroState(go_State.Hp, go_State.Att, go_State.AttSpeed, 0, SpecialOption.None);
					stageState.SetCPR(GameSetting.StageCPR);

					go_State.InitState(stageState);
					break;
			}
		}
	}
	public void AddForce(Vector2 _normalize,float _force,float _speed = _addForceSpeed) {
		// Non-Life objects ignore positive forces, so only Life objects can be pushed.
		if(Type != GO_Type.Life) {
			if(_force > 0) {
				return;
			}
		}
		addForceTime = _addForceSpeed;
		// The velocity spreads the push over 0.2 s, so the total move is about _force; for
		// example, 0.45 gives 2.25 units per second for 0.2 s.
		addForceVec = (_normalize * _force) / _addForceSpeed;
	}
	public void CalculatorAddForce() {
		// Each call moves the object by velocity times frame time until the timer runs out; the
		// frame that crosses zero still moves, so the distance can slightly exceed _force.
		if(addForceTime <= 0) {
				return;
		}
		addForceTime -= Time.deltaTime;
		thisTrans.position += new Vector3(addForceVec.x * Time.deltaTime, addForceVec.y * Time.deltaTime, 0);
	}
	public abstract void Dead();
	public abstract void Interaction(GO_InteractionType _inter,GO _target = null);
}
