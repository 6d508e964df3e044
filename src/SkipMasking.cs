/*
 * Has no members, so any effect comes only from being attached.
 */
using UnityEngine;

public class SkipMasking : MonoBehaviour {}
