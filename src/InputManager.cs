/*
 * Holds the player's control inputs and forwards each change to Level.ActiveLevel.ActiveAircraft,
 * keeping a local copy so the getters report what was last set. Awake publishes the instance
 * through the static ActiveInputManager. In every unpaused PLAYING frame, Update does four things:
 * it turns the accelerometer into pitch and yaw, copies the aircraft, gear and wing states back
 * from the aircraft, eases the flaps toward a target armed by SetFlapTo, and recomputes a
 * speed-based factor. The Zoom setter uses that factor when it sets camera fields of view. Many
 * setters dereference the active level and aircraft without a null check, so they expect both to
 * exist.
 */
using UnityEngine;


public class InputManager : MonoBehaviour
{
	
	[HideInInspector]
	public Vector3 PitchYaw = Vector3.zero;
	[HideInInspector]
	public float Pitch;
	[HideInInspector]
	public float Yaw;
	/// <summary>
	/// Neutral tilt in degrees, subtracted from the measured pitch; SetCalibration replaces it with
	/// the current device angle.
	/// </summary>
	[HideInInspector]
	public float OffsetPitch = -30.0F;
	
	/// <summary>
	/// Assigned in Awake, so it refers to whichever instance woke last.
	/// </summary>
	[HideInInspector]
	public static InputManager ActiveInputManager = null;

	/// <summary>
	/// RealYaw clamped to plus or minus 89 degrees, without the sensitivity multiplier that Yaw
	/// carries.
	/// </summary>
	[HideInInspector]
	public float YawNoSens;
	[HideInInspector]
	public float AngleYaw;
	
	//DYNAMIC ZOOM 
	[HideInInspector]
	public float BaseZoom = 48f;
	[HideInInspector]
	public float BaseZoomCockpit = 60f;
	[HideInInspector]
	public bool DynamicSpeedZoom;
	/// <summary>
	/// Runs from 0 to 1 and is set in Update; the Zoom setter takes up to 8 degrees off the outer
	/// cameras' field of view in proportion to it.
	/// </summary>
	float dynamicSpeedZoomFactor = 1;

	/// <summary>
	/// The per-engine arrays have four fixed slots, and engine indexes are used without range
	/// checks.
	/// </summary>
	bool[] _EngineSwitch = new bool[4];
	bool[] _EngineFuel = new bool[4];
	bool[] _EngineManualStarter = new bool[4];
	/// <summary>
	/// While flapSetting is true, Update moves Flaps toward flapTo; SetFlapTo arms it and Update
	/// clears it on arrival.
	/// </summary>
	bool flapSetting = false;
	float flapTo = 0;

	float realPitch;
	float realYaw;

	//From Gui to Engine
	int _currentSelectedStartEngine = 0;
	bool _defuelLeft = false;
	bool _defuelRight = false;
	bool _ApuOn = false;
	bool _AsmOn = true;
	bool _AntiIceOn = false;
	
	bool _AircraftOptionA = false;
	bool _AircraftOptionB = false;
	
	float[] _EngineThrootlePosition = new float[4];
	float[] _EngineRequestPower = new float[4];
	float _rudderValue = 0;
	float _moveFuelValue = 0;
	float inversori = 0.0f;
	float airbrake = 0.0f;
	float flaps = 0.0f;
	
	eAereoState statoAereo = eAereoState.NULL;
	eGearState statoLandingGear = eGearState.NULL;
	eGearState statoWings = eGearState.NULL;
	
	float zoom = 0.0f;

	Vector2 panAngle = Vector2.zero;

	/// <summary>
	/// Returns the first GameObject, Container included, whose name matches exactly, or null if
	/// none does; the default GetComponentsInChildren overload skips inactive descendants.
	/// </summary>
	GameObject FindGO(GameObject Container, string Name)
	{
		foreach (Transform Child in Container.GetComponentsInChildren<Transform>())
		{
			if (Child.gameObject.name == Name)
			{
				return Child.gameObject;
			}
		}
		return null;
	}




	public float RealPitch {
		get {
			return this.realPitch;
		}
		set {
			this.realPitch = value;
		}
	}

	public float RealYaw {
		get {
			return this.realYaw;
		}
		set {
			this.realYaw = value;
		}
	}
	
	public bool getEngineSwitch(int engineIndex)
	{
		return _EngineSwitch[engineIndex];
	}
	
