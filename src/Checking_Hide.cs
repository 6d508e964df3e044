/*
 * Turns its GameObject off on Awake unless IsClearStage(0, 6) reports true.
 */
using UnityEngine;

public class Checking_Hide : MonoBehaviour
{
    private void Awake()
    {
        if (MonoSave<UData_Stage>.main.IsClearStage(0, 6) == false) gameObject.SetActive(false);
    }
}
