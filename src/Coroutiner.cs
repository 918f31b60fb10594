/*
 * Runs a coroutine on a new GameObject that is kept across scene loads, so code without a
 * MonoBehaviour can start one; the host object destroys itself once the work ends.
 */
using UnityEngine;
using System.Collections;


public class Coroutiner
{
	public static Coroutine StartCoroutine(IEnumerator iterationResult)
	{
		GameObject go = new GameObject("Coroutiner");
		CoroutinerInstance coroutiner = go.AddComponent(typeof(CoroutinerInstance)) as CoroutinerInstance;
		
		return coroutiner.ProcessWork(iterationResult);
	}
}

public class CoroutinerInstance : MonoBehaviour
{     
	void Awake()
	{
		GameObject.DontDestroyOnLoad(this);
	}
	
	public Coroutine ProcessWork(IEnumerator iterationResult)
	{
		return StartCoroutine(DestroyWhenComplete(iterationResult));
	}
	
	public IEnumerator DestroyWhenComplete(IEnumerator iterationResult)
	{
		// Waiting on the nested coroutine delays the Destroy until the wrapped work has finished.
		yield return StartCoroutine(iterationResult);
		Destroy(this.gameObject);
	}
}