	public bool getEngineFuel(int engineIndex)
	{
		return _EngineFuel[engineIndex];
	}
	
	/// <summary>
	/// An index of -1 stands for the engine chosen through setCurrentSelectedStartEngine.
	/// </summary>
	public bool getEngineManualStarter(int engineIndex)
	{
		if(engineIndex == -1) return _EngineManualStarter[_currentSelectedStartEngine];
		
		
		return _EngineManualStarter[engineIndex];
	}
	
	public void setEngineSwitch(int engineIndex, bool value)
	{
		_EngineSwitch[engineIndex] = value;
		Level.ActiveLevel.ActiveAircraft.goEngineManager[engineIndex].EngineSwitch = value;
	}
	
	/// <summary>
	/// The flag is stored in _EngineFuel, so getEngineFuel reports the value set here.
	/// </summary>
	public void setAntiFire(int engineIndex, bool value)
	{
		_EngineFuel[engineIndex] = value;
		Level.ActiveLevel.ActiveAircraft.goEngineManager[engineIndex].AntiFire = value;
	}
	
	/// <summary>
	/// An index of -1 is resolved to the selected start engine before the local array and that
	/// engine's starter flag are written.
	/// </summary>
	public void setEngineManualStarter(int engineIndex, bool value)
	{
		if(engineIndex == -1) engineIndex = _currentSelectedStartEngine;
		_EngineManualStarter[engineIndex] = value;
		Level.ActiveLevel.ActiveAircraft.goEngineManager[engineIndex].StarterRunnig = value;
	}
	
	public void setCurrentSelectedStartEngine(int engineIndex)
	{
		_currentSelectedStartEngine = engineIndex;
	}
	
	public bool isDefuelingLeft
	{
		get { return _defuelLeft; }
	}

	public void setDefuelLeft(bool value)
	{
		_defuelLeft = value;
		Level.ActiveLevel.ActiveAircraft.DefuelLeft = value;
	}

	public bool isDefuelingRight
	{
		get { return _defuelRight; }
	}
	
	public void setDefuelRight(bool value)
	{
		_defuelRight = value;
		Level.ActiveLevel.ActiveAircraft.DefuelRight = value;
	}

	public bool isApuOn
	{
		get { return _ApuOn; }
	}

	public void setApu(bool value)
	{
		_ApuOn = value;
		Level.ActiveLevel.ActiveAircraft.ApuOn = value;
	}
	
	public bool isAsmOn
	{
		get { return _AsmOn; }
	}
	
	public void setAsm(bool value)
	{
		_AsmOn = value;
		Level.ActiveLevel.ActiveAircraft.AsmOn = value;
	}
	
	/// <summary>
	/// The autopilot members keep no local copy; they read and write the aircraft's AutoPilot
	/// directly.
	/// </summary>
	public bool isAutoPilot_HDG_On
	{
		get { return Level.ActiveLevel.ActiveAircraft.AutoPilot.hdgOn; }
	}
	
	public float autoPilot_HDG_Value
	{
		get { return Level.ActiveLevel.ActiveAircraft.AutoPilot.hdgTarget; }
	}
	
	public void setAutoPilot_HDG_On(bool value) 
	{
		Level.ActiveLevel.ActiveAircraft.AutoPilot.hdgOn = value;
	}
	
	public void setAutoPilot_HDG_Value(float value) 
	{
		Level.ActiveLevel.ActiveAircraft.AutoPilot.hdgTarget = value;
	}
	
	
	public bool isAutoPilot_SPD_On
	{
		get { return Level.ActiveLevel.ActiveAircraft.AutoPilot.spdOn; }
	}
	
	public float autoPilot_SPD_Value
	{
		get { return Level.ActiveLevel.ActiveAircraft.AutoPilot.spdTarget; }
	}
	
	public void setAutoPilot_SPD_On(bool value) 
	{
		Level.ActiveLevel.ActiveAircraft.AutoPilot.spdOn = value;
	}
	
	public void setAutoPilot_SPD_Value(float value) 
	{
		Level.ActiveLevel.ActiveAircraft.AutoPilot.spdTarget = value;
	}
	
	
	public bool isAutoPilot_ALT_On
	{
		get { return Level.ActiveLevel.ActiveAircraft.AutoPilot.altOn; }
	}
	
