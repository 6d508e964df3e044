/*
 * While the left mouse button is held, sends the attached PolyNavAgent each frame toward the world
 * point under the cursor; the agent is fetched once and cached.
 */
using UnityEngine;

[RequireComponent(typeof(PolyNavAgent))]
public class ClickToMove : MonoBehaviour
{
  private PolyNavAgent _agent;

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

  // Update is called once per frame
  void Update ()
  {
    if (Input.GetMouseButton(0))
    {
      agent.SetDestination(Camera.main.ScreenToWorldPoint(Input.mousePosition));
    }
  }  
}
