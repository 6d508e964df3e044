/*
 * Sends a PolyNavAgent to a randomly chosen waypoint one second after start, and again whenever it
 * reaches or cannot reach its destination, so the same point can be picked twice in a row.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(PolyNavAgent))]
public class PatrolRandomWaypoints : MonoBehaviour
{
  private PolyNavAgent _agent;

  public List<Vector2> WPoints = new List<Vector2>();

  public PolyNavAgent agent
  {
    get
    {
      if (!_agent)
      {
        _agent = GetComponent<PolyNavAgent>();
      }
      return _agent;
    }
  }

  void OnEnable()
  {
    agent.OnDestinationReached += MoveRandom;
    agent.OnDestinationInvalid += MoveRandom;
  }

  /// <summary>
  /// Removing the handlers on disable keeps a later OnEnable from adding them a second time.
  /// </summary>
  void OnDisable()
  {
    agent.OnDestinationReached -= MoveRandom;
    agent.OnDestinationInvalid -= MoveRandom;
  }

  IEnumerator Start()
  {
    yield return new WaitForSeconds(1f);
    if (WPoints.Count > 0)
      MoveRandom();
  }

  void MoveRandom()
  {
    // Random.Range with int bounds excludes the upper one, giving an index from 0 to Count - 1.
    agent.SetDestination(WPoints[Random.Range(0, WPoints.Count)]);
  }

  void OnDrawGizmosSelected()
  {
    for (int i = 0; i < WPoints.Count; i++)
      Gizmos.DrawSphere(WPoints[i], 0.05f);
  }
}
