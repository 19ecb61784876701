/*
 * Builds a detailed height texture and airspace meshes for the part of the world under the map
 * when the camera is zoomed in. isMapMoving is the entry point: it turns map.localPosition into
 * section indices on a 64 by 42 wrapping grid and, below an orthographic size of 0.1, starts
 * LoadDetail, which fills a 1024x1024 texture from a 4x4 block of 256-pixel height tiles; below
 * 0.04 it starts UpdateAirspace for four meshes. When the new section is one step from the
 * textured one, LoadDetail shifts the existing pixels and loads only the new row or column;
 * otherwise it loads all sixteen tiles. Tiles come from Resources, then an asset bundle, then
 * emptyElevationMap, and are cached. Each request stamps loadRequestReference with the time, and a
 * running load stops once the stamp no longer matches its copy.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MapDetail : MonoBehaviour
{
    public Camera cameraRef;
    public MapMove mapMove;
    public Transform map;

    public MeshFilter Airspace00;
    public MeshFilter Airspace10;
    public MeshFilter Airspace01;
    public MeshFilter Airspace11;

    private int quadro_x = 6;
    private int quadro_y = 6;

    /// <summary>
    /// Section a load was last started for; -100 means none, so the next call always counts as a
    /// change.
    /// </summary>
    private int old_quadroX = -100;
    private int old_quadroY = -100;

    private int airspace_quadro_x = -1;
    private int airspace_quadro_y = -1;

    /// <summary>
    /// Section the texture fully holds; -100 while the texture is being changed or after a
    /// cancelled load.
    /// </summary>
    private int textured_QuadroX = -100;
    private int textured_QuadroY = -100;

    private float loadRequestReference;
    private Texture2D World;
    private Vector3 currentMapDelta;
    private Vector3 newDetailMapDelta;

    public TextAsset emptyElevationMap;

    /// <summary>
    /// Keyed by resource path; holds emptyElevationMap for tiles that could not be found, so they
    /// are not requested again.
    /// </summary>
    private Dictionary<string, TextAsset> assetCache = new Dictionary<string, TextAsset>();

    void Start()
    {
        if (!Master.isDetailedMapAvailable())
        {
            // Without the detailed map the texture is never created, and isMapMoving only starts
            // LoadDetail when the map is available.
            GetComponent<Renderer>().enabled = false;
        }
        else
        {
            GetComponent<Renderer>().enabled = true;
            World = new Texture2D(1024, 1024, TextureFormat.RGB24, false);
            GetComponent<Renderer>().material.SetTexture("_MainTex", World);
            // The renderer stays hidden until LoadDetail applies a complete texture.
            GetComponent<Renderer>().enabled = false;
            loadRequestReference = 0;
        }
    }

    public void isMapMoving(bool isMoving)
    {
        if (!this.enabled) return;

        // The map spans 4 units across 64 columns, each 0.0625 wide; for example, a map x of 0.125
        // gives position.x 0, offsetX 2, 32 columns, and quadro_x 64-32-4 = 28.
        Vector3 position = map.localPosition + new Vector3(-0.125f, 0, 0);
        float offsetX = position.x + 2;
        if (offsetX < 0)
            offsetX = offsetX + 4;
        quadro_x = (64 - (int)(offsetX / 0.0625f) - 4) % 64;
        // The C# remainder can be negative, so this brings quadro_x into 0..63.
        if (quadro_x < 0)
            quadro_x += 64;

        // For example, position.y 0 gives 1.3125/0.0625 = 21 and quadro_y 41-21-1 = 19.
        quadro_y = 41 - (int)(((position.y + 1.3125f) / 0.0625f)) - 1;
        if (quadro_y < 0)
            quadro_y += 42;

        if (quadro_x != old_quadroX || quadro_y != old_quadroY)
        {
            // Changing the stamp makes any LoadDetail still running stop at its next check.
            loadRequestReference = Time.time;
            old_quadroX = old_quadroY = -100;
            // old_quadro is cleared here and set again only when a load starts, so a change seen
            // while moving is retried on the next call.
            if (!isMoving && cameraRef.orthographicSize < 0.1f)
            {
                // For section (28,19) this places the detail plane at x -2/64 = -0.03125 and y 0.
                Vector3 newPosition = new Vector3((quadro_x - 30) * 1 / 64f, (quadro_y - 19) * 1 / 42f, -0.01f);
                if (map.localPosition.x > 1.9375f)
                    newPosition -= Vector3.right * 1;
                if (map.localPosition.x < -2.0625f)
                    newPosition += Vector3.right * 1;

                // Kept aside and applied only when a load completes, so the plane does not move
                // before its texture is ready.
                newDetailMapDelta = newPosition;

                old_quadroX = quadro_x;
                old_quadroY = quadro_y;

                if (Master.isDetailedMapAvailable())
                    StartCoroutine(LoadDetail());
            }
            else if (cameraRef.orthographicSize >= 0.1f)
            {
                // Zoomed past the detail range, the texture is hidden but kept, so it can be shown
                // again without reloading.
                GetComponent<Renderer>().enabled = false;
            }
        }
        else if (!isMoving && cameraRef.orthographicSize < 0.1f && textured_QuadroX == quadro_x && textured_QuadroY == quadro_y)
        {
            // The texture for this section is already complete, so it only needs showing again.
            GetComponent<Renderer>().enabled = true;
        }

        if (cameraRef.orthographicSize >= 0.04f)
        {
            // Resetting to -1 means the meshes are cleared once, not on every call while zoomed
            // out.
            if (airspace_quadro_x != -1 || airspace_quadro_y != -1)
            {
                Debug.Log(StringExt.Format("DISABLE QX:{0} QY:{1} AQX:{2} AQY:{3} cameraRef.orthographicSize:{4}", new object[] { quadro_x, quadro_y, airspace_quadro_x, airspace_quadro_y, cameraRef.orthographicSize }));
                Airspace00.sharedMesh = null;
                Airspace10.sharedMesh = null;
                Airspace01.sharedMesh = null;
                Airspace11.sharedMesh = null;
                airspace_quadro_x = -1;
                airspace_quadro_y = -1;
            }
        }
        else
        {
            if (airspace_quadro_x != quadro_x || airspace_quadro_y != quadro_y)
            {
                Debug.Log(StringExt.Format("LOAD QX:{0} QY:{1} AQX:{2} AQY:{3} cameraRef.orthographicSize:{4}", new object[] { quadro_x, quadro_y, airspace_quadro_x, airspace_quadro_y, cameraRef.orthographicSize }));
                // UpdateAirspace sets the airspace section at once, so later calls for the same
                // section start no second coroutine.
                StartCoroutine(UpdateAirspace(quadro_x, quadro_y));
            }
        }
    }

    private IEnumerator UpdateAirspace(int qx, int qy)
    {
        airspace_quadro_x = qx;
        airspace_quadro_y = qy;

        // Each step checks that the map is still on the requested section; after a move the
        // remaining meshes are skipped, and the new call loads its own. Paths are one-based:
        // section (28,19) loads Airspaces_29_20, 30_20, 29_21 and 30_21.
        if (qx == quadro_x && qy == quadro_y)
        {
            string path = StringExt.Format("rworld/menu/Airspaces/Airspaces_{0:00}_{1:00}", quadro_x + 1, quadro_y + 1);
            ResourceRequest requestAsset = Resources.LoadAsync(path, typeof(Mesh));
            yield return requestAsset;

            Airspace00.sharedMesh = requestAsset.asset as Mesh;
        }

        if (qx == quadro_x && qy == quadro_y)
        {
            string path = StringExt.Format("rworld/menu/Airspaces/Airspaces_{0:00}_{1:00}", quadro_x + 2, quadro_y + 1);
            ResourceRequest requestAsset = Resources.LoadAsync(path, typeof(Mesh));
            yield return requestAsset;

            Airspace10.sharedMesh = requestAsset.asset as Mesh;
        }

        if (qx == quadro_x && qy == quadro_y)
        {
            string path = StringExt.Format("rworld/menu/Airspaces/Airspaces_{0:00}_{1:00}", quadro_x + 1, quadro_y + 2);
            ResourceRequest requestAsset = Resources.LoadAsync(path, typeof(Mesh));
            yield return requestAsset;

            Airspace01.sharedMesh = requestAsset.asset as Mesh;
        }

        if (qx == quadro_x && qy == quadro_y)
        {
            string path = StringExt.Format("rworld/menu/Airspaces/Airspaces_{0:00}_{1:00}", quadro_x + 2, quadro_y + 2);
            ResourceRequest requestAsset = Resources.LoadAsync(path, typeof(Mesh));
            yield return requestAsset;

            Airspace11.sharedMesh = requestAsset.asset as Mesh;
            Debug.Log(StringExt.Format("BEFORE SAVING QX:{0} QY:{1} AQX:{2} AQY:{3} cameraRef.orthographicSize:{4}", new object[] { quadro_x, quadro_y, airspace_quadro_x, airspace_quadro_y, cameraRef.orthographicSize }));
            Debug.Log(StringExt.Format("POST SAVING QX:{0} QY:{1} AQX:{2} AQY:{3} cameraRef.orthographicSize:{4}", new object[] { quadro_x, quadro_y, airspace_quadro_x, airspace_quadro_y, cameraRef.orthographicSize }));
        }
    }

    private IEnumerator LoadDetail()
    {
        // The stamp and section are captured now, because isMapMoving may change the fields during
        // any yield below.
        float reference = loadRequestReference;
        int request_quadroX = quadro_x;
        int request_quadroY = quadro_y;

        // The requested section is one row above or below the textured one, so three rows of tiles
        // can be reused.
        if (request_quadroX == textured_QuadroX && (request_quadroY == textured_QuadroY + 1 || request_quadroY == textured_QuadroY - 1))
        {
            int y = 0;
            if (request_quadroY == textured_QuadroY + 1)
            {
                // For a step of +1, rows 256..1023 move down to 0..767, freeing the top block row
                // (y = 3), which is filled from tile row request+3.
                World.SetPixels(0, 0, 1024, 768, World.GetPixels(0, 256, 1024, 768));
                y = 3;
            }
            else
            {
                World.SetPixels(0, 256, 1024, 768, World.GetPixels(0, 0, 1024, 768));
                y = 0;
            }

            // Marks the texture as incomplete, so a cancelled load leaves no section recorded as
            // textured.
            textured_QuadroX = textured_QuadroY = -100;

            int ty = LerpQuadroY(request_quadroY + y);
            for (int x = 0; x < 4; x++)
            {
                // One frame passes before each tile, spreading decoding and copying over several
                // frames.
                yield return null;
                if (reference != loadRequestReference)
                    break;

                int tx = LerpQuadroX(request_quadroX + x);
                string path = StringExt.Format("rworld/heights/heightdata_{0:00}_{1:00}", tx, ty);

                TextAsset asset;

                if (assetCache.ContainsKey(path))
                    asset = assetCache[path];
                else
                {
                    ResourceRequest requestAsset = Resources.LoadAsync(path, typeof(TextAsset));
                    yield return requestAsset;

                    if (requestAsset.asset == null)
                    {
                        // Looked up in an asset bundle when the tile is not among the built-in
                        // resources.
                        AssetBundleRequest requestAssetFromBundle = BundleCache.LoadFromBundleAsync("rworld/heights", StringExt.Format("heightdata_{0:00}_{1:00}", tx, ty), "scene6resources");

                        yield return requestAssetFromBundle;

                        if (requestAssetFromBundle != null)
                            asset = requestAssetFromBundle.asset as TextAsset;
                        else
                            asset = null;
                    }
                    else
                        asset = requestAsset.asset as TextAsset;

                    // A missing tile is filled with emptyElevationMap, so every block of the
                    // texture is still written.
                    if (asset == null)
                        asset = emptyElevationMap;

                    assetCache[path] = asset;
                }
                // Checked again because the loads above may span several frames.
                if (reference != loadRequestReference)
                    break;
                WritePixel(asset, x, y);
            }
        }
        else if (request_quadroY == textured_QuadroY && (request_quadroX == textured_QuadroX + 1 || request_quadroX == textured_QuadroX - 1))
        {
            int x = 0;

            if (request_quadroX == textured_QuadroX + 1)
            {
                // For a step of +1 in x, columns 256..1023 move left to 0..767, freeing block
                // column 3 for tile column request+3.
                World.SetPixels(0, 0, 768, 1024, World.GetPixels(256, 0, 768, 1024));
                x = 3;
            }
            else
            {
                World.SetPixels(256, 0, 768, 1024, World.GetPixels(0, 0, 768, 1024));
                x = 0;
            }

            textured_QuadroX = textured_QuadroY = -100;

            int tx = LerpQuadroX(request_quadroX + x);
            for (int y = 0; y < 4; y++)
            {
                yield return null;
                if (reference != loadRequestReference)
                    break;

                int ty = LerpQuadroY(request_quadroY + y);
                string path = StringExt.Format("rworld/heights/heightdata_{0:00}_{1:00}", tx, ty);

                TextAsset asset;

                if (assetCache.ContainsKey(path))
                    asset = assetCache[path];
                else
                {
                    ResourceRequest requestAsset = Resources.LoadAsync(path, typeof(TextAsset));
                    yield return requestAsset;

                    if (requestAsset.asset == null)
                    {
                        AssetBundleRequest requestAssetFromBundle = BundleCache.LoadFromBundleAsync("rworld/heights", StringExt.Format("heightdata_{0:00}_{1:00}", tx, ty), "scene6resources");

                        yield return requestAssetFromBundle;

                        if (requestAssetFromBundle != null)
                            asset = requestAssetFromBundle.asset as TextAsset;
                        else
                            asset = null;
                    }
                    else
                        asset = requestAsset.asset as TextAsset;

                    if (asset == null)
                        asset = emptyElevationMap;

                    assetCache[path] = asset;
                }
                if (reference != loadRequestReference)
                    break;
                WritePixel(asset, x, y);
            }
        }
        else
        {
            // Neither a row nor a column step applies, so all sixteen blocks are reloaded.
            textured_QuadroX = textured_QuadroY = -100;
            for (int x = 0; x < 4; x++)
            {
                int tx = LerpQuadroX(request_quadroX + x);
                // A break in the inner loop leaves only that loop; this check ends the outer loop
                // too.
                if (reference != loadRequestReference)
                    break;
                for (int y = 0; y < 4; y++)
                {
                    yield return null;
                    if (reference != loadRequestReference)
                        break;

                    int ty = LerpQuadroY(request_quadroY + y);
                    string path = StringExt.Format("rworld/heights/heightdata_{0:00}_{1:00}", tx, ty);

                    TextAsset asset;

                    if (assetCache.ContainsKey(path))
                        asset = assetCache[path];
                    else
                    {
                        ResourceRequest requestAsset = Resources.LoadAsync(path, typeof(TextAsset));
                        yield return requestAsset;

                        if (requestAsset.asset == null)
                        {
                            AssetBundleRequest requestAssetFromBundle = BundleCache.LoadFromBundleAsync("rworld/heights", StringExt.Format("heightdata_{0:00}_{1:00}", tx, ty), "scene6resources");

                            yield return requestAssetFromBundle;

                            if (requestAssetFromBundle != null)
                                asset = requestAssetFromBundle.asset as TextAsset;
                            else
                                asset = null;
                        }
                        else
                            asset = requestAsset.asset as TextAsset;

                        if (asset == null)
                            asset = emptyElevationMap;

                        assetCache[path] = asset;
                    }
                    if (reference != loadRequestReference)
                        break;
                    WritePixel(asset, x, y);
                }
            }
        }

        // Entries are removed until at most 12 remain, each taken from the end of the dictionary's
        // enumeration order.
        while (assetCache.Count > 12)
        {
            assetCache.Remove(assetCache.ElementAt(assetCache.Count - 1).Key);
        }

        yield return null;

        // Only a load that no newer request has overtaken records its section and shows its
        // result.
        if (reference == loadRequestReference)
        {
            textured_QuadroX = quadro_x;
            textured_QuadroY = quadro_y;

            // Uploads the pixels changed by SetPixels; before this the shown texture does not
            // reflect them.
            World.Apply();

            if (cameraRef.orthographicSize < 0.1f)
                GetComponent<Renderer>().enabled = true;

            currentMapDelta = newDetailMapDelta;

            transform.localPosition = currentMapDelta;

            yield return null;
        }
    }

    /// <summary>
    /// Wraps by one period only: -1 becomes 63 and 66 becomes 2; callers pass quadro_x in 0..63
    /// plus at most 3.
    /// </summary>
    private int LerpQuadroX(int tx)
    {
        if (tx < 0)
            tx += 64;
        if (tx > 63)
            tx -= 64;
        return tx;
    }

    /// <summary>
    /// Same wrap on the 42-row axis: -1 becomes 41 and 43 becomes 1.
    /// </summary>
    private int LerpQuadroY(int ty)
    {
        if (ty < 0)
            ty += 42;
        if (ty > 41)
            ty -= 42;
        return ty;
    }

    /// <summary>
    /// Decodes the tile as an image into a temporary texture and copies it into block (blockX,
    /// blockY); the data must decode to 256x256 to fill exactly one block.
    /// </summary>
    private void WritePixel(TextAsset asset, int blockX, int blockY)
    {
        Texture2D texture2d = new Texture2D(256, 256, TextureFormat.RGB24, false);
        texture2d.LoadImage(asset.bytes);
        World.SetPixels(256 * blockX, 256 * blockY, 256, 256, texture2d.GetPixels());
        // The temporary texture is destroyed each time, so only World stays allocated.
        Destroy(texture2d);
    }
}