	public float autoPilot_ALT_Value
	{
		get { return Level.ActiveLevel.ActiveAircraft.AutoPilot.altTarget; }
	}
	
	public void setAutoPilot_ALT_On(bool value) 
	{
		Level.ActiveLevel.ActiveAircraft.AutoPilot.altOn = value;
	}
	
	public void setAutoPilot_ALT_Value(float value) 
	{
		Level.ActiveLevel.ActiveAircraft.AutoPilot.altTarget = value;
	}
	
	
	public bool isAutoPilot_VS_On
	{
		get { return Level.ActiveLevel.ActiveAircraft.AutoPilot.vsOn; }
	}
	
	public void setAutoPilot_VS_On(bool value) 
	{
		Level.ActiveLevel.ActiveAircraft.AutoPilot.vsOn = value;
	}
	
	public void setAutoPilot_VS_Value(float value) 
	{
		Level.ActiveLevel.ActiveAircraft.AutoPilot.vsTarget = value;
	}
	
	
	public bool isAntiIceOn
	{
		get { return _AntiIceOn; }
	}

	public void setAntiIce(bool value)
	{
		_AntiIceOn = value;
		Level.ActiveLevel.ActiveAircraft.AntiIceOn = value;
	}
	
	public bool isAircraftOptionAOn
	{
		get { return _AircraftOptionA; }
	}
	
	public void setAircraftOptionA(bool value)
	{
		_AircraftOptionA = value;
		Level.ActiveLevel.ActiveAircraft.OptionA = value;
	}
	
	public bool isAircraftOptionBOn
	{
		get { return _AircraftOptionB; }
	}
	
	public void setAircraftOptionB(bool value)
	{
		_AircraftOptionB = value;
		Level.ActiveLevel.ActiveAircraft.OptionB = value;
	}

	
	public float GetEngineThrootlePosition(int engineIndex)
	{
		return _EngineThrootlePosition[engineIndex];
	}
	
	public void SetEngineThrootlePosition(int engineIndex, float value)
	{
		_EngineThrootlePosition[engineIndex] = value;
	}

	public float getEngineRequestPower(int engineIndex)
	{
		return _EngineRequestPower[engineIndex];
	}
	
	/// <summary>
	/// Stores one engine's request, then resends all four values so the aircraft always gets a full
	/// set; with no level or aircraft the value is kept and goes out with the next call.
	/// </summary>
	public void SetEngineRequestPower(int engineIndex, float value)
	{
		_EngineRequestPower[engineIndex] = value;
		
		if(Level.ActiveLevel != null && Level.ActiveLevel.ActiveAircraft != null)
		{
			Level.ActiveLevel.ActiveAircraft.setPotenza(
				_EngineRequestPower[0],
				_EngineRequestPower[1],
				_EngineRequestPower[2],
				_EngineRequestPower[3]
				);
		}
	}
	
	public float RudderValue
	{
		get { return _rudderValue; }
		set { setRudder(value); }
	}
	
	/// <summary>
	/// The value is stored even while the rudder is damaged; only the push to the aircraft is
	/// skipped, so the aircraft keeps its last value.
	/// </summary>
	void setRudder(float v)
	{
		_rudderValue = v;
		if(Level.ActiveLevel != null && Level.ActiveLevel.ActiveAircraft != null && !Level.ActiveLevel.ActiveAircraft.damageManager.rudder.isCurrentyDamaged) Level.ActiveLevel.ActiveAircraft.RudderValue = _rudderValue;
	}

	public float moveFuelValue
	{
		get { return _moveFuelValue; }
		set { setMoveFuel(value); }
	}
	
	void setMoveFuel(float v)
	{
		_moveFuelValue = v;
		if(Level.ActiveLevel != null && Level.ActiveLevel.ActiveAircraft != null) Level.ActiveLevel.ActiveAircraft.FuelMoveValue = _moveFuelValue;
	}
	
