/*
 * Replaces an airport's terrain and building textures with high-detail ones loaded asynchronously
 * from an asset bundle named after this GameObject in lower case. The four loads may finish in any
 * order; each pair's check runs on every arrival and applies its textures only once both of that
 * pair are present, so a pair missing a texture is not applied.
 */
using UnityEngine;

public class HDAirportLoader : MonoBehaviour
{
	private Texture2D texture_T1;
	private Texture2D texture_T3;
	private Texture2D texture_Buildings_HD_d;
	private Texture2D texture_Buildings_HD_n;

	void Awake()
	{
		// Without the context or its bundle manager nothing loads and the scene keeps its existing
		// textures.
		if (ApplicationContext.current == null || ApplicationContext.current.assetBundleManager == null)
			return;
				
		var terrainName = gameObject.name;
		ApplicationContext.current.assetBundleManager.LoadFromBundleAsync<Texture2D>(terrainName.ToLower(), string.Format("{0}_T1", terrainName), (Texture2D texture) =>
		{
			texture_T1 = texture;
			checkLoadCompleted();
		});
		ApplicationContext.current.assetBundleManager.LoadFromBundleAsync<Texture2D>(terrainName.ToLower(), string.Format("{0}_T3", terrainName), (Texture2D texture) =>
		{
			texture_T3 = texture;
			checkLoadCompleted();
		});


		ApplicationContext.current.assetBundleManager.LoadFromBundleAsync<Texture2D>(terrainName.ToLower(), "Buildings_HD_d", (Texture2D texture) =>
		{
			texture_Buildings_HD_d = texture;
			checkLoadBuildingsCompleted();
		});
		ApplicationContext.current.assetBundleManager.LoadFromBundleAsync<Texture2D>(terrainName.ToLower(), "Buildings_HD_n", (Texture2D texture) =>
		{
			texture_Buildings_HD_n = texture;
			checkLoadBuildingsCompleted();
		});


	}

	private void checkLoadCompleted()
	{
		if (texture_T1 != null && texture_T3 != null)
		{
			// Any exception is swallowed, leaving whatever was already applied in place.
			try
			{
				GameObject terrain1 = Master.FindGO(gameObject, "Terrain_1");
				if (terrain1 != null)
				{
					// Renderer.material gives this renderer its own material instance, so the
					// change does not reach other objects.
					terrain1.transform.localPosition = Vector3.zero;
					terrain1.GetComponent<Renderer>().material.SetTexture("_MainTex", texture_T1);
					terrain1.GetComponent<Renderer>().material.SetTextureScale("_MainTex", Vector2.one);
				}
				GameObject terrain3 = Master.FindGO(gameObject, "Terrain_3");
				if (terrain3 != null)
				{
					terrain3.transform.localPosition = Vector3.zero;
					if (terrain3.GetComponent<Renderer>().material.shader.name == "CYVAVAN/Terrain2016Fade3_low")
						terrain3.GetComponent<Renderer>().material.shader = Shader.Find("CYVAVAN/Terrain2016Fade3");
					terrain3.GetComponent<Renderer>().material.SetTexture("_Splat0", texture_T3);
				}
				// Base is hidden only after both terrain textures have arrived.
				GameObject @base = Master.FindGO(gameObject, "Base");
				if (@base != null)
				{
					@base.SetActive(false);
				}
			}
			catch
			{
				// NOTHING
			}
		}
	}

	private void checkLoadBuildingsCompleted()
	{
		if (texture_Buildings_HD_d != null && texture_Buildings_HD_n != null)
		{
			try 
			{
				GameObject buildings = Master.FindGO(gameObject, "Buildings_HD");
				if (buildings != null)
				{
					buildings.GetComponent<Renderer>().material.SetTexture("_MainTex", texture_Buildings_HD_d);
					buildings.GetComponent<Renderer>().material.SetTexture("_BumpMap", texture_Buildings_HD_n);
				}	
			}
			catch 
			{
				// NOTHING
			}
			
		}
	}






}
