using UnityEngine;
using System.Globalization;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Master
{
	#region Variables

	public static bool Replay = false;
	public static eGameState GameState = eGameState.MENU;
	public static GameObject MenuInGame = null;
	public static bool SimulationMode = false;
	public static Texture blurTexture = null;
	public static bool InputKeyboard = false;
	public static bool IsMobile = false;
	private static string m_lastSceneRequested = string.Empty;

	public static event System.EventHandler PausedChanged;	//called when the game is paused/play

	public static CultureInfo SysCulture;	//culture info of the running system
	public static CultureInfo AppCulture;	//culture info to apply roadster app	
	public static bool Ads = false;
	
	public static bool IsTablet = false;

	private static bool paused = false;
	private static int cameraView = 0;
	private static float sensitivity = 0;

	#endregion

	#region Init
	
	static Master() 
	{
		IsTablet = calculateTablet();
		RConsole.Log("is Tablet:" + IsTablet + " - Width:" + Screen.width + " dpi:" + Screen.dpi, DebugTags.DEBUG_UI);

		// Prefs
		if(!PlayerPrefs.HasKey("Version")) {
			// Defaults apply only when Version is absent, i.e. first run; Version is written right
			// after, so later launches keep the player's weather.
			PlayerPrefs.SetString("weathertime", "day");
			PlayerPrefs.SetFloat("weatherclouds", 0.3f);
			PlayerPrefs.SetFloat("weatherfog", 0);
			PlayerPrefs.SetFloat("weatherwind", 0);
		}
			
		// Save current Build version
		PlayerPrefs.SetString("Version", DynamicBuildCode.VersionCode);
		initCulture();
		LoadPrefs();
		InputKeys.Load(true);
	}

	private static bool calculateTablet()
	{
		// Truncated to int: 1920x1080 gives 177, not a tablet; 1024x768 gives 133, a tablet.
		// Portrait screens always fall under 100.
		int aspectRatio = (int) ((float)Screen.width / (float)Screen.height * 100);
		RConsole.Log(StringExt.Format("ISTABLET:width:{0} dpi:{1} aspectRatio:{2}",
            Screen.width,
            Screen.dpi,
            aspectRatio), DebugTags.DEBUG_UI);
		
		// Nexus 5/7 = 177
		if(aspectRatio < 177)
			return true;
		
		// Unity reports dpi 0 when unknown, so width alone decides.
		if(UnityEngine.Screen.dpi == 0)
			// Assume is a tablet if x >= 1024
			return (Screen.width >= 1024)? true:false;
		
		// Then try to figure out if its a 7 inches or larger
		// inches = sqrt ( (width/dpi)² + (height/dpi)² )
		float width = Screen.width / Screen.dpi;
		float height = Screen.height / Screen.dpi;
		// 1920x1080 at 440 dpi: 4.36 by 2.45 inches, diagonal about 5.0, so a phone.
		float inches = Mathf.Sqrt(width * width + height * height);

		return (inches >= 7)? true:false;
	}

	/// <summary>
	/// Find a child GameObject
	/// </summary>
	/// <param name="Container">Container object</param>
	/// <param name="Name">Name of the child we're looking for</param>
	/// <returns>Returns the child object, null if not found</returns>
	public static GameObject FindGO(GameObject Container, string Name)
	{
		// Includes inactive objects and Container itself; the first match wins when names repeat.
		foreach(Transform t in Container.GetComponentsInChildren<Transform>(true))
			if(t.gameObject.name == Name)
				return t.gameObject;
		
		return null;
	}
	
	public static Transform FindGO(Transform Container, string Name)
	{
		foreach(Transform t in Container.GetComponentsInChildren<Transform>(true))
			if(t.name == Name)
				return t;
		
		return null;
	}

	public static Transform FindInChildrens(Transform parent, string name)
	{
		for(int i=0; i < parent.childCount; i++)
		{
			Transform ch = parent.GetChild(i);
			if(ch.gameObject.name == name) return ch;
		}
	
		return null;
	}

	/// <summary>
	/// Reset the user settings
	/// </summary>
	public static void ResetPrefs()
	{		
		// Also clears Version and the weather keys; the static constructor does not run again to
		// rewrite them.
		PlayerPrefs.DeleteAll();
		LoadPrefs();
		InputKeys.Load();
	}

	public static void LoadPrefs()
	{
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			IsMobile = true;
			InputKeyboard = false;
		} else {
			IsMobile = false;
			InputKeyboard = true;
		}

		if(!PlayerPrefs.HasKey("AudioRadioEnabled")) 
		{
			PlayerPrefs.SetString("AudioRadioEnabled", "1");
		}
		
		sensitivity = PlayerPrefs.GetFloat("Sensitivity", 0.5f);
		// Goes through the setter, so a saved non-zero view is applied to any active level; a
		// saved 0 changes nothing.
		CameraView = PlayerPrefs.GetInt("CameraView", 0);
	}
	
	#endregion
	#region Getter/Setter
	
	public static bool Paused
	{
		get {return paused;}
		set
		{
			// Fires only on a real change, with a null sender.
			if(paused != value)
			{
				paused = value;
				OnPausedChanged(new System.EventArgs() );
			}
		}
	}	
	private static void OnPausedChanged(System.EventArgs e)
    {
        if (PausedChanged != null)
            PausedChanged(null, e);
    }

	public static int CameraView 
	{
		get{return cameraView;}
		set
		{
			if(cameraView != value)
			{
				cameraView = value;
				PlayerPrefs.SetInt("CameraView", cameraView);
				
				if(Level.ActiveLevel != null)
				{
					Level.ActiveLevel.SetView(CameraView);
					Level.ActiveLevel.ActiveCockpit(true);
				}
			}		
		}
	}
	public static float Sensitivity 
	{
		get{return sensitivity;}
		set
		{
			if(sensitivity != value)
			{
				sensitivity = value;
				PlayerPrefs.SetFloat("Sensitivity", sensitivity);
			}		
		}
	}
	
	#endregion

	public static bool isDetailedMapAvailable()
	{
		return QualityController.Instance.Quality.CurrentQualityLevel.QualitySettingsIndex >= 2;
	}

	public static bool IsInMenu()
	{
		return SceneManager.GetActiveScene().name == "mainMenu";
	}

	public static void PlaySceneLevel(string Scene, bool loadAsync, bool allowReload = false)
	{
		// Do not need to reload the scene when already in that scene (exception stated in arguments)
		if ( allowReload || (!SceneManager.GetActiveScene().name.Equals(Scene) && !m_lastSceneRequested.Equals(Scene)) )
		{          
			// Saving the last requested scene will make the 
			// function still play the transition effect
			// between 2 similar scenes
			Debug.Log("Play scene " + Scene);			
			// Nothing here clears m_lastSceneRequested, so repeating the last request is skipped
			// unless allowReload, even while it loads.
			m_lastSceneRequested = Scene;
			// Remove then add keeps one subscription across calls; the handler also unsubscribes
			// itself after one load.
			SceneManager.sceneLoaded -= OnSceneLoaded;
			SceneManager.sceneLoaded += OnSceneLoaded;
			
			ApplicationContext.current.ui.ShowLoading(delegate() {
				if(loadAsync)
					SceneManager.LoadSceneAsync( Scene);
				else 
					SceneManager.LoadScene( Scene);
			});

			// Runs as soon as ShowLoading returns, which can be before its callback starts the
			// load.
			if (QualityController.Instance.Quality.CurrentQualityLevel.ForceMemoryRelease)
			{
				// Process resources
				Resources.UnloadUnusedAssets();
			}
		}
	}

	/// <summary>
	/// Loads even the active scene, synchronously and without a loading screen.
	/// </summary>
	public static void ReloadSceneLevel(string Scene)
	{
		// Saving the last requested scene will make the 
		// function still play the transition effect
		// between 2 similar scenes
		Debug.Log("Play scene " + Scene);			
		m_lastSceneRequested = Scene;

		SceneManager.sceneLoaded -= OnSceneLoaded;
		SceneManager.sceneLoaded += OnSceneLoaded;

		SceneManager.LoadScene( Scene);

		if (QualityController.Instance.Quality.CurrentQualityLevel.ForceMemoryRelease)
		{
			// Process resources
			Resources.UnloadUnusedAssets();
		}
	}

	private static void OnSceneLoaded(Scene scene, LoadSceneMode mode) 
	{
		SceneManager.sceneLoaded -= OnSceneLoaded;

        // Only level1 keeps the screen awake and leaves the loading screen up.
        if (scene.name != "level1") {
            ApplicationContext.current.ui.HideLoading();
            AppUtils.ScreenSleepSystem();
        } else {
            AppUtils.ScreenSleepNever();
        }
	}
	
	/// <summary>
	/// Release all the cyclic references and fresh some memory
	/// </summary>
	public static void ReleaseInGameResources()
	{
		// Reads of these instances return null after this.
		RW_WeatherSet.instance = null;
		RW_NavigationManager.instance = null;
		RW_WorldManager.instance = null;
		RW_SkyDome.instance = null;
		Manager.instance = null;
		RW_TerrainPart.ReleaseSplatTexture();
	}

	private static void initCulture()
	{
		// Always en-US, whatever the device locale; unlisted languages fall back to it.
		SysCulture = new CultureInfo("en-US");
		Debug.Log("SysCulture=" + SysCulture);
		
		// Italian = it-IT
		// French = fr-FR
		// Deutsch = de-DE
		// Español = es-ES
		// Chinese = zh-CN
		// Russian = ru-RU
		
		switch(Application.systemLanguage.ToString().ToLower())
		{
		case "italian":
			AppCulture = new CultureInfo("it-IT");
			break;
		case "french":
			AppCulture = new CultureInfo("fr-FR");
			break;
		case "german":
			AppCulture = new CultureInfo("de-DE");
			break;
		case "spanish":
			AppCulture = new CultureInfo("es-ES");
			break;
		case "chinese":
			AppCulture = new CultureInfo("zh-CN");
			break;
		case "russian":
			AppCulture = new CultureInfo("ru-RU");
			break;
		default:
			AppCulture = SysCulture;
			break;
		}
	}
}
