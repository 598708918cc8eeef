/*
 * Starts loading the game scene asynchronously and logs once loading completes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashLoader : MonoBehaviour {
	
	IEnumerator Start ()
	{
		AsyncOperation async = SceneManager.LoadSceneAsync("game");
		
		yield return async;
		
		Debug.Log("Loading complete");
	}
}
