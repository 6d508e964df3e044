/*
 * Slows a PolyNavAgent as it rises. InverseLerp clamps the height into 0 to 1, so with the
 * defaults an agent at y = 0 moves at 5, at y = 2.5 it moves at 3, and at y = 5 or above it moves
 * at 1.
 */
using UnityEngine;

public class ChangeSpeedOnDepth : MonoBehaviour {

  public float maxSpeed = 5f;

  public float minY;

  public float maxY = 5f;

  public float minSpeed = 1f;

  PolyNavAgent _agent;
  PolyNavAgent agent
  {
    get {
      if (_agent != null)
        return _agent;
      else
        return _agent = GetComponent<PolyNavAgent> ();
    }
  }
	
	void Update () {
    float t = Mathf.InverseLerp (minY, maxY, transform.position.y);
    agent.maxSpeed = Mathf.Lerp (maxSpeed, minSpeed, t);
	}

}