	/// <summary>
	/// Averages the requested power over the aircraft's engine count; for example, two engines at
	/// 0.4 and 0.8 give 0.6, and any slot past the engine count is ignored.
	/// </summary>
	public float Potenza
    {
    	get 
    	{ 
    		float val = 0;
    		for(int ii=0;ii<Level.ActiveLevel.ActiveAircraft.goEngineManager.engines.Length;ii++)
    		{
    			val+=_EngineRequestPower[ii];
    		}
    		return val/Level.ActiveLevel.ActiveAircraft.goEngineManager.engines.Length;
    	}
    	// Writes one value into all four slots, but only when a level and aircraft exist;
    	// otherwise the stored requests stay unchanged.
    	set 
    	{
    		if(Level.ActiveLevel != null && Level.ActiveLevel.ActiveAircraft != null)
    		{
		    	_EngineRequestPower[0] = value;
				_EngineRequestPower[1] = value;
				_EngineRequestPower[2] = value;
				_EngineRequestPower[3] = value;
			
		    	Level.ActiveLevel.ActiveAircraft.setPotenza(
		    		_EngineRequestPower[0],
		    		_EngineRequestPower[1],
		    		_EngineRequestPower[2],
		    		_EngineRequestPower[3]
		    		); 
		    }
	    }
    }

	/// <summary>
	/// A damaged reverser sends 0 to the aircraft, while the stored value keeps the requested
	/// setting.
	/// </summary>
	public float Inversori
    {
    	get { return inversori; }
    	set
    	{
    		this.inversori = value;
    		if(!Level.ActiveLevel.ActiveAircraft.damageManager.inversor.isCurrentyDamaged)
    		{
    			Level.ActiveLevel.ActiveAircraft.SetInversori(this.inversori);
    		}
    		else
    		{
    			Level.ActiveLevel.ActiveAircraft.SetInversori(0);
    		}
    	}
    }

	/// <summary>
	/// The same value always drives GearBrake, even when damage blocks AirBrake.
	/// </summary>
	public float Airbrake
    {
    	get { return airbrake; }
    	set
    	{
    		this.airbrake = value;
    		
    		if(!Level.ActiveLevel.ActiveAircraft.damageManager.airBrake.isCurrentyDamaged)
    		{
    			Level.ActiveLevel.ActiveAircraft.AirBrake = this.airbrake;
    		}
    		Level.ActiveLevel.ActiveAircraft.GearBrake = this.airbrake;
    	}
    }

	/// <summary>
	/// The stored value keeps changing while the flaps are damaged, and Update's easing reads it;
	/// the aircraft's flaps only follow when they are undamaged.
	/// </summary>
	public float Flaps
    {
    	get { return flaps; }
    	set
    	{
    		this.flaps = value;
    		
    		if(!Level.ActiveLevel.ActiveAircraft.damageManager.flaps.isCurrentyDamaged)
    		{
    			Level.ActiveLevel.ActiveAircraft.SetFlaps(this.flaps);
    		}
    	}
    }

	/// <summary>
	/// This state, together with StatoLandingGear and StatoWings, is overwritten from the aircraft
	/// in every playing frame, so a value set from outside lasts only until the next Update.
	/// </summary>
	public eAereoState StatoAereo
    {
    	get { return statoAereo; }
    	set { statoAereo = value; }
    }

	public eGearState StatoLandingGear
    {
    	get { return statoLandingGear; }
    	set { statoLandingGear = value; }
    }

	/// <summary>
	/// Master.CameraView is reset along with the level's view because PanAngle routes panning by
	/// Master.CameraView.
	/// </summary>
	public void SetViewBase()
	{
		if(Level.ActiveLevel != null)
		{
			Level.ActiveLevel.CameraView = 0;
			Master.CameraView = 0;
			Level.ActiveLevel.SetView(0);
			Level.ActiveLevel.ActiveCockpit(true);
		}
	}

	public eGearState StatoWings
    {
    	get { return statoWings; }
    	set { statoWings = value; }
    }
    
    /// <summary>
    /// Sends the pan to one camera: the replay controller in replay, otherwise the cockpit touch
    /// camera for view 1 and the smooth camera for view 0; any other view only stores the value.
    /// </summary>
    public Vector2 PanAngle
    {
    	get { return panAngle; }
    	set 
    	{ 
    		panAngle = value;
    		if(Level.ActiveLevel != null)
    		{
	    		if(!Master.Replay)
				{
		    		if(Master.CameraView == 1)
		    		{
						Level.ActiveLevel.InnerCockpitCamera.GetComponent<CameraCockpitTouch>().SetPanAngle(panAngle);
					}
					else if(Master.CameraView == 0)
					{
						Level.ActiveLevel.CameraSmooth.SetPanAngle(panAngle);
					}
				}
				else
				{
					Level.ActiveLevel.CameraGroup.GetComponent<CameraGroupReplayController>().SetPanAngle(panAngle);
				}
			}
    	}
    }
    
