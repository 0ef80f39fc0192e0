using UnityEngine;
using UnityEngine.UI;

public class SpinWheelDemo : MonoBehaviour
{

	// Use this for initialization
	public GameObject spinWheelSprite;
	public int winnerNumber;
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}


	public void RotateWheel()
	{
		// Turns ten full circles plus 45 degrees over 5 s, so the wheel always stops 45 degrees
		// past its start. winnerNumber is not used.
		LeanTween.rotate (spinWheelSprite.GetComponent<RectTransform>(), 3600 + 45, 5).setEaseOutCirc ().setOnUpdate ((float val) => {
		});
	}
}
