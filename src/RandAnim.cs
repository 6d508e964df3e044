/*
 * Turns on one randomly picked entry of objs when the object starts.
 */
using UnityEngine;
public class RandAnim : MonoBehaviour
{
    [SerializeField] GameObject[] objs;
	void Start ()
    {
        objs[Random.Range(0, objs.Length)].SetActive(true);
	}
}