    void SetPanAngle(float clientPanAngleX, float clientPanAngleY)
    {
    	PanAngle = new Vector2(clientPanAngleX, clientPanAngleY);
    }

	/// <summary>
	/// Outside replay, the outer cameras get max(3, BaseZoom + Zoom*30 - 8*factor); with BaseZoom
	/// 48, Zoom 0.5 and factor 1 that gives 48 + 15 - 8 = 55 degrees. Both cockpit cameras use
	/// BaseZoomCockpit + Zoom*20, with no speed term and no floor. A change in the speed factor
	/// only takes effect the next time Zoom is assigned.
	/// </summary>
	public float Zoom
    {
    	get { return zoom; }
    	set 
    	{ 
    	    zoom = value;
   			if(Level.ActiveLevel != null)
   			{
				// The replay branch casts ActiveLevel to Level_Replay, so the level must be that
				// type whenever Master.Replay is set.
				if(!Master.Replay)
				{
					foreach (Camera Cam in Level.ActiveLevel.CameraGroup.GetComponentsInChildren<Camera>()) 
					{
						Cam.fieldOfView = Mathf.Max(3f, BaseZoom + Zoom * 30F - 8*dynamicSpeedZoomFactor);
					}
					
					Level.ActiveLevel.CockpitCameraComponent.fieldOfView = BaseZoomCockpit + Zoom * 20F;
					Level.ActiveLevel.InnerCockpitCameraComponent.fieldOfView = BaseZoomCockpit + Zoom * 20F;
				}
				else if(((Level_Replay)Level.ActiveLevel).ActiveReplayCamera != null)
				{
					((Level_Replay)Level.ActiveLevel).ActiveReplayCamera.SetZoom(Zoom);
				}
				else if(Level.ActiveLevel.MainCamera.activeSelf)
				{
					// Used when no replay camera is active: the main camera, if enabled, gets the
					// plain field of view with no speed term and no floor.
					Level.ActiveLevel.MainCameraComponent.fieldOfView = BaseZoom + Zoom * 30F;
				}
			}
    	}
    }
    
    void SetZoom(float zoom)
    {
    	Zoom = zoom;
    }
    
	/// <summary>
	/// Flaps are set directly here rather than eased, and power goes to all four slots. Each
	/// engine's switch flag is true only when engineState is Started.
	/// </summary>
	public void InitializeInputGUI(int StartCarrello, float StartPotenza, Engine.EngineState engineState, float _flap)
	{
		Airbrake = 0;
		Flaps = _flap;
		StatoLandingGear = (eGearState) StartCarrello;
		Potenza = StartPotenza;
		setApu(false);
		
		for(int ii=0;ii<Level.ActiveLevel.ActiveAircraft.goEngineManager.engines.Length;ii++)
		{
    		_EngineSwitch[ii] = (engineState == Engine.EngineState.Started);
    		Level.ActiveLevel.ActiveAircraft.goEngineManager[ii].initFromState(engineState);
		}
	}

	void Awake()
	{
		ActiveInputManager = this;
	}

	public void RemoveToDebugAccelerator_OnGUI() {
		GUI.Label(new Rect(0, 0, Screen.width / 4, Screen.height / 4), Input.acceleration.ToString());
	}

	/// <summary>
	/// Pitch is the device tilt atan2(y, -z) in degrees minus OffsetPitch, scaled by 0.8 +
	/// 0.4*Sensitivity; yaw is -90*x, scaled by 1 + 0.4*Sensitivity. For example, acceleration
	/// (0.5, 0, -1) with Sensitivity 0.5 gives RealPitch 0 and Pitch (0 + 30) * 1.0 = 30, then
	/// RealYaw -45, Yaw -54 and YawNoSens -45.
	/// </summary>
	public void CalculateControllerPosition() {
		Vector3 acceleration = Input.acceleration;
		
		this.RealPitch = Mathf.Atan2(acceleration.y, -acceleration.z) * Mathf.Rad2Deg;
		this.RealYaw = -90 * acceleration.x;
		Pitch = (this.RealPitch - OffsetPitch) * (0.8f + Master.Sensitivity * 0.4f);
		Yaw = this.RealYaw * (1f + Master.Sensitivity * 0.4f);
		// The clamp only bites past 89 degrees; for example, x = 1.2 gives RealYaw -108, which
		// clamps to -89.
		if (this.RealYaw > 0) {
			this.YawNoSens = Mathf.Min (this.RealYaw, 89.0f);
		} else {
			this.YawNoSens = Mathf.Max (this.RealYaw, -89.0f);
		}
		
		PitchYaw = new Vector3(Pitch, 0, Yaw);
	}
	
