/*
 * Shows airspace meshes for a 2x2 block of map sections whose lower-left section is the one
 * MapMove reports, and clears them when the world view is zoomed out to an orthographic size of 18
 * or more. Map_EndMove records the section (or -1 for none), moves mapDetail when not in world
 * mode, and then restarts a coroutine that loads the four meshes from Resources one after another.
 * A restart stops the previous coroutine, so a slow earlier load cannot overwrite meshes for a
 * newer section.
 */
using System.Collections;
using UnityEngine;

public class MapAirspace : UnityEngine.MonoBehaviour
{
    public MeshFilter Airspace00;
    public MeshFilter Airspace10;
    public MeshFilter Airspace01;
    public MeshFilter Airspace11;

    public MapMove mapMove;
    public Transform mapDetail;

    public Camera refCamera;

    /// <summary>
    /// Section the meshes were last requested for; -1 in either value means no section, and
    /// UpdateAirspace then clears all four meshes.
    /// </summary>
    protected int airspace_quadro_x = -1;
    protected int airspace_quadro_y = -1;

    private Coroutine airspaceRoutine;

    private void MapChanged()
    {
        Map_EndMove();
    }

    public void Map_EndMove()
    {
        if (mapMove.IsWorld && refCamera.orthographicSize >= 18)
        {
            airspace_quadro_x = -1;
            airspace_quadro_y = -1;
            RestartAirspaceUpdate();
        }
        else
        {
            if (airspace_quadro_x != mapMove.Quadro4X || airspace_quadro_y != mapMove.Quadro4Y)
            {
                if (!mapMove.IsWorld)
                {
                    // Centres mapDetail on the section; for example, with Quadro4X 31 and Quadro4Y
                    // 20 both offsets are 0, and with Quadro4X 33 the x offset is -1 times
                    // scaleFactor.
                    mapDetail.transform.localPosition = new Vector3(-(mapMove.Quadro4X + 1 - 32) / 2f * mapMove.scaleFactor, -(mapMove.Quadro4Y + 1 - 21) / 2f * mapMove.scaleFactor, 0);
                }
                airspace_quadro_x = mapMove.Quadro4X;
                airspace_quadro_y = mapMove.Quadro4Y;
            }
            // This runs even when the section is unchanged, so the meshes are reloaded each time a
            // move ends.
            RestartAirspaceUpdate();
        }
    }

    private void RestartAirspaceUpdate()
    {
        if (airspaceRoutine != null)
            StopCoroutine(airspaceRoutine);
        airspaceRoutine = StartCoroutine(UpdateAirspace());
    }

    private IEnumerator UpdateAirspace()
    {
        if (airspace_quadro_x > -1 && airspace_quadro_y > -1)
        {
            string path = StringExt.Format("rworld/airspaces/Airspaces_{0:00}_{1:00}", airspace_quadro_x, airspace_quadro_y);
            ResourceRequest requestAsset = Resources.LoadAsync(path, typeof(Mesh));
            // Waits for the load; if no mesh exists at the path, asset is null and the filter is
            // left with no mesh.
            yield return requestAsset;

            Airspace00.sharedMesh = requestAsset.asset as Mesh;
        }
        else
            Airspace00.sharedMesh = null;

        if (airspace_quadro_x > -1 && airspace_quadro_y > -1)
        {
            // Paths use two-digit indices, so section (5,12) gives Airspaces_06_12 for this
            // neighbour to the right.
            string path = StringExt.Format("rworld/airspaces/Airspaces_{0:00}_{1:00}", airspace_quadro_x + 1, airspace_quadro_y);
            ResourceRequest requestAsset = Resources.LoadAsync(path, typeof(Mesh));
            yield return requestAsset;

            Airspace10.sharedMesh = requestAsset.asset as Mesh;
        }
        else
            Airspace10.sharedMesh = null;

        if (airspace_quadro_x > -1 && airspace_quadro_y > -1)
        {
            string path = StringExt.Format("rworld/airspaces/Airspaces_{0:00}_{1:00}", airspace_quadro_x, airspace_quadro_y + 1);
            ResourceRequest requestAsset = Resources.LoadAsync(path, typeof(Mesh));
            yield return requestAsset;

            Airspace01.sharedMesh = requestAsset.asset as Mesh;
        }
        else
            Airspace01.sharedMesh = null;

        if (airspace_quadro_x > -1 && airspace_quadro_y > -1)
        {
            string path = StringExt.Format("rworld/airspaces/Airspaces_{0:00}_{1:00}", airspace_quadro_x + 1, airspace_quadro_y + 1);
            ResourceRequest requestAsset = Resources.LoadAsync(path, typeof(Mesh));
            yield return requestAsset;

            Airspace11.sharedMesh = requestAsset.asset as Mesh;
        }
        else
            Airspace11.sharedMesh = null;
    }
}
