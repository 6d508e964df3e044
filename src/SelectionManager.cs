/*
 * Empty singleton; it only offers scene-wide access to its instance.
 */
using UnityEngine;

public class SelectionManager : MonoSingleton<SelectionManager>
{
}