	void Update() {
		if (Master.GameState == eGameState.PLAYING && !Master.Paused) {
			CalculateControllerPosition();
			if(Level.ActiveLevel != null && Level.ActiveLevel.ActiveAircraft != null)
			{
				StatoAereo = Level.ActiveLevel.ActiveAircraft.Stato;
				StatoLandingGear = Level.ActiveLevel.ActiveAircraft.LandingGearState;
				StatoWings = Level.ActiveLevel.ActiveAircraft.WingsState;
			}
			
			// Flaps snap to the target once within 1 unit; otherwise Lerp closes deltaTime of the
			// gap each frame, so going from 40 to 0 with a deltaTime of 0.02 gives 39.2. With
			// AutoFlapsTakeOff on, retraction waits until speed exceeds 1.5 times the stall speed.
			if(flapSetting) {
				if (Mathf.Abs(Flaps - flapTo)<1) {
					Flaps = flapTo;
					flapSetting = false;
				} else if (Flaps > flapTo && Level.ActiveLevel.AutoFlapsTakeOff) {
					if (Level.ActiveLevel.ActiveAircraft.Velocita > Level.ActiveLevel.ActiveAircraft.StallSpeed*1.5f)
						Flaps = Mathf.Lerp(Flaps, flapTo, Time.deltaTime);
				} else
					Flaps = Mathf.Lerp(Flaps, flapTo, Time.deltaTime);
			}
			
			
			//DYNAMIC ZOOM
			if(this.DynamicSpeedZoom) {
				// InverseLerp clamps, so the factor is 0 at or above 1.6 times VRef and 1 at or
				// below 1.1 times VRef; with VRef 100 and speed 135 it is 0.5, which takes 4
				// degrees off.
				dynamicSpeedZoomFactor = Mathf.InverseLerp(Level.ActiveLevel.ActiveAircraft.VRef*1.6f, Level.ActiveLevel.ActiveAircraft.VRef*1.1f, Level.ActiveLevel.ActiveAircraft.Velocita);
			} else {
				// With dynamic zoom off, the factor decays toward 0 by deltaTime/2 of the
				// remaining gap each frame.
				dynamicSpeedZoomFactor = Mathf.Lerp(dynamicSpeedZoomFactor, 0, Time.deltaTime/2f);
			}
			
		}
	}
	
	/// <summary>
	/// Holding the device in its current position afterwards gives Pitch 0; the offset is also
	/// written to PlayerPrefs under "OffsetPitch".
	/// </summary>
	public void SetCalibration() {
		Vector3 acceleration = Input.acceleration;
		
		OffsetPitch = Mathf.Atan2(acceleration.y, -acceleration.z) * Mathf.Rad2Deg;
		Debug.Log("CALIBRATED");
		PlayerPrefs.SetFloat("OffsetPitch", OffsetPitch);
	}
	
	/// <summary>
	/// Only writes PlayerPrefs; the parameter hides the field of the same name, so the in-memory
	/// OffsetPitch is left unchanged.
	/// </summary>
	public void SetCalibrationServer(float OffsetPitch) {
		PlayerPrefs.SetFloat("OffsetPitch", OffsetPitch);
	}
	
	void SetRealPitch(float clientRealPitch) {
		this.RealPitch = clientRealPitch;
	}

	void SetRealYaw(float clientRealYaw) {
		this.RealYaw = clientRealYaw;
	}

	void SetPotenza(float clientPotenza) {
		this.Potenza = clientPotenza;
	}

	void SetInversori(float clientInversori) {
		this.Inversori = clientInversori;
	}

	void SetAirbrake(float clientAirbrake) {
		this.Airbrake = clientAirbrake;
	}

	void SetFlaps(float clientFlaps) {
		this.Flaps = clientFlaps;
	}

	void SetStatoAereo(int serverStatoAereo) {
		this.StatoAereo = (eAereoState)serverStatoAereo;
	}

