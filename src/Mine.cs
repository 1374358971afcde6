using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Used by the player's missile, the emp, it allows it to mood mines to disabled
/// </summary>
[RequireComponent(typeof(FieldOfView))]
public class Mine : MonoBehaviour
{
    //if the mine is active
    public bool isActive;

    Material originalMat;

    public Material materialToSwap;

    // Start is called before the first frame update
    void Start()
    {
        // Kept so EnableMine can put back the material this renderer started with.
        originalMat = GetComponent<Renderer>().material;
    }

    /// <summary>
    /// Used by the EMP script, it disables the mine
    /// </summary>
    /// <param name="delay"></param>
    public void DisableMine(float delay)
    {
        print("asdasd");
        // Started by method name, so renaming DisableMineWithDelay breaks this call; a new call
        // stops the running timer, so the latest disable holds for its full delay.
        StopCoroutine("DisableMineWithDelay");
        StartCoroutine("DisableMineWithDelay", delay); } 

    /// <summary>
    /// A Coroutine that disables the mine, then once disableForSeconds has passed, it enables once again
    /// </summary>
    /// <param name="disableForSeconds"></param>
    /// <returns></returns>
    public IEnumerator DisableMineWithDelay(float disableForSeconds)
    {
        //disable basically everything
        isActive = false;
        // White marks the mine as disabled.
        GetComponent<Renderer>().material.color = Color.white;
        GetComponent <FieldOfView>().StartDrawFieldView(5, false, 361, false);
        //wait 
        yield return new WaitForSeconds(disableForSeconds);
        //enable once we are done waiting
        EnableMine();
        GetComponent<FieldOfView>().StopDrawFieldView();
    }

    /// <summary>
    /// Used by the disablemine, it enables the mine
    /// </summary>
    public void EnableMine()
    {
        isActive = true;
        // Restore the stored material first, then tint it red as the active colour.
        GetComponent<Renderer>().material = originalMat;
        GetComponent<Renderer>().material.color = Color.red; 
    }

    /// <summary>
    /// Contact only matters while active; the player is killed by zeroing health, not destroyed
    /// here.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        //if the mine is active and the parent gameobject has a player script, destroy the player
        if (isActive && collision.gameObject.GetComponent<PlayerControllerTemporary>())
            collision.gameObject.GetComponent<PlayerControllerTemporary>().health = 0;
        
    }
    

}
