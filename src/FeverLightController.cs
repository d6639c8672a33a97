/*
 * Sways the light mesh around its z axis with a looping iTween rotation tinted with LightColor.
 * Enabling resumes any tween component, reapplies the colour and starts the rotation, and
 * disabling pauses the tween.
 */
using UnityEngine;
using System.Collections;

public class FeverLightController : MonoBehaviour {

	[SerializeField] private float AddRotateZ = 180;
	[SerializeField] private float RotateTime = 1.0f;
	[SerializeField] private Color LightColor = new Color(1.0f,1.0f,1.0f,1.0f);

	private void OnEnable()
    {
        if (gameObject.GetComponent<iTween>() != null)
        {
            gameObject.GetComponent<iTween>().isRunning = true;
            gameObject.GetComponent<iTween>().isPaused = false;
        }
		gameObject.GetComponent<MeshRenderer>().material.SetColor("_Color",LightColor);
		ITweenFeverLightRotate();
	}

    private void OnDisable()
    {
        gameObject.GetComponent<iTween>().isRunning = false;
        gameObject.GetComponent<iTween>().isPaused = true;
	}

	private void ITweenFeverLightRotate()
	{
		
		Hashtable hash = new Hashtable ();
		hash.Add("z", AddRotateZ);
		hash.Add("easetype", iTween.EaseType.easeInOutCubic);
		hash.Add("time", RotateTime);
		hash.Add("looptype", iTween.LoopType.pingPong);
		
		// With pingPong the light turns AddRotateZ degrees over RotateTime and then back,
		// repeating; the defaults of 180 and 1 give a half turn each way per second.
		iTween.RotateAdd (this.gameObject, hash);
		
	}
}
