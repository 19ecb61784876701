/*
 * Records per-step snapshots of every object in ReplayObjectList during play and plays them back
 * when Master.Replay is set, both inside FixedUpdate. Recording appends a ReplayFrame each time
 * more than frameSpan of LevelTime has passed, keeping at most 3600 frames. Playback applies one
 * frame per frameSpan of gathered replay time and rewinds through InitReplay(0f) after the last
 * one. InitReplay must run before playback: it picks the start frame, swaps weather and HUD for
 * replay, applies that frame, collects the ReplayCamera objects and leaves timeScale at 0 until
 * StartReplay or PlayPauseReplay resumes. The camera methods choose among replayCameras, with
 * index -1 meaning the follow view under CameraGroup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Level_Replay : Level
{
    /// <summary>
    /// Playback clock, advanced by Time.deltaTime in FixedUpdate; lastReplayFrame holds its value
    /// when the last frame was applied.
    /// </summary>
    protected float replayTime;

    protected float lastReplayFrame;

    public int replayIndex;

    protected List<ReplayCamera> replayCameras;

    protected float lastFrame;

    public Action OnReplayEnded;

    /// <summary>
    /// -2 means no camera has been chosen yet, and only then does InitReplay pick the first
    /// Important camera. -1 means the follow view; SetReplayCamera never sets -2 again.
    /// </summary>
    protected int replayCameraIndex = -2;

    /// <summary>
    /// Seconds between recorded or played frames, about 30 per second; 3600 frames cover 3600 ×
    /// 0.0334 = 120.24 s.
    /// </summary>
    protected float frameSpan = 0.0334f;

    protected List<ReplayFrame> replayFrames = new List<ReplayFrame>();

    public float replayDuration
    {
        get
        {
            // Length of the recording in seconds: 900 frames give 30.06 s.
            return (float)this.ReplayFrameCount * this.frameSpan;
        }
    }

    public int ReplayFrameCount
    {
        get
        {
            return this.replayFrames.Count;
        }
    }

    public ReplayCamera ActiveReplayCamera
    {
        get
        {
            // Returns null for the follow view (-1) and for an index outside the collected
            // cameras.
            if (this.replayCameraIndex == -1 || this.replayCameras == null || 
                this.replayCameraIndex >= this.replayCameras.Count)
            {
                return null;
            }
            return this.replayCameras[this.replayCameraIndex];
        }
    }

    public void SeekToCurrentFrame()
    {
        // Runs the same per-step logic directly, then lets the active replay camera seek as well.
        FixedUpdate();
        if (ActiveReplayCamera != null)
            this.ActiveReplayCamera.SeekToCurrentFrame();
    }

    protected virtual void FixedUpdate()
    {
        if (Master.Replay)
        {
            this.replayTime += Time.deltaTime;
            // A frame is applied only after more than frameSpan of replay time has gathered;
            // replayTime keeps growing and only lastReplayFrame catches up.
            if (this.replayTime - this.lastReplayFrame > this.frameSpan)
            {
                this.lastReplayFrame = this.replayTime;
                foreach (GameObject gameObject in this.ReplayObjectList)
                {
                    if (gameObject != null)
                    {
                        // Objects with no entry in the current frame, or an index outside the
                        // list, are deactivated.
                        if (this.replayIndex >= 0 && this.replayIndex < this.replayFrames.Count && 
                            this.replayFrames[this.replayIndex].ObjectFrames.ContainsKey(gameObject))
                        {
                            gameObject.GetComponent<ReplayObject>().SetReplayFrame(this.replayFrames[this.replayIndex].ObjectFrames[gameObject]);
                        }
                        else
                        {
                            gameObject.SetActive(false);
                        }
                    }
                }
                // At the last frame the replay rewinds through InitReplay(0f), which also sets
                // timeScale to 0, then listeners are told it ended and ReplayContent stops
                // recording.
                if (this.replayIndex == this.replayFrames.Count - 1)
                {
                    this.InitReplay(0f);
                    OnReplayEnded.InvokeSafe();
                    ReplayContent replayContent = ApplicationContext.current.ui.GetContentByName("ReplayContent") as ReplayContent;
                    if (replayContent != null)
                    {
                        replayContent.RecStop();
                    }
                }
                else
                {
                    this.replayIndex++;
                }
                // The active replay camera's animation steps once per applied frame; the follow
                // view has none to step.
                if (this.replayCameraIndex > -1)
                {
                    this.replayCameras[this.replayCameraIndex].AnimationStep();
                }
            }
        }
        else if (Master.GameState == eGameState.PLAYING && this.LevelTime - this.lastFrame > this.frameSpan && this.endtimeLeft > 0f)
        {
            // Reached only while PLAYING, more than frameSpan of LevelTime after the previous
            // frame, with endtimeLeft above zero.
            this.lastFrame = this.LevelTime;
            // Dropping the oldest frame before appending keeps the buffer at the last 3600 frames,
            // about 120 seconds.
            if (this.replayFrames.Count == 3600)
            {
                this.replayFrames.RemoveAt(0);
            }
            ReplayFrame replayFrame = new ReplayFrame();
            foreach (GameObject gameObject2 in this.ReplayObjectList)
            {
                if (gameObject2 != null)
                {
                    // Dictionary.Add throws on a duplicate key, so ReplayObjectList must not list
                    // one object twice.
                    replayFrame.ObjectFrames.Add(gameObject2, gameObject2.GetComponent<ReplayObject>().RecordReplayFrame());
                }
            }
            this.replayFrames.Add(replayFrame);
        }
    }

    public int GetReplayFramesCount()
    {
        return this.replayFrames.Count;
    }

    /// <summary>
    /// Prepares playback at index, a fraction of the recording from 0 to 1, leaving time paused.
    /// </summary>
    public override void InitReplay(float index)
    {
        Manager.instance.UIInGame.SetActive(false);

        this.ClearReplayParticles();
        // Maps the fraction onto a frame: 100 frames and index 0.5 give FloorToInt(Lerp(0, 99,
        // 0.5)) = FloorToInt(49.5) = 49. Lerp clamps index to 0..1.
        this.replayIndex = Mathf.FloorToInt(Mathf.Lerp(0f, (float)(this.ReplayFrameCount - 1), index));


        Manager.instance.GUIMessage.Stop();

        // Live weather clones are replaced by their replay prefabs.
        GameObject go = GameObject.Find("Rain(Clone)");
        if (go != null)
        {
            UnityEngine.Object.Destroy(go);
            UnityEngine.Object.Instantiate(Resources.Load("Scene/RainReplay"));
        }
        go = GameObject.Find("Snow(Clone)");
        if (go != null)
        {
            UnityEngine.Object.Destroy(go); 
            UnityEngine.Object.Instantiate(Resources.Load("Scene/SnowReplay"));
        }
        go = GameObject.Find("Storm(Clone)");
        if (go != null)
        {
            UnityEngine.Object.Destroy(go);
            UnityEngine.Object.Instantiate(Resources.Load("Scene/StormReplay"));
        }

        // HUD markers for flight points and other aircraft are destroyed.
        foreach (Transform t in Manager.instance.ContainerHUDFlightPoint)
        {
            UnityEngine.Object.Destroy(t.gameObject);
        }
        foreach (Transform t in Manager.instance.ContainerHUDOtherAirplane)
        {
            UnityEngine.Object.Destroy(t.gameObject);
        }

        // Playback stays paused until timeScale is set back to 1; with no frames the method stops
        // here, after the scene changes above.
        Time.timeScale = 0f;
        if (this.replayFrames.Count == 0)
        {
            return;
        }
        Dictionary<GameObject, ObjectFrame> objectFrames = this.replayFrames[this.replayIndex].ObjectFrames;
        // The cast assumes the active aircraft was recorded in this frame with an
        // ObjectFrameAircraft.
        ObjectFrameAircraft objectFrameAircraft = (ObjectFrameAircraft)objectFrames[this.ActiveAircraft.gameObject];
        // Seeking onto an exploded aircraft falls back to frame 0, and the rest of this call then
        // uses frame 0.
        if (objectFrameAircraft.StatoAereo == eAereoState.ESPLOSO && index > 0f)
        {
            this.replayIndex = 0;
        }
        foreach (GameObject gameObject in this.ReplayObjectList)
        {
            if (gameObject != null)
            {
                if (this.replayFrames[this.replayIndex].ObjectFrames.ContainsKey(gameObject))
                {
                    if (gameObject.GetComponent<ReplayObject>() != null)
                    {
                        gameObject.GetComponent<ReplayObject>().InitReplay(this.replayFrames[this.replayIndex].ObjectFrames[gameObject]);
                    }
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }
        }
        // At quality level 0, every light under objects tagged LandingLights is switched off.
        if (QualitySettings.GetQualityLevel() == 0)
        {
            GameObject[] array2 = GameObject.FindGameObjectsWithTag("LandingLights");
            foreach (GameObject gameObject2 in array2)
            {
                Light[] componentsInChildren = gameObject2.GetComponentsInChildren<Light>();
                foreach (Light light in componentsInChildren)
                {
                    light.enabled = false;
                }
            }
        }
        // Cameras are collected again on every call, in the order FindObjectsOfType returns them.
        this.replayCameras = new List<ReplayCamera>();
        UnityEngine.Object[] array3 = UnityEngine.Object.FindObjectsOfType(typeof(ReplayCamera));
        foreach (UnityEngine.Object item in array3)
        {
            this.replayCameras.Add(item as ReplayCamera);
        }
        for (int k = 0; k < this.replayCameras.Count; k++)
        {
            if (this.replayCameras[k].Important && this.replayCameraIndex == -2)
            {
                this.replayCameraIndex = k;
                break;
            }
        }
        this.SetReplayCamera(this.replayCameraIndex);
        InputManager.ActiveInputManager.ResetView(true);
        Level.ActiveLevel.touchCamera.enabled = true;
        // Both clocks restart at the chosen frame's time at 30 frames per second, so frame 300
        // gives 10 s; being equal, they let the next frame apply after one frameSpan.
        this.lastReplayFrame = (float)this.replayIndex / 30f;
        this.replayTime = (float)this.replayIndex / 30f;
    }

    /// <summary>
    /// Unpauses time and the aircraft; does nothing without recorded frames.
    /// </summary>
    public override void StartReplay()
    {
        if (this.replayFrames.Count == 0)
        {
            return;
        }
        this.ActiveAircraft.ReplayPauseChanged(false);
        Time.timeScale = 1f;
    }

    /// <summary>
    /// While in replay, toggles between paused (timeScale 0) and running (timeScale 1) and tells
    /// the aircraft of each change; otherwise does nothing.
    /// </summary>
    public override void PlayPauseReplay()
    {
        if (this.replayFrames.Count == 0)
        {
            return;
        }
        if (Master.Replay)
        {
            if (Time.timeScale == 1f)
            {
                Time.timeScale = 0f;
                this.ActiveAircraft.ReplayPauseChanged(true);
            }
            else
            {
                if (!Master.Replay)
                {
                    Level.ActiveLevel.InitReplay(0f);
                }
                Time.timeScale = 1f;
                this.ActiveAircraft.ReplayPauseChanged(false);
            }
        }
    }

    /// <summary>
    /// Pauses a running replay; unlike PlayPauseReplay it never resumes.
    /// </summary>
    public override void StopReplay()
    {
        if (this.replayFrames.Count == 0)
        {
            return;
        }
        if (Master.Replay)
        {
            Time.timeScale = 0f;
            this.ActiveAircraft.ReplayPauseChanged(true);
        }
    }

    public override void ClearReplayParticles()
    {
        RW_WeatherSet.instance.InitReplay();
    }

    /// <summary>
    /// Enables only the camera at Index; any other value restores the follow view, with the main
    /// camera back under CameraGroup at zero local pose, near plane 1, a 60° field of view and the
    /// title FOLLOW.
    /// </summary>
    public override void SetReplayCamera(int Index)
    {
        foreach (ReplayCamera replayCamera in this.replayCameras)
        {
            replayCamera.enabled = false;
        }
        if (Index >= 0 && Index < this.replayCameras.Count)
        {
            this.replayCameraIndex = Index;
            this.replayCameras[this.replayCameraIndex].enabled = true;
        }
        else
        {
            this.MainCamera.transform.parent = this.CameraGroup.transform;
            this.MainCamera.transform.localPosition = Vector3.zero;
            this.MainCamera.transform.localEulerAngles = Vector3.zero;
            this.replayCameraIndex = -1;
            this.MainCameraComponent.nearClipPlane = 1f;
            this.MainCameraComponent.fieldOfView = 60f;
            ReplayContent replayContent = ApplicationContext.current.ui.GetContentByName("ReplayContent") as ReplayContent;
            if (replayContent != null)
            {
                replayContent.CameraTitle.text = "FOLLOW";
            }
        }
        this.ClearReplayParticles();
        InputManager.ActiveInputManager.ResetView(true);
    }

    /// <summary>
    /// Searches forward from the camera after the current one for the first that is within 6000
    /// units of the aircraft's position in the current frame or marked AlwaysInclude, and is either
    /// within 100 units or has no hit on layerMask along the line to the aircraft. With no match it
    /// falls back to the follow view, whose index -1 makes the next call start at 0: with three
    /// cameras and index 2 the loop is empty, so calls cycle.
    /// </summary>
    public override void NextReplayCamera()
    {
        const int layerMask = 40960;
        if (this.replayFrames.Count == 0)
        {
            return;
        }
        bool cameraFound = false;
        for (int i = this.replayCameraIndex + 1; i < this.replayCameras.Count; i++)
        {
            ReplayCamera replayCamera = this.replayCameras[i];
            Debug.Log(replayCamera.ReplayCameraName);
            float distanceToAircraft = Vector3.Distance(replayCamera.transform.position, this.replayFrames[this.replayIndex].ObjectFrames[this.ActiveAircraft.gameObject].Position);
            Debug.Log(distanceToAircraft);
            if (replayCamera != null)
            {
                if (distanceToAircraft < 6000f || replayCamera.AlwaysInclude)
                {
                    Ray ray = new Ray(replayCamera.transform.position, this.replayFrames[this.replayIndex].ObjectFrames[this.ActiveAircraft.gameObject].Position - replayCamera.transform.position);
                    RaycastHit raycastHit;
                    if (distanceToAircraft < 100f || !Physics.Raycast(ray, out raycastHit, distanceToAircraft, layerMask))
                    {
                        this.SetReplayCamera(i);
                        cameraFound = true;
                        break;
                    }
                }
            }
        }
        if (!cameraFound)
        {
            this.SetReplayCamera(-1);
        }
    }

    public override void ResetCameraCinema()
    {
        // Only dynamic replay cameras are reset; other cameras are left as they are.
        if (this.ActiveReplayCamera as ReplayCameraDynamic != null)
        {
            (this.ActiveReplayCamera as ReplayCameraDynamic).Reset();
        }
    }

    public override void ResetReplay()
    {
        // Replaces the frame list, discarding all recorded frames; replayIndex is left unchanged.
        this.replayFrames = new List<ReplayFrame>();
    }
}
