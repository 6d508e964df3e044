/*
 * Keeps a ring of 50 pre-made particle systems and plays the next one at a given position and
 * color.
 */
using UnityEngine;

public class OnParticleManager : MonoSingleton<OnParticleManager>
{
    const int count = 50;
    int nowIdx;

    [SerializeField]
    GameObject prefab;

    ParticleSystem[] particles = new ParticleSystem[count];

    public static Color baseColor = new Color(75f/ 255f, 240f / 255f, 1,1);

    private void Awake()
    {
        for (int i = 0; i < count; i++)
        {
            particles[i] = Instantiate(prefab).GetComponent<ParticleSystem>();
            particles[i].transform.SetParent(transform);
        }
    }

    public void Play(Vector3 _pos, Color _color)
    {
        // The index advances before use, so the first call uses slot 1; after 50 calls the oldest
        // system is reused even if it is still playing.
        nowIdx++;
        if (nowIdx >= count) { nowIdx = 0; }
        var main        = particles[nowIdx].main;
        main.startColor = _color;
        particles[nowIdx].transform.position = _pos;
        particles[nowIdx].Play();
    }
}
