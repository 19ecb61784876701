/*
 * Eases the goSpoilersx transforms about local X toward -60 degrees times AirBrake. It also slides
 * one inversor transform per engine along local Z toward inversori, or back to zero while that
 * engine is not started. Both hooks step by Time.deltaTime, so they expect a call each frame.
 */
using UnityEngine;

namespace PathCore
{
    public class Aircraft_B747 : global::Aircraft
    {
        /// <summary>
        /// 99999 means no angle has been applied yet; the first call snaps to the target.
        /// </summary>
        float lastAirBrakeAngle = 99999;

        protected override void SetAirbrake()
        {
            float RotationAngle = -AirBrake * 60f;
            if (RotationAngle != lastAirBrakeAngle)
            {
                float lerpedAngle = Mathf.LerpAngle(lastAirBrakeAngle, RotationAngle, Time.deltaTime * 2);
                if (lastAirBrakeAngle == 99999)
                    lerpedAngle = RotationAngle;

                if (Mathf.Abs(lerpedAngle - RotationAngle) < 0.01f)
                    lerpedAngle = RotationAngle;

                foreach (var item in goSpoilersx)
                {
                    item.transform.localEulerAngles = new Vector3(lerpedAngle, item.transform.localEulerAngles.y, item.transform.localEulerAngles.z);
                }
                lastAirBrakeAngle = lerpedAngle;
            }
        }

        protected override void RenderInversor()
        {
            for (int i = 0; i < Level.ActiveLevel.ActiveAircraft.goEngineManager.engines.Length; i++)
            {
                float targetInversorState = inversori;
                if (goEngineManager.engines[i].CurrentEngineState != Engine.EngineState.Started)
                    targetInversorState = 0;

                if (targetInversorState != inversorLerpingState[i])
                {
                    inversorLerpingState[i] = Mathf.Lerp(inversorLerpingState[i], targetInversorState, Time.deltaTime);

                    if (Mathf.Abs(targetInversorState - inversorLerpingState[i]) < 0.01)
                        inversorLerpingState[i] = targetInversorState;

                    // One transform per engine moves up to 0.6 units forward at state 1. The whole
                    // local position is replaced, so its local x and y stay zero.
                    InversorsPositive[i].localPosition = Vector3.forward * inversorLerpingState[i] * 0.6f;
                }

            }
        }


    }
}