	void SetStatoLandingGear(int serverStatoLandingGear) {
		this.StatoLandingGear = (eGearState)serverStatoLandingGear;
	}

	void SetStatoWings(int serverStatoWings) {
		this.StatoWings = (eGearState)serverStatoWings;
	}

	/// <summary>
	/// With AutoFlapsLanding on, lowering the gear also arms a flap target of 40, which Update then
	/// eases toward.
	/// </summary>
	public void AnimLandingGearDown() {
		if (Level.ActiveLevel != null && Level.ActiveLevel.ActiveAircraft != null) {
			Level.ActiveLevel.ActiveAircraft.SetLandingGearDown();
			if(Level.ActiveLevel.AutoFlapsLanding)
			{
				SetFlapTo(40);
			}
		}
	}
	
	/// <summary>
	/// Resets all three camera controllers, whatever the current view.
	/// </summary>
	public void ResetView(bool extend) {
		Level.ActiveLevel.CameraSmooth.Reset ();
		Level.ActiveLevel.CameraGroup.GetComponent<CameraTouch> ().Reset ();
		Level.ActiveLevel.InnerCockpitCamera.GetComponent<CameraCockpitTouch>().Reset();

	}
	
	void SetLandingGearDown() {
		AnimLandingGearDown();
	}
	
	/// <summary>
	/// With AutoFlapsTakeOff on, raising the gear arms a flap target of 0, which Update holds until
	/// speed exceeds 1.5 times the stall speed.
	/// </summary>
	public void AnimLandingGearUp() {
		if (Level.ActiveLevel != null && Level.ActiveLevel.ActiveAircraft != null) {
			Level.ActiveLevel.ActiveAircraft.SetLandingGearUp();
			if(Level.ActiveLevel.AutoFlapsTakeOff)
			{
				SetFlapTo(0);
			}
		}
	}

	void SetLandingGearUp() {
		AnimLandingGearUp();
	}

	public void AnimWingsDown() {
		if (Level.ActiveLevel != null && Level.ActiveLevel.ActiveAircraft != null) {
			Level.ActiveLevel.ActiveAircraft.AnimWingsDown();
		}
	}

	void SetWingsDown() {
		AnimWingsDown();
	}

	public void AnimWingsUp() {
		if (Level.ActiveLevel != null && Level.ActiveLevel.ActiveAircraft != null) {
			Level.ActiveLevel.ActiveAircraft.AnimWingsUp();
		}
	}
	
	void SetWingsUp() {
		AnimWingsUp();
	}

	public void SetViewChanged() {
		if (Level.ActiveLevel != null && Master.GameState == eGameState.PLAYING && !Master.Replay && !Master.Paused) {
			Level.ActiveLevel.NextCameraView();
		}
	}
	
	/// <summary>
	/// Unless Force is set, the change applies only in the ground and takeoff states listed, and
	/// then only below a speed of 120 or when the aircraft is already vertical.
	/// </summary>
	public void SetVertical(bool Vertical, bool Force) {
		if (Level.ActiveLevel != null) {
			if(Force) {
				Level.ActiveLevel.ActiveAircraft.SetVertical(Vertical);
			} else {
				if (Level.ActiveLevel.ActiveAircraft.Stato == eAereoState.ATERRA ||
				   Level.ActiveLevel.ActiveAircraft.Stato == eAereoState.ATTERRATO ||
				   Level.ActiveLevel.ActiveAircraft.Stato == eAereoState.ATTERRATOFERMO ||
				   Level.ActiveLevel.ActiveAircraft.Stato == eAereoState.ATTERRATOGATE ||
				   Level.ActiveLevel.ActiveAircraft.Stato == eAereoState.DECOLLO) {
					if (Level.ActiveLevel.ActiveAircraft.Velocita < 120F || Level.ActiveLevel.ActiveAircraft.Vertical) {
						Level.ActiveLevel.ActiveAircraft.SetVertical(Vertical);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Unpauses the game and destroys the in-game menu object if there is one.
	/// </summary>
	public void SetClientResumed() {
		Master.Paused = false;
		if(Master.MenuInGame != null) Object.Destroy (Master.MenuInGame);
	}
	
	public void SetFlapTo(float FlapTo) {
		flapSetting = true;
		flapTo = FlapTo;
	}

}
