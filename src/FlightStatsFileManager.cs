/*
 * Keeps a local folder holding the text files for the current six-hour slot and the three after
 * it, deletes any others, and records which files should be parsed. CheckFlightStatsFiles compares
 * the folder with the four wanted names and deletes the stale files. It then starts one coroutine
 * per missing file, and each coroutine tries a zip, then a plain text file, then a per-hour
 * fallback zip. The stored callback runs at once when nothing is missing, or when the last
 * download succeeds. GetFilesToParse is meant to be read after that callback.
 */
using System.Linq;
using UnityEngine;

using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using CJM;

public class FlightStatsFileManager {

	/// <summary>
	/// Set true only when a check ends with nothing to download or with all downloads done; until
	/// then every check rescans the folder.
	/// </summary>
	private bool m_initialized = false;

	/// <summary>
	/// Ends with a separator, so bare file names can be appended directly.
	/// </summary>
	public static readonly string LocalFlightStatsPath = $"{Application.persistentDataPath}{Path.DirectorySeparatorChar}FlightStats{Path.DirectorySeparatorChar}";

	private const string UrlFlightStats = "https://cdn.flightstats.example/file/flights/";
	private const string UrlFlightStatsFallback = "https://cdn.flightstats.example/file/flights/fallback/";
	/// <summary>
	/// Four-digit year, two-digit month, day and slot hour, then the extension.
	/// </summary>
	private const string Filename ="FS{0:D4}_{1:D2}_{2:D2}_{3:D2}.{4}";
	public const string FallbackFilename = "FB_{0:D2}.{1}";
	private const string txtFormat = "txt";
	private const string zipFormat = "zip";

	/// <summary>
	/// Downloads still outstanding; only successful downloads decrement it, so the callback waits
	/// for all of them to succeed.
	/// </summary>
	private int DownloadCounter;

	/// <summary>
	/// Full local paths, rebuilt on every rescan; fallback downloads swap their entries.
	/// </summary>
	private List<FileToParse> m_filesToParse = new List<FileToParse>();
	/// <summary>
	/// Bare name, without a directory, of the latest slot file requested.
	/// </summary>
	private string m_lastFileLoaded = string.Empty;

	private Action OnFlightStatsFilesChecked;

	private static FlightStatsFileManager m_instance;

	public static FlightStatsFileManager Instance {
		get {
			// Created on first access; this getter takes no lock.
			if (m_instance == null) {
				m_instance = new FlightStatsFileManager();
			}
			return m_instance;
		}
	}

	public List<FileToParse> GetFilesToParse() {
		// Returns a new list so callers cannot change the manager's list, but the FileToParse
		// objects themselves are shared.
		return new List<FileToParse>(this.m_filesToParse);
	}

	public bool NeedDownloadNewFlightStats() {
		// Becomes true once the clock moves into a slot whose fourth file differs from the one
		// last requested.
		return GetLastFlightStatsFilenameNeeded(RW_Main.TimeUtc) != m_lastFileLoaded;
	}

