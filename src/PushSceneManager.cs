/*
 * Waits 0.1 s in a coroutine after the scene starts, then hands control to the default scene.
 */
using UnityEngine;
using System.Collections;

public class PushSceneManager : MonoBehaviour {

	// Use this for initialization
	void Start () {


        StartCoroutine(delay(() =>
            {
                UnityEngine.Application.LoadLevel("default");
            }));

	}
    IEnumerator delay(System.Action callback)
    {

        yield return new WaitForSeconds(0.1f);

        callback();
    }
}
