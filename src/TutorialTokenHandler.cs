/*
 * A component whose Start and Update are empty, so it adds no behavior.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialTokenHandler : MonoBehaviour
{
	
	void Start()
	{
		
	}

	
	void Update()
	{
		
	}
}
