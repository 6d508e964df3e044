/*
 * Declares a Unity component whose Start and Update do nothing.
 */
using UnityEngine;

public class UData_Achive : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}
