/*
 * Singleton component with no members of its own, reachable through MonoSingleton.
 */
using UnityEngine;

public class HeroRecruit : MonoSingleton<HeroRecruit> {
    
}
