/*
 * Each frame, after all Update calls, records whether the player's current missile is named "EMP"
 * and logs the result.
 */
using UnityEngine;

public class InGameUI : MonoBehaviour
{
    public bool usingEmp;
    public bool canShoot;

    private void LateUpdate()
    {
        // The name must match "EMP" exactly, so any other name sets it false.
        usingEmp = FindObjectOfType<PlayerControllerTemporary>().missile.name == "EMP";
        print(usingEmp);
    }
}
