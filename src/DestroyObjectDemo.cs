using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DestroyObjectDemo : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public IEnumerator startCoroutineOfTheObject()
	{
		Debug.Log ("Into startCoroutineOfTheObject = " + this.gameObject.name);
		// Logs 0 to 10 inclusive, so it makes eleven steps of 0.5 s each.
		for (int i = 0; i <= 10; i++) 
		{
			Debug.Log (" i ===> " + i);
			yield return new WaitForSeconds(0.5f);
		}
		yield return new WaitForSeconds (0.3f);
	}

	void OnDestroy()
	{
		Debug.LogError ("DESTROYED");
		// Stops the logging coroutine, which runs on this component.
		StopAllCoroutines ();
	}
}
