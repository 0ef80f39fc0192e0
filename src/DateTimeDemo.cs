using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Test script for saving a DateTime to PlayerPrefs and reading it back, and for destroying objects
/// that run coroutines.
/// </summary>
public class DateTimeDemo : MonoBehaviour {

	// Use this for initialization
	public GameObject objectPrefab;
	public GameObject temp;
	void Start ()
	{
		Debug.Log ("DATE TIME NOW = " + System.DateTime.Now);
		// The fixed month-first string is read in the invariant culture, whatever the device's.
		Debug.Log ("CONVERTED = " + System.Convert.ToDateTime("09/18/2018 18:43:16", System.Globalization.CultureInfo.InvariantCulture));
		PlayerPrefs.SetString ("dateString", System.DateTime.Now.ToString ());
		Debug.Log ("PlayerPrefs = " + PlayerPrefs.GetString ("dateString"));

		temp = Instantiate (objectPrefab);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public IEnumerator checking()
	{
		System.DateTime currentDateTime = System.DateTime.Now;
		Debug.Log ("==Checking = CurrentDateTime = " + currentDateTime.ToString ());

		// The difference is taken before the 5 s wait. Every retry starts a new coroutine, and it
		// stops once more than one minute has passed since the saved time.
		System.TimeSpan differenceTimeSpan = currentDateTime - (System.Convert.ToDateTime(PlayerPrefs.GetString("dateString")));

		yield return new WaitForSeconds (5f);

		if (differenceTimeSpan.TotalMinutes > 1) 
		{
			Debug.Log ("1 MINUTE COMPLETED = CurrentDateTime = " + currentDateTime.ToString ());
		}
		else
		{
			StartCoroutine (checking ());
		}
	}

	public void CallButtonCoroutineDemo()
	{
		// The coroutine runs on temp's own component, so it stops when temp is destroyed; once
		// temp is gone there is nothing to start.
		if (temp != null)
			temp.GetComponent<DestroyObjectDemo> ().StartCoroutine (temp.GetComponent<DestroyObjectDemo> ().startCoroutineOfTheObject ());
	}

	public void CallAndDestroyObject()
	{
		DestroyImmediate (temp);
		// Destroying a prefab asset through DestroyImmediate is refused unless asset destruction
		// is allowed.
		DestroyImmediate (objectPrefab);
	}
}
