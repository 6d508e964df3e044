/*
 * Spawns 1000 copies of one prefab on start, at random positions in a 100 by 100 square around the
 * origin.
 */
using UnityEngine;

public class TestParticle : MonoBehaviour {
    [SerializeField] private GameObject aaa;
    private const int maxCount = 1000;

    void Start() {
        for (int i = 0; i < maxCount; i++) {
            GameObject temp = Instantiate(aaa);
            temp.transform.position = new Vector3(Random.Range(-50f, 50f), Random.Range(-50f, 50f), 0f);
        }
    }
}
