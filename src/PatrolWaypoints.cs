/*
 * Walks a PolyNavAgent through the waypoints in order and loops, advancing whenever the agent
 * reaches or cannot reach its current target.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(PolyNavAgent))]
public class PatrolWaypoints : MonoBehaviour
{
  private PolyNavAgent _agent;

  public List<Vector2> WPoints = new List<Vector2>();

  /// <summary>
  /// Starts at -1 so the first MoveNext targets waypoint 0.
  /// </summary>
  int currentIndex = -1;

  public PolyNavAgent agent
  {
    get
    {
      if (_agent == null)
      {
        _agent = GetComponent<PolyNavAgent>();
      }
      return _agent;
    }
  }

  void OnEnable()
  {
    agent.OnDestinationReached += MoveNext;
    agent.OnDestinationInvalid += MoveNext;
  }

  void OnDisable()
  {
    agent.OnDestinationReached -= MoveNext;
    agent.OnDestinationInvalid -= MoveNext;
  }

  void Start()
  {
    if (WPoints.Count > 0)
      MoveNext();
  }

  void MoveNext()
  {
    // Mathf.Repeat wraps the index: with three waypoints, 2 + 1 becomes 0.
    currentIndex = (int)Mathf.Repeat(currentIndex + 1, WPoints.Count);
    agent.SetDestination(WPoints[currentIndex]);
  }

  void OnDrawGizmosSelected()
  {
    for (int i = 0; i < WPoints.Count; i++)
      Gizmos.DrawSphere(WPoints[i], 0.1f);
  }
}
