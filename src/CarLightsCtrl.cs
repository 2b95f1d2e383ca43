/*
 * Drives a car's turn, brake and reverse signals from cross-platform input each frame: a turn
 * light is lit only while steering that way with throttle or reverse applied, the brake lights
 * follow the Jump button, and a backing-up sound repeats while reversing.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class CarLightsCtrl : MonoBehaviour
{
    public GameObject[] breakLight;
    public GameObject[] rightLight;
    public GameObject[] leftLight;


    // Use this for initialization
    void Start () {
    
    }
	
	// Update is called once per frame
	void Update () {
        //turn right light on
        if (CrossPlatformInputManager.GetAxis("Horizontal") > 0 && CrossPlatformInputManager.GetAxis("Vertical") != 0)
        {
            SetLightsOn(rightLight);
        }
        else
        {
            SetLightsOn(rightLight, false);
        }
        //Turn left light on
        if (CrossPlatformInputManager.GetAxis("Horizontal") < 0 && CrossPlatformInputManager.GetAxis("Vertical") != 0)
        {
            SetLightsOn(leftLight);
        }
        else
        {
            SetLightsOn(leftLight, false);
        }
        //Turn brake light on
        if (CrossPlatformInputManager.GetButton("Jump"))
        {
            SetLightsOn(breakLight);
        }
        else
        {
            SetLightsOn(breakLight, false);
        }
        //Backing up with alert light
	    if (CrossPlatformInputManager.GetAxis("Vertical") < 0)
	    {
	        // Velocity is turned into the car's local frame, so a z below -2 means moving backward
	        // faster than 2 units per second, whatever the heading.
	        if (transform.InverseTransformVector(GetComponent<Rigidbody>().velocity).z < -2.0f)
	        {
	            if (!isBackPlaying)
	            {
	                // isBackPlaying keeps InvokeRepeating from being stacked every frame; the
	                // sound first plays after 0.1 seconds, then every second until cancelled.
	                isBackPlaying = true;
	                InvokeRepeating("PlayBackSound",0.1f,1);
	            }
	        }
	        else
	        {
	            if (isBackPlaying)
	            {
	                isBackPlaying = false;
	                CancelInvoke("PlayBackSound");
	            }
	        }
	    }
	    else
	    {
	        if (isBackPlaying)
	        {
	            isBackPlaying = false;
	            CancelInvoke("PlayBackSound");
	        }
	    }
	}

    private bool isBackPlaying;

    void PlayBackSound()
    {
        MasterAudio.PlaySound3DAtVector3("CarBackSound",transform.position);
    }


    /// <summary>
    /// Sets every object in array active or inactive; isOn defaults to true.
    /// </summary>
    public void SetLightsOn(GameObject[] array, bool isOn = true)
    {
        for (int i = 0; i < array.Length; i++)
        {
            array[i].SetActive(isOn);
        }
    }


}
