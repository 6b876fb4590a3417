using System.Collections;
using UnityEngine;

/// <summary>
/// Shakes the camera around the position PlayerCamera reports, with ease-in and ease-out phases.
/// </summary>
public class CameraShake : MonoBehaviour
{
    public bool bEnabled;
    private PlayerCamera CameraScript;
    private bool bShaking;
    private float Strength;
    private float Duration;
    private float Frequency;
    private float In;
    private float Out;
    private float X;
    private float Y;
    private float Z;
    private float Pitch;
    private float Yaw;

    private void Start()
    {
        CameraScript = gameObject.GetComponent<PlayerCamera>();
        bShaking = false;
        Duration = 0f;
    }

    // Store the shake settings and start shaking the camera.
    public void ScreenShake(float ShakeStrength = 1f, float ShakeDuration = 1f, float ShakeFrequency = 0.03f, float EaseIn = 0.35f, float EaseOut = 0.4f, float XLocationOffset = 0.2f, float YLocationOffset = 0.08f, float ZLocationOffset = 0.2f, float PitchOffset = 1f, float YawOffset = 1f)
    {
        // Calls are ignored while disabled, and a running shake stops once bEnabled turns false.
        if (!bEnabled)
        {
            return;
        }

        Strength = ShakeStrength;
        Duration = ShakeDuration;
        Frequency = ShakeFrequency;
        In = EaseIn;
        Out = EaseOut;
        X = XLocationOffset;
        Y = YLocationOffset;
        Z = ZLocationOffset;
        Pitch = PitchOffset;
        Yaw = YawOffset;
        // A new call overwrites the shared settings, so a shake still running picks up the new
        // duration and offsets too instead of a second loop starting.
        if (!bShaking)
        {
            bShaking = true;
            StartCoroutine("StartShake");
        }
    }

    private IEnumerator StartShake()
    {
        float StartDuration = Duration;
        float EaseInTime = StartDuration - In;
        // The last Out seconds ease out.
        float EaseOutTime = Out;
        float LastTick = Time.time;

        while (Duration > 0f && bEnabled)
        {
            // Counts the time actually waited since the last tick.
            Duration -= Time.time - LastTick;
            LastTick = Time.time;

            // Random offset within the allowed range on each axis.
            Vector3 offset = new Vector3(Random.Range(-X, X), Random.Range(-Y, Y), Random.Range(-Z, Z));

            if (Duration > EaseInTime)
            {
                // Ease in
                float easeFactor = (In - (Duration - (StartDuration - In))) / In;
                Vector3 target = CameraScript.GetFinalPosition() + offset * Strength * easeFactor;
                if (!float.IsInfinity(target.x) && !float.IsInfinity(target.y) && !float.IsInfinity(target.z))
                {
                    transform.localPosition = target;
                }
            }
            else if (Duration <= EaseOutTime)
            {
                // Ease out
                Vector3 target = CameraScript.GetFinalPosition() + offset * Strength * (Duration / EaseOutTime);
                if (float.IsFinite(target.x) && float.IsFinite(target.y) && float.IsFinite(target.z))
                {
                    transform.localPosition = target;
                }
            }
            else
            {
                transform.localPosition = CameraScript.GetFinalPosition() + offset * Strength;
            }

            // Position updates happen every Frequency seconds, not every frame.
            yield return new WaitForSeconds(Frequency);
        }

        bShaking = false;
        Duration = 0f;
        // Snaps back to the unshaken position when the shake ends.
        transform.localPosition = CameraScript.GetFinalPosition();
    }
}
