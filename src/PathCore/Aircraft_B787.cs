/*
 * Eases the goSpoilersx transforms about local X toward -60 degrees times AirBrake. Each engine's
 * two pairs of inversor transforms turn about local Y toward inversori, or toward zero for an
 * engine not started. Both hooks step by Time.deltaTime, so each expects a call per frame.
 */
using UnityEngine;

namespace PathCore
{
    public class Aircraft_B787 : global::Aircraft
    {
        /// <summary>
        /// A value of 99999 means no angle has been applied yet, so the first call skips easing.
        /// </summary>
        float lastAirBrakeAngle = 99999;

        protected override void SetAirbrake()
        {
            float RotationAngle = -AirBrake * 60f;
            if (RotationAngle != lastAirBrakeAngle)
            {
                // Going from 0 toward -60 at deltaTime 0.02 gives -2.4 and then about -4.7,
                // closing 4% of the gap each call until it is within 0.01 and snaps.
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

                    // The inversor arrays hold two entries per engine, and the negative set turns
                    // opposite to the positive one.
                    for (int x = 0; x < 2; x++)
                    {
                        InversorsNegative[i * 2 + x].localEulerAngles = -Vector3.up * 24f * inversorLerpingState[i];
                        InversorsPositive[i * 2 + x].localEulerAngles = Vector3.up * 24f * inversorLerpingState[i];
                    }
                }

            }
        }


    }





}
