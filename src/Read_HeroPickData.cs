/*
 * A MonoBehaviour with no fields or behaviour of its own.
 */
using UnityEngine;

public class Read_HeroPickData : MonoBehaviour
{
}