	public void CheckFlightStatsFiles(Action onFlightStatsChecked) {
		
		// Kept in a field, so a later call replaces it and any downloads still pending from an
		// earlier call will invoke the newer callback.
		OnFlightStatsFilesChecked = onFlightStatsChecked;

		RConsole.Log("m_initialized: " + m_initialized + " NeedDownloadNewFlightStats(): " + NeedDownloadNewFlightStats(), DebugTags.DEBUG_INIT);

		if (!m_initialized || NeedDownloadNewFlightStats()) {

			if (!Directory.Exists (LocalFlightStatsPath)) {
				Directory.CreateDirectory (LocalFlightStatsPath);
			}
			List<string> localFlightStatsFiles = new List<string> (Directory.GetFiles (LocalFlightStatsPath));
			// Keeps only .txt files, by comparing the text after the last dot.
			localFlightStatsFiles.RemoveAll (s => !s.Substring (s.LastIndexOf ("."))
                                           .Equals ("." + txtFormat));
			for (int i = 0; i < localFlightStatsFiles.Count; i++) {
				localFlightStatsFiles [i] = localFlightStatsFiles [i].Substring (localFlightStatsFiles [i].LastIndexOf (Path.DirectorySeparatorChar) + 1);
			}

			List<string> requestedFlightStatsFiles = new List<string>(SystemDateToFlightStatsFilenames (RW_Main.TimeUtc, txtFormat));
            RConsole.Log(string.Format("[Before CLEAR + ADD] m_filesToParse: {0} requestedFlightStatsFiles: {1}", m_filesToParse.Count, requestedFlightStatsFiles.Count), DebugTags.DEBUG_INIT);

            // Filled with all four wanted names before the folder is compared, so files already on
            // disk are still parsed.
            m_filesToParse.Clear ();
			for (int i = 0; i < requestedFlightStatsFiles.Count; i++) {
				m_filesToParse.Add (new FileToParse (requestedFlightStatsFiles [i]));
			}
            RConsole.Log(string.Format("[After CLEAR + ADD] m_filesToParse: {0} requestedFlightStatsFiles: {1}", m_filesToParse.Count, requestedFlightStatsFiles.Count), DebugTags.DEBUG_INIT);

			if (m_filesToParse.Count > 0) {
				m_lastFileLoaded = m_filesToParse [m_filesToParse.Count - 1].filename;
				m_lastFileLoaded = m_lastFileLoaded.Substring (m_lastFileLoaded.LastIndexOf (Path.DirectorySeparatorChar) + 1);
			}
            RConsole.Log("m_lastFileLoaded: " + m_lastFileLoaded, DebugTags.DEBUG_INIT);

			// A name found on disk is removed from both lists, and i-- keeps the next requested
			// name from being skipped. Afterwards the requested list holds only missing files and
			// the local list holds only stale ones.
			for (int i = 0; i < requestedFlightStatsFiles.Count; i++) {
				bool fileIntoDevice = false;
				for (int j = 0; j < localFlightStatsFiles.Count && !fileIntoDevice; j++) {
					if (requestedFlightStatsFiles [i].Equals (localFlightStatsFiles [j])) {
						requestedFlightStatsFiles.RemoveAt (i);
						localFlightStatsFiles.RemoveAt (j);
						fileIntoDevice = true;
						i--;
					}
				}
            }

			for (int i = 0; i < localFlightStatsFiles.Count; i++) {
				File.Delete (LocalFlightStatsPath + localFlightStatsFiles [i]);
			}
			localFlightStatsFiles.Clear ();

			// Missing files are requested as zips first.
			List<string> downloadFlightStatsFiles = ConvertFilenames (requestedFlightStatsFiles, zipFormat);

			DownloadCounter = downloadFlightStatsFiles.Count;
            RConsole.Log("*** if need some local flights [DownloadCounter " + DownloadCounter + "]", DebugTags.DEBUG_INIT);

            if (DownloadCounter > 0) {
				for (int i = 0; i < downloadFlightStatsFiles.Count; i++) {
                    IEnumerator iEnum = DownloadFlightStatsFile (downloadFlightStatsFiles [i], LocalFlightStatsPath);
					// The downloads run as separate coroutines at the same time, and whichever
					// succeeds last fires the callback.
					CoroutineJobManager.Instance.GetDefaultPersistentRunner().StartCoroutine (iEnum);
				}
            }
            else
            {
                RConsole.Log("*** DownloadCounter <= 0 [DownloadCounter " + DownloadCounter + "] CALLBACK", DebugTags.DEBUG_INIT);
                m_initialized = true;
                OnFlightStatsFilesChecked.InvokeSafe(); // No flight stats to download
            }
		} 
        else
        {
            RConsole.Log("*** if (!m_initialized || NeedDownloadNewFlightStats()) ELSE CALLBACK", DebugTags.DEBUG_INIT);
            OnFlightStatsFilesChecked.InvokeSafe(); 
		}
        RConsole.Log("*** CheckFlightStatsFiles END FUNCTION REACHED", DebugTags.DEBUG_INIT);
    }

    private string[] SystemDateToFlightStatsFilenames(DateTime dateTime, string fileFormat)
    {
        // At 14:00 the slots are 12, 18, 00 and 06, the last two dated the next day.
        var flightStats = new string[4];

        for (int i = 0; i < flightStats.Length; i++)
        {
            // Integer division floors to the slot start, e.g. 14 / 6 * 6 = 12.
            var hour = ((int)dateTime.Hour / 6) * 6;
            flightStats[i] = Filename.Format(
                dateTime.Year,
                dateTime.Month,
                dateTime.Day,
                hour,
                fileFormat);
            dateTime = dateTime.AddHours(6);
        }

        return flightStats;
	}

