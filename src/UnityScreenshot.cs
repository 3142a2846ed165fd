/*
 * Clicking this object's collider saves a screenshot named after the GameObject.
 */
using UnityEngine;

public class UnityScreenshot : MonoBehaviour 
{

	private void OnMouseDown() 
	{
		ScreenCapture.CaptureScreenshot(gameObject.name + ".png");
	}

}
