/*
 * Toggles the attached Light on for timeOn seconds, then off for timeOff seconds, repeating; each
 * switch stores the absolute time of the next change.
 */
using UnityEngine;

public class BlinkingLight : MonoBehaviour
{
    public float timeOn;
    public float timeOff;
    bool state = true;
    float nextChange;
    Light l;
    // Start is called before the first frame update
    void Start()
    {
        l = GetComponent<Light>();
        nextChange = Time.time + timeOn;
    }

    // Update is called once per frame
    void Update()
    {
        if(Time.time >= nextChange)
        {
            if (state)
            {
                // Intervals count from the frame that noticed the deadline, so a late frame delays
                // all later switches.
                nextChange = Time.time + timeOff;
                state = false;
                l.enabled = false;
            }
            else
            {
                nextChange = Time.time + timeOn;
                state = true;
                l.enabled = true;
            }
        }
    }
}
