using UnityEngine;

public class StayingAlive : MonoBehaviour
{
    float t;
    public float heartbeatSpeed = 1f;
    public float lowerLimit = 0.5f;
    public float upperLimit = 1.5f;
    public float scaleOffset;
    public float goalNumber = 1;
    float currentHeartbeatScale;
    float returnedScale;

    private void Update()
    {
        //This will always need to be called as it controls the actual beating of the heartbeat
        scaleOffset = upperLimit - lowerLimit;
        t = Time.time * heartbeatSpeed;
        // PingPong over the span plus lowerLimit keeps the scale between lowerLimit and
        // upperLimit; z is set to 0.
        transform.localScale = new Vector3(Mathf.PingPong(t, scaleOffset) + lowerLimit, Mathf.PingPong(t, scaleOffset) + lowerLimit, 0f);


        if (Input.GetKeyDown(KeyCode.Space))
        {
            currentHeartbeatScale = transform.localScale.x;
            ScaleCalculation(currentHeartbeatScale);
            Debug.Log(returnedScale);
        }
    }

    enum Calculation
    {
        Linear
    }

    //Returns a value [0,1] representing a % between the 3 lerp values
    public float ScaleCalculation(float currentHeartbeatScale)
    {
        returnedScale = (currentHeartbeatScale - lowerLimit) / (goalNumber - lowerLimit);

        //When value exceeds our goalNumber, our value will start to decrease
        if (returnedScale > 1)
        {
            returnedScale = (upperLimit - currentHeartbeatScale) / (upperLimit - goalNumber);
        }

        return returnedScale;
    }
}
