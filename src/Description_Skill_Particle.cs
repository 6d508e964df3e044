/*
 * Moves a particle system forward by unscaled frame time each frame, so it keeps playing while
 * Time.timeScale is 0.
 */
using UnityEngine;

public class Description_Skill_Particle : MonoBehaviour
{
    [SerializeField] ParticleSystem particle;

    void Update()
    {
        particle.Simulate(Time.unscaledDeltaTime, true, false);
    }
}
