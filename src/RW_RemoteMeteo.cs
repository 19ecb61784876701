/*
 * Downloads a METAR text file at most once per CheckHoursInterval hours when the network is
 * reachable. It stores the text in PlayerPrefs and reloads weather if the main system is already
 * initialized.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class RW_RemoteMeteo : MonoBehaviour
{
    public float CheckHoursInterval = 24; // DownloadInterval
    public string ConfigUrlPrefix = "https://cdn.example/file/Realflight/airportsmetars.txt";

    private void Start()
    {
        RConsole.Log("START RW_RemoteMeteo", DebugTags.DEBUG_RW_REMOTE_METEO);
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            // The last download time is kept as DateTime ticks. The default "0" is year 1, so a
            // first run always downloads.
            if (DateTime.Now > new DateTime(Int64.Parse(PlayerPrefs.GetString("LastDownloadMeteo", "0"))).AddHours(CheckHoursInterval))
            {
                StartCoroutine(downloadConfig());
            }
            else
            {
                RConsole.Log("SKIP METEO", DebugTags.DEBUG_RW_REMOTE_METEO);
            }
        }
    }

    IEnumerator downloadConfig()
    {
        // Stamped before the request, so a failed or timed-out attempt also waits the full
        // interval.
        PlayerPrefs.SetString("LastDownloadMeteo", DateTime.Now.Ticks.ToString());
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            WWW w = new WWW(ConfigUrlPrefix);
            float duration = 0;
            // Polls once per frame until the request completes, reports an error, or 30 seconds of
            // frame time pass.
            while (w.isDone == false && (duration < 30 && w.error == null))
            {
                duration += Time.deltaTime;
                yield return 0;
            }
            if (string.IsNullOrEmpty(w.error) && duration < 30)
            {
                PlayerPrefs.SetString("airportmetars", w.text);
                if (RW_Main.IsInitialized)
                {
                    RW_Main.LoadWeathers();
                }
                RConsole.Log(w.text, DebugTags.DEBUG_RW_REMOTE_METEO);
            }
            else
            {
                Debug.LogError(w.error);
            }
        }
    }
}
