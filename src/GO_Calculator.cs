/*
 * Static helpers shared by field objects for range tests, squared distances, attack and flee
 * points, facing checks and hit-effect placement, all on the x-y plane.
 */
using UnityEngine;

// GO간 유틸리티 계산을 담당하는 스태틱 클레스
// ex) 두 GO간의 거리를 측정
// ex) 두 GO간의 공격 무방비 검사
// ex) 몬스터에게 최적의 후퇴거리 산출
// ex) 방향에 따른 출력변경 및 사운드 출력변경 계산



public static class GO_Calculator {
	// A가 B를 공격범위 내에 있는지 확인( Aset : 느낌표or손찌검 OR A의 ATTBTYPE 에 따른 값 변경 , Bset : B의 Size 값)
	public static bool CheckInRange(GO _aGO,GO _bGO,GO_Condition _condi) {
		if(_bGO == null) {
			return false;
		}
		// B is in range when the centre distance is under A's attack range plus B's size. For
		// example, 1.5 and 0.5 compare the squared distance with 4. BattleMove trims 0.2, giving
		// 3.24, so a moving attacker closes in further before it counts as in range.
		float aSum = _aGO.go_State.RealAttRange + _bGO.go_State.Size;
		if(_condi == GO_Condition.BattleMove) {
			aSum = aSum - 0.2f;
		}
		if (((Vector2)(_bGO.thisTrans.position - _aGO.thisTrans.position)).sqrMagnitude < (aSum * aSum)) {
			return true;
		}
		return false;
	}

	// 거리 재기 함수 모음
	public static float DistanceSqr(Vector2 _truePos, Vector2 _falsePos) {
		// Squared distance avoids a square root, so compare it only with squared values.
		return (_truePos - _falsePos).sqrMagnitude;
	}
	// A에서 B의 크기만큼 이동하여 만나는 지점 추출
	public static Vector2 GetAttackPosition(GO _aGO,GO _bGO) {
		// For objects, the point lies on the line from B toward A, at range plus size minus 0.4
		// from B's centre, so the attacker stops short of B; other targets use B's position.
		if (_bGO.CharType == GO_CharType.Object || _bGO.CharType == GO_CharType.Object_BombDestory) {
			Vector2 differenceNormalized = GetDifferenceNormalized(_bGO.transform.position, _aGO.transform.position);
			float distance = _aGO.go_State.RealAttRange + _bGO.go_State.Size -0.4f;
			return differenceNormalized * distance + new Vector2(_bGO.thisTrans.position.x, _bGO.thisTrans.position.y);
		} else {
			return _bGO.thisTrans.position;
		}
	}
	// 후퇴경로 가능여부 판별 및 포인트 리턴
	public static Vector2 CheckFleePos(GO _aGo) {
		Collider2D col = Physics2D.OverlapCircle(_aGo.thisTrans.position, _aGo.go_State.Size + 1f,_aGo.WatchLayer_Enemy);
		if(col != null) {
			// The direction to the found enemy is reversed and scaled to 3.5 to 4.5 units, giving
			// a point on the far side. Vector2.zero means no enemy was within Size plus 1.
			Vector2 normalizeVec = GetDifferenceNormalized(_aGo.thisTrans.position , col.transform.position) * - Random.Range (3.5f,4.5f);
			Vector2 convertVec = new Vector2(normalizeVec.x + _aGo.thisTrans.position.x, normalizeVec.y + _aGo.thisTrans.position.y);
			return convertVec;
		}
		return Vector2.zero;
	}
	
	// 방향을 Vector2로 산출
	public static Vector2 GetDifferenceNormalized(Vector2 posA, Vector2 posB) {
		// Unit direction from posA to posB; identical points give a zero vector.
		return new Vector2(posB.x - posA.x, posB.y - posA.y).normalized;
	}
	// 서로의 방향을 체크하여 해당 bool 리턴
	public static bool GetTargetToRight(Vector2 posA, Vector2 posB) {
		// Equal x counts as not to the right.
		if (posA.x < posB.x) {
			return true;
		} 
		return false;
	}

	// 밀어내기 이펙트 값 계산
	public static Vector2 GetTargetToBlowEffectPos(GO goA, Vector2 posB) {
		// 크기 계산한거 
		float sum = goA.go_State.Size * 0.35f;
		Vector2 convertPos = goA.thisTrans.position;
		if (goA.thisTrans.position.x < posB.x) {
			convertPos = new Vector2(convertPos.x + UnityEngine.Random.Range(0, sum), convertPos.y);
		} else {
			convertPos = new Vector2(convertPos.x - UnityEngine.Random.Range(0, sum), convertPos.y);
		}
		// The x offset is up to 0.35 of Size toward posB. Only when the vertical gap exceeds that
		// does y also shift toward posB, by 0.35 to 0.7 of Size (0.7 to 1.4 for Size 2).
		if(Mathf.Abs( goA.thisTrans.position.y - posB.y) > sum) {
			float tmpSum = goA.go_State.Size * 0.7f;
			if (goA.thisTrans.position.y < posB.y) {
				convertPos = new Vector2(convertPos.x, convertPos.y + UnityEngine.Random.Range(sum, tmpSum));
			} else {
				convertPos = new Vector2(convertPos.x, convertPos.y - UnityEngine.Random.Range(sum, tmpSum));
			}
		}
		return convertPos;
	}
}
