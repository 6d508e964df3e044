/*
 * Moves and shakes the story camera with coroutines; no call cancels another, so overlapping moves
 * or shakes run together.
 */
using UnityEngine;
using System.Collections;

public class StoryCamera : MonoSingleton<StoryCamera> {
	[SerializeField] private Camera thisCamera;
	[SerializeField] private Transform thisTrans;

	private const float _shakeT = 0.1f;
	private const float z = -10;
	private const float zoomSize = 7;

	public void SetMove(float _speed, Vector3 _pos) {
		StartCoroutine(IEMove(_speed, thisTrans.position, _pos));
	}
	
	/// <summary>
	/// moveSpeed is a duration, so SetMove(30, ...) reaches the target after 30 seconds.
	/// </summary>
	private IEnumerator IEMove(float moveSpeed, Vector3 _startPos, Vector3 _targetPos) {
		float _time = 0;
		
		while (true) {
			yield return null;
			_time += Time.deltaTime;
			thisTrans.position = Vector3.Lerp(_startPos, _targetPos, _time / moveSpeed);
			if (_time >= moveSpeed) break;
		}
	}	

	public void Shake() {
		StartCoroutine(animShake(0.5f, 0.99f));
	}

	private IEnumerator animShake(float _time, float _zoom) {
		bool countShake = true;
		float tempTime = 0;
		bool zooms = false;
		
		while (tempTime < _time) {
			yield return new WaitForSeconds(_shakeT);
			// Adds one frame's deltaTime per 0.1-second wait, so at 60 fps about 30 toggles
			// between size 7 and 6.93 happen before it passes 0.5.
			tempTime += Time.deltaTime;

			if (zooms) {
				zooms = false;
				thisCamera.orthographicSize = zoomSize;
			} else {
				zooms = true;
				thisCamera.orthographicSize = zoomSize * _zoom;
			}
			
			countShake = !countShake;
		}
		
		thisCamera.orthographicSize = zoomSize;
	}
}
