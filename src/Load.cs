/*
 * Waits three seconds after the scene starts, then loads MenuScene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Load : MonoBehaviour
{
    private IEnumerator Start()
    {
        yield return new WaitForSeconds(3f);
        SceneManager.LoadScene("MenuScene");
    }
	
}
