/*
 * Animates spoilers and reversers. SetAirbrake eases the spoiler X angle toward -50 times
 * AirBrake, and RenderInversor eases each engine's reverser offset toward inversori, or toward
 * zero when that engine is not started.
 */
using UnityEngine;

public class Aircraft_E190 : Aircraft
{
    float lastAirBrakeAngle = 99999;

    protected override void SetAirbrake()
    {
        // An AirBrake of 0.5 gives a target of -25 degrees.
        float newAngle = -AirBrake * 50.0f;
        if (newAngle != lastAirBrakeAngle)
        {
            float value = Mathf.LerpAngle(lastAirBrakeAngle, newAngle, Time.deltaTime * 2.0f);

            if (lastAirBrakeAngle == 99999)
                value = newAngle;


            if (Mathf.Abs(value - newAngle) < 0.01f)
                value = newAngle;

            foreach (GameObject go in goSpoilersx)
                go.transform.localEulerAngles = new Vector3(value, go.transform.localEulerAngles.y, go.transform.localEulerAngles.z);

            lastAirBrakeAngle = value;
        }
    }

    protected override void RenderInversor()
    {
        for (int i = 0; i < Level.ActiveLevel.ActiveAircraft.goEngineManager.engines.Length; i++)
        {
            float inversorTarget = inversori;
            if (goEngineManager.engines[i].CurrentEngineState != Engine.EngineState.Started)
                inversorTarget = 0;


            // Work is skipped once the state equals its target, which the 0.01 snap below makes
            // reachable.
            if (inversorTarget != inversorLerpingState[i])
            {
                inversorLerpingState[i] = Mathf.Lerp(inversorLerpingState[i], inversorTarget, Time.deltaTime);

                if (Mathf.Abs(inversorTarget - inversorLerpingState[i]) < 0.01)
                    inversorLerpingState[i] = inversorTarget;


                // A state of 1 puts the part 0.5 units along local forward.
                InversorsPositive[i].localPosition = Vector3.forward * inversorLerpingState[i] * 0.5f;
            }
        }
    }
}
