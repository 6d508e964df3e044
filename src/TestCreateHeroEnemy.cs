/*
 * Test helper. On start it scales hero 0's max HP and attack by rotio and refills HP. Setting
 * makeHero to 1000 plus a character index in the Inspector spawns that character as an enemy hero
 * five units above the camera, with its stats scaled the same way.
 */
using UnityEngine;

public class TestCreateHeroEnemy : MonoBehaviour {
	[SerializeField] private int makeHero = -1;
	[SerializeField] private float rotio = 1f;

	private void Start() {
		if(rotio != 1f) {
			// A rotio of 1.5 turns 200 max HP into 300. The int cast drops any fraction.
			MonoSingleton<HeroManager>.instance.GetHero(0).go_State.MaxHp = (int)(MonoSingleton<HeroManager>.instance.GetHero(0).go_State.MaxHp * rotio);
			MonoSingleton<HeroManager>.instance.GetHero(0).go_State.Att = (int)(MonoSingleton<HeroManager>.instance.GetHero(0).go_State.Att * rotio);
			MonoSingleton<HeroManager>.instance.GetHero(0).go_State.Hp = MonoSingleton<HeroManager>.instance.GetHero(0).go_State.MaxHp;
		}
    }

    void Update () {
		if (makeHero >= 1000) {
			Make();
		}
	}

	private void Make() {
        // 1012 becomes index 12. The value drops below 1000 here, so a spawn that throws is not
        // retried.
        makeHero -= 1000;

		Vector3 _pos = MonoSingleton<CameraManager>.instance.thisTrans.position;
		_pos = new Vector3(_pos.x, _pos.y + 5, 0);

		try {
			GO_Character _char = Instantiate(GetCharData.instance.GetItem(makeHero).prefab).GetComponent<GO_Character>();
			_char.Init(transform, (Vector2)_pos, 1, GO_Discern.Enemy, GO_CharType.Hero, makeHero);
			
			makeHero = -1;

			_char.go_State.MaxHp = (int)(rotio * _char.go_State.MaxHp);
			_char.go_State.Att = (int)(rotio * _char.go_State.Att);
			_char.go_State.Hp = _char.go_State.MaxHp;
			// Every spawn also calls RecoverHp(1f) on hero 0.
			MonoSingleton<HeroManager>.instance.GetHero(0).go_State.RecoverHp(1f);

		}
		catch {
		}
	}
	
}
