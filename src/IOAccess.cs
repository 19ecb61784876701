/*
 * Static pass-throughs to System.IO: a file existence check, whole-file byte read and write, and
 * path joining with Path.Combine.
 */
using System.IO;
using UnityEngine;

public class IOAccess {
	public static bool FileExists(string path){
		return File.Exists (path);
	}
	
	public static void WriteAllBytes(string path, byte[] bytes){
		File.WriteAllBytes (path, bytes);
	}
	
	public static byte[] ReadAllBytes(string path){
		return File.ReadAllBytes (path);
	}
	
	public static string PathCombine(string path, string file){
		return Path.Combine (path, file);
	}
}
