/*
 * Runs an iterator as a coroutine for callers without their own MonoBehaviour: StartCoroutine
 * spawns a GameObject carrying a CoroutinerInstance, which survives scene loads and removes that
 * GameObject once the iterator ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Coroutiner 
{

    public static Coroutine StartCoroutine (IEnumerator iterationResult)
    {
        GameObject go = new GameObject ("Coroutiner");
		
        CoroutinerInstance ci = go.AddComponent<CoroutinerInstance> ();

        return ci.ProcessWork (iterationResult);
    }
}
public class CoroutinerInstance : MonoBehaviour {
	private void Awake ()
    {
        Object.DontDestroyOnLoad (this);
    }
    public Coroutine ProcessWork (IEnumerator iterationResult)
    {
        return StartCoroutine (DestroyWhenComplete (iterationResult));
    }

    public IEnumerator DestroyWhenComplete (IEnumerator iterationResult)
    {
        // Waiting on the nested coroutine makes the destroy below happen only after the caller's
        // iterator has finished.
        yield return StartCoroutine (iterationResult);
        Object.Destroy (this.gameObject);
    }
}
