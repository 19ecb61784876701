/*
 * Loads the menu model of a chosen aircraft from Resources and swaps it in behind a camera fade.
 * It then tints the model's materials with the player's airline colors and plays the camera
 * animation stored on the model. ShowAircraft starts ShowAircraftCoroutine on a persistent runner,
 * which waits for the m_showNextAircraft gate, loads the prefab asynchronously and hands it to
 * OnAircraftLoaded. That method closes the gate and fades out, and OnFadeOutEnded replaces the
 * instance. OnFadeInEnded reopens the gate and raises AircraftReady. Init must run first, since it
 * stores the data list and the runner and subscribes the fade handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class HangarManager : MonoBehaviour
{
	private const string AircraftMenuDirectory = "Menu_aircrafts";

	private const float SWITCH_AIRCAFT_FADE_OUT_TIME = 0.4f;

	[SerializeField]
	private Transform m_airplanePositionReference;

	[SerializeField]
	private FadeCameraEffect m_fadeCameraEffect;

	[SerializeField]
	private CameraAnimationPlayer m_cameraAnimationPlayer;

	private List<AirplaneData> m_datas;

	/// <summary>
	/// -1 means no aircraft is shown. ShowAircraft compares against this to skip a request for the
	/// index already shown, and HideCurrentAircraft resets it so that the same index loads again.
	/// </summary>
	private int m_aircraftIndex = -1;

	private bool m_editAircraft;

	/// <summary>
	/// Gate between swaps. OnAircraftLoaded clears it, while OnFadeInEnded and Show set it. While
	/// it is false, a pending ShowAircraftCoroutine waits frame by frame before loading.
	/// </summary>
	private bool m_showNextAircraft = true;

	private IEnumerator m_showAircraftCoroutine;

	private CJM.CoroutineJobRunner m_defaultPersistentRunner;

	private GameObject m_aircraftPrefab;

	private GameObject m_aircraft;

	/// <summary>
	/// One wait object is reused for every yield in ShowAircraftCoroutine instead of creating a new
	/// one each frame.
	/// </summary>
	private readonly WaitForEndOfFrame WaitForEndFrame = new WaitForEndOfFrame();

	/// <summary>
	/// Static event raised by OnFadeInEnded once a swapped-in aircraft has faded back in.
	/// </summary>
	public static Action AircraftReady;

	public void Init(List<AirplaneData> datas, bool editAircraft = false)
	{
		m_datas = datas;
		m_editAircraft = editAircraft;
		m_defaultPersistentRunner = CJM.CoroutineJobManager.Instance.GetDefaultPersistentRunner();
		// Removing each handler before adding it keeps repeated Init calls from subscribing it
		// twice.
		m_fadeCameraEffect.onFadeOutEnded -= OnFadeOutEnded;
		m_fadeCameraEffect.onFadeOutEnded += OnFadeOutEnded;
		m_fadeCameraEffect.onFadeInEnded -= OnFadeInEnded;
		m_fadeCameraEffect.onFadeInEnded += OnFadeInEnded;
	}

	public void Show()
	{
		// Unity's overloaded equality makes this false once the component is destroyed, so a call
		// on a destroyed manager does nothing.
		if (this != null)
		{
			m_showNextAircraft = true;
			base.gameObject.SetActive(value: true);
			RenderSettings.fogDensity = 0.0001f;
		}
	}

	public void Hide()
	{
		if (this != null)
		{
			base.gameObject.SetActive(value: false);
		}
	}

	public void Dispose()
	{
		if (m_showAircraftCoroutine != null)
		{
			m_defaultPersistentRunner.StopCoroutine(m_showAircraftCoroutine);
		}
		if (m_fadeCameraEffect != null)
		{
			m_fadeCameraEffect.onFadeOutEnded -= OnFadeOutEnded;
			m_fadeCameraEffect.onFadeInEnded -= OnFadeInEnded;
		}
		m_cameraAnimationPlayer.Dispose();
	}

	public void HideCurrentAircraft()
	{
		if (m_showAircraftCoroutine != null)
		{
			m_defaultPersistentRunner.StopCoroutine(m_showAircraftCoroutine);
		}
		m_cameraAnimationPlayer.Stop();
		if (m_aircraft != null)
		{
			UnityEngine.Object.Destroy(m_aircraft);
		}
		// With the index back at -1, a later ShowAircraft call with the previous index is no
		// longer skipped.
		m_aircraftIndex = -1;
	}

	public void ShowAircraft(int aircraftIndex)
	{
		// m_aircraftIndex is only updated once the coroutine gets past the gate. A repeated
		// request for an index that is still waiting therefore restarts the load rather than being
		// skipped. The previous coroutine is stopped so that only the latest request loads.
		if (m_aircraftIndex != aircraftIndex)
		{
			if (m_showAircraftCoroutine != null)
			{
				m_defaultPersistentRunner.StopCoroutine(m_showAircraftCoroutine);
			}
			m_showAircraftCoroutine = ShowAircraftCoroutine(aircraftIndex);
			m_defaultPersistentRunner.StartCoroutine(m_showAircraftCoroutine);
		}
	}

	private IEnumerator ShowAircraftCoroutine(int aircraftIndex)
	{
		// Holds the load until the previous swap has faded back in.
		while (!m_showNextAircraft)
		{
			yield return WaitForEndFrame;
		}
		m_aircraftIndex = aircraftIndex;
		// For example, an AirplaneID of A320 gives Menu_aircrafts/A320_Menu where the separator is
		// a slash.
		string assetPath = "Menu_aircrafts" + Path.DirectorySeparatorChar + m_datas[m_aircraftIndex].AirplaneID + "_Menu";
		ResourceRequest request = Resources.LoadAsync<GameObject>(assetPath);
		while (!request.isDone)
		{
			yield return WaitForEndFrame;
		}
		GameObject gameObjectAsset = request.asset as GameObject;
		OnAircraftLoaded(gameObjectAsset);
	}

	private void OnAircraftLoaded(GameObject aircraftPrefab)
	{
		// A failed load leaves the gate open and the current aircraft in place.
		if (aircraftPrefab == null)
		{
			return;
		}
		m_showNextAircraft = false;
		m_aircraftPrefab = aircraftPrefab;
		// If the screen is already faded out, the swap happens at once. If a fade-out is under
		// way, its end event performs the swap. Otherwise a new fade-out is started.
		if (m_fadeCameraEffect.state == FadeCameraEffect.State.FADED_OUT)
		{
			OnFadeOutEnded();
		}
		else if (m_fadeCameraEffect.state != FadeCameraEffect.State.FADING_OUT)
		{
			m_fadeCameraEffect.FadeOut(SWITCH_AIRCAFT_FADE_OUT_TIME);
		}
	}

	private void OnFadeOutEnded()
	{
		// The pending prefab is cleared after each instantiate, so a fade-out that ends with
		// nothing pending changes nothing.
		if (m_aircraftPrefab == null)
		{
			return;
		}
		UnityEngine.Object.Destroy(m_aircraft);
		// After HideCurrentAircraft has set the index to -1, the old instance is still destroyed,
		// but no new one is made and the prefab stays pending.
		if (m_aircraftIndex != -1)
		{
			m_aircraft = UnityEngine.Object.Instantiate(m_aircraftPrefab, m_airplanePositionReference);
			m_aircraftPrefab = null;
			Shader.DisableKeyword("NIGHT_ON");
			UpdateAircraftAirlineColors();
			// The camera data comes from the new instance. The player is stopped and restarted
			// with it, in edit mode when Init received editAircraft true.
			CameraAnimationDatas componentInChildren = m_aircraft.GetComponentInChildren<CameraAnimationDatas>();
			m_cameraAnimationPlayer.Stop();
			m_cameraAnimationPlayer.Play(componentInChildren, m_editAircraft);
		}
	}

	private void OnFadeInEnded()
	{
		m_showNextAircraft = true;
		AircraftReady.InvokeSafe();
	}

	/// <summary>
	/// Can be called again at any time to repaint the current instance. It returns early when no
	/// instance exists.
	/// </summary>
	public void UpdateAircraftAirlineColors()
	{
		if (m_aircraft == null)
		{
			return;
		}
		// Looks up the static aircraft entry whose ID matches the shown AirplaneID. That ID names
		// the occlusion texture loaded below.
		RW_Aircraft rW_Aircraft = RW_Main.AircraftStaticData.AircraftList.FirstOrDefault((RW_Aircraft rwa) => rwa.ID == m_datas[m_aircraftIndex].AirplaneID);
		UserAirlineData userAirlineData = ApplicationContext.current.serverPlayFab.playerData.userAirlineData;
		MeshRenderer[] componentsInChildren = m_aircraft.GetComponentsInChildren<MeshRenderer>(includeInactive: true);
		foreach (MeshRenderer meshRenderer in componentsInChildren)
		{
			// The same path is loaded once per renderer.
			Texture texture = Resources.Load("Aircrafts/AO/" + rW_Aircraft.ID) as Texture;
			Material[] sharedMaterials = meshRenderer.sharedMaterials;
			foreach (Material material in sharedMaterials)
			{
				// Only materials whose names contain mat_ are touched. Each of them gets the
				// occlusion texture, and names with 01, 02 or 03 (or their low variants) get
				// airline Color1, Color2 or Color3. These are shared materials, so the change
				// reaches every renderer that uses them.
				if (!(material != null) || !material.name.Contains("mat_"))
				{
					continue;
				}
				material.SetTexture("_Occlusion", texture);
				if (material.name.Contains("mat_01") || material.name.Contains("mat_low_01"))
				{
					material.color = userAirlineData.Color1;
				}
				else if (material.name.Contains("mat_02") || material.name.Contains("mat_low_02"))
				{
					material.color = userAirlineData.Color2;
				}
				else if (material.name.Contains("mat_03") || material.name.Contains("mat_low_03"))
				{
					material.color = userAirlineData.Color3;
				}
			}
		}
	}
}