	/// <summary>
	/// For a name ending in "_12.txt" this gives "FB_12.zip".
	/// </summary>
	private string GetFallbackFilename(string filename, string fileFormat) {
		string hour = GetFlightStatsHour (filename);
		string fallbackFilename = FallbackFilename.Format (hour, fileFormat);

		return fallbackFilename;
	}

	#region Filename Utils
	private List<string> ConvertFilenames(List<string> filenames, string newFormat) {
        var files = new List<string>();
		for (int i = 0; i < filenames.Count; i++) {
			files.Add (ConvertFilename (filenames [i], newFormat));
		}

		return files;
	}

	private string ConvertFilename(string filename, string newFormat) {
		// Keeps everything up to and including the last dot, so "a.txt" with "zip" becomes
		// "a.zip".
		var ret = filename.Remove(filename.LastIndexOf(".")+1);
		ret += newFormat;
		return ret;
	}

	private string GetFlightStatsHour(string filename) {
		// Takes the two characters after the last underscore, which hold the slot hour.
		int hourIndex = filename.LastIndexOf("_");
		return filename.Substring(hourIndex+1,2);
	}

    private string GetLastFlightStatsFilenameNeeded(DateTime dateTime)
    {
        // Adding 18 hours lands in the fourth slot of SystemDateToFlightStatsFilenames: 14:00
        // becomes 08:00 on the next day, which floors to slot 06.
        dateTime = dateTime.AddHours(18);
        var hour = ((int)dateTime.Hour / 6) * 6;
        var filename = Filename.Format(
            dateTime.Year,
            dateTime.Month,
            dateTime.Day,
            hour,
            txtFormat);
        return filename;
	}
	#endregion

	#region Download

