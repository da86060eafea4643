/*
 * Stores the cube the player last picked, and resets the two selection objects to selected1's
 * starting material 0.3 seconds after ReturnMaterials is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Game : MonoBehaviour
{
    public GameObject selected1, selected2;
    private Material defMat;
    public Cube clickedCube;

    // Use this for initialization
    void Start()
    {
        // Taken before any highlight is applied, so this is the material that SetDefaultMaterials
        // puts back.
        defMat = selected1.GetComponent<MeshRenderer>().material;
    }

    public void setSelected(Cube clickedOn)
    {
        clickedCube = clickedOn;
    }

    public Cube getSelected()
    {
        return clickedCube;
    }

    public void ReturnMaterials()
    {
        StartCoroutine(SetDefaultMaterials());
    }

    private IEnumerator SetDefaultMaterials()
    {
        yield return new WaitForSeconds(0.3f);
        selected1.GetComponent<MeshRenderer>().material = defMat;
        selected2.GetComponent<MeshRenderer>().material = defMat;
    }
}