	private IEnumerator DownloadFlightStatsFile(string filename, string destinationFolder){

		bool error = true;
		string errorDesc = string.Empty;

		string fileNamePlain = ConvertFilename (filename, txtFormat);

		WWW filesRequest = new WWW(UrlFlightStats + filename);
		// Yields once per frame until the request completes.
		while (!filesRequest.isDone){
			yield return null;
		}

		error = !string.IsNullOrEmpty(filesRequest.error);
		errorDesc = filesRequest.error;
        RConsole.Log("*** try download zip file: " + error, DebugTags.DEBUG_INIT);
        if (!error)
        {
			RConsole.Log(filename + " downloaded",DebugTags.DEBUG_PLAYFAB);
			// The bytes are checked as a valid zip before decompressing; an invalid archive falls
			// through to the plain-file attempt.
			error = !lzip.validateFile(null, filesRequest.bytes);

			if (!error) {
				RConsole.Log(filename + " decompressed",DebugTags.DEBUG_PLAYFAB);

				int treesCount = 0;
				int longestName = 0;
				lzip.decompress_File(null, destinationFolder, new int[]{treesCount}, filesRequest.bytes, new int[]{longestName});
			}
		}
        RConsole.Log("*** if zip file error, try plain file: " + error, DebugTags.DEBUG_INIT);
        if (error) {
			RConsole.Log("error decompression "+ filename + " try to downlaod plain file",DebugTags.DEBUG_PLAYFAB);

			WWW plainFilesRequest = new WWW(UrlFlightStats + fileNamePlain);
			while (!plainFilesRequest.isDone){
				yield return null;
			}

			error = !string.IsNullOrEmpty(plainFilesRequest.error);
			errorDesc = plainFilesRequest.error;
            if (!error)
            {
				RConsole.Log(fileNamePlain + " downloaded",DebugTags.DEBUG_PLAYFAB);

				// The plain file is saved under the .txt name that m_filesToParse already holds.
				File.WriteAllText(destinationFolder + fileNamePlain, plainFilesRequest.text);
			}
		}

        RConsole.Log("*** if plain file error, try fallback file: " + error, DebugTags.DEBUG_INIT);
        if (error) {
			RConsole.Log("error download "+ filename + " try to downlaod fallback file",DebugTags.DEBUG_PLAYFAB);

			string fallbackFilename = GetFallbackFilename (filename, zipFormat);

			WWW fallbackFilesRequest = new WWW(UrlFlightStatsFallback + fallbackFilename);
			while (!fallbackFilesRequest.isDone){
				yield return null;
			}
			error = !string.IsNullOrEmpty(fallbackFilesRequest.error);
			errorDesc = fallbackFilesRequest.error;
            if (!error)
            {
				RConsole.Log(fallbackFilename + " downloaded",DebugTags.DEBUG_PLAYFAB);

				error = !lzip.validateFile(null, fallbackFilesRequest.bytes);

				if (!error) {
					RConsole.Log(fallbackFilename + " decompressed",DebugTags.DEBUG_PLAYFAB);

                    // The first entry name in the fallback zip replaces the requested name in
                    // m_filesToParse and is flagged as fallback. Removal works because
                    // FileToParse.Equals compares full paths.
                    lzip.getFileInfo(null, destinationFolder, fallbackFilesRequest.bytes);
                    var newFilename = lzip.ninfo.First();
                    error = string.IsNullOrEmpty(newFilename);
                    m_filesToParse.Remove(new FileToParse(fileNamePlain));
                    m_filesToParse.Add(new FileToParse(newFilename, true));

                    int treesCount = 0;
					int longestName = 0;
					lzip.decompress_File(null, destinationFolder, new int[]{treesCount}, fallbackFilesRequest.bytes, new int[]{longestName});
				}
			}
		}

        RConsole.Log("*** if no file can be downloaded show error popUp: " + error, DebugTags.DEBUG_INIT);
        // A failed download shows the popup and leaves the counter unchanged, so the callback is
        // not reached through this download.
        if (error) {
			ErrorPopup (errorDesc, filename);
		} else {
			DownloadCounter--;
            RConsole.Log("* DownloadCounter: " + DownloadCounter, DebugTags.DEBUG_INIT);
            if (DownloadCounter == 0)
            {
                RConsole.Log("*** DownloadCounter == 0", DebugTags.DEBUG_INIT);
                m_initialized = true;
                RConsole.Log(fileNamePlain + "OnFlightStatsFilesChecked INVOKED!", DebugTags.DEBUG_INIT);
                OnFlightStatsFilesChecked.InvokeSafe();
            }
		}
	}
	#endregion

	#region Error popup
	/// <summary>
	/// Logs the file name and any request error, then shows an error popup whose retry action
	/// restarts the application.
	/// </summary>
	private void ErrorPopup(string error, string url) {
		string errorString = "Error Downloading FlightStats " + url;
		if (!string.IsNullOrEmpty (error)) {
			errorString += " error: " + error;
		}
		Debug.LogError (errorString);

		ApplicationContext.current.ui.ShowPopupContentKey(
			UIPopupContent.Layout.ERROR,
			"popup_init_failed_title",
			errorString,
			"popup_init_failed_retry",
			null,
			ApplicationContext.current.Restart,
			null,
			true,
			true);
	}
	#endregion

}

/// <summary>
/// Full local path of a file to parse, with a flag marking files that came from the fallback
/// source.
/// </summary>
public class FileToParse {
	public bool isFallback = false;

	public FileToParse(string filename) : this(filename, false) {}

	public string filename = string.Empty;
	public FileToParse(string filename, bool isFallback) {
		// Prepends the local folder, so the filename field always holds a full path.
		this.filename = FlightStatsFileManager.LocalFlightStatsPath + filename;
		this.isFallback = isFallback;
	}

	/// <summary>
	/// Equal to a FileToParse or a string with the same full path; a bare file name does not match.
	/// </summary>
	public override bool Equals (object obj)
	{
		FileToParse toCompare = obj as FileToParse;
		if (toCompare != null) {
			return this.filename.Equals (toCompare.filename);
		} else {
			string stringToCompare = obj as string;
			if (stringToCompare != null) {
				return this.filename.Equals (stringToCompare);
			}
		}
		return false;
	}

	public override int GetHashCode ()
	{
		// Hashes the path, consistent with Equals between FileToParse objects.
		return this.filename.GetHashCode ();
	}
}
