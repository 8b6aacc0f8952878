/*
 * Shared static paths and file-naming helpers for the AR capture code. Before the first scene
 * loads, initCachePath picks a cache root and an album root on external storage when present, else
 * in the app's persistent data folder, and creates the folders. The Get helpers build names from a
 * folder, the fixed prefix, a millisecond timestamp and an extension, so two calls in the same
 * millisecond give the same name. GlobalData is a separate pair of string slots that start empty.
 */
using UnityEngine;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System;

public static class GlobalData
{
    private static string m_Data = string.Empty;
    private static string m_Result = string.Empty;
    public static string data
    {
        get
        {
            return m_Data;
        }
        set
        {
            m_Data = value;
        }
    }
    public static string result
    {
        get
        {
            return m_Result;
        }

        set
        {
            m_Result = value;
        }
    }
}

public static class GlobalSettingsAr
{
    public static readonly string CACHE_PHOTO = "LocalPhoto/";
    public static readonly string CACHE_VIDEO = "LocalVideo/";
    public static readonly string ALBUM_PHOTO = "ARcamPhoto/"; 
    public static readonly string ALBUM_VIDEO = "ARcamVideo/"; 
    public static readonly string FILE_PREFIX = "Pandora_";
    public static readonly string PHOTO_POST_FIX = ".jpg";
	public static readonly string GLOBAL_OBJ = "Global";
	public static readonly string CACHE_EXTENSION = ".cache";
    public static readonly string FILE_TRANSFER = "FileTrans/";
	public static readonly int PHOTO_OBJ_PROTOTYPE_ID = 57;
	public static readonly int VIDEO_OBJ_PROTOTYPE_ID = 89;

	private static string ALBUM_ROOT;
    private static string ALBUM_PHOTO_ROOT;
    private static string ALBUM_VIDEO_ROOT;

    /// <summary>
    /// Milliseconds from 1970-01-01 (passed through TimeZone.ToLocalTime) to the current local
    /// time; used as the varying part of generated file names.
    /// </summary>
    public static long ConvertDateTimeToInt()
    {
        DateTime now = DateTime.Now;
        DateTime absNow = TimeZone.CurrentTimeZone.ToLocalTime( new DateTime(1970, 1, 1, 0, 0, 0, 0));
        return (long)(now - absNow).TotalMilliseconds;
    }

	/// <summary>
	/// Runs once before the first scene loads. It assigns paths only when no cache path is set yet,
	/// and returns the cache path either way.
	/// </summary>
	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
	static string initCachePath() {
		Debug.Log ("Before scene load");
		if ( string.IsNullOrEmpty(Console.MainConsole.CachePath) ) {
			// Checks /sdcard first, then /mnt/sdcard; the album root becomes the DCIM folder of
			// whichever exists.
			if ( Directory.Exists("/sdcard") ) {
				Console.MainConsole.CachePath = "/sdcard/Pandora/cache/";
				ALBUM_ROOT = "/sdcard/DCIM/";
			}
			else if ( Directory.Exists("/mnt/sdcard") ) {
				Console.MainConsole.CachePath = "/mnt/sdcard/Pandora/cache/";
				ALBUM_ROOT = "/mnt/sdcard/DCIM/";
			}
			else {
				Console.MainConsole.CachePath = Application.persistentDataPath + "/";
                ALBUM_ROOT = Console.MainConsole.CachePath;
			}

			ALBUM_PHOTO_ROOT = ALBUM_ROOT + ALBUM_PHOTO;
			ALBUM_VIDEO_ROOT = ALBUM_ROOT + ALBUM_VIDEO;
			Directory.CreateDirectory (Console.MainConsole.CachePath);
			Directory.CreateDirectory (ALBUM_PHOTO_ROOT);
			Directory.CreateDirectory (ALBUM_VIDEO_ROOT);
		}
		return Console.MainConsole.CachePath;
	}

	public static string GetDefaultPhotoCachePath()
    {
        return Console.MainConsole.CachePath + CACHE_PHOTO;
    }

    /// <summary>
    /// Example: with cache path /data/x/ and stamp 1000, this gives
    /// /data/x/LocalPhoto/Pandora_1000.jpg.
    /// </summary>
    public static void GetPhotoFileName(ref string path) {
        path =  GetDefaultPhotoCachePath() + FILE_PREFIX + ConvertDateTimeToInt().ToString() +  PHOTO_POST_FIX;
    }

    public static void GetDefaultVideoCachePath(ref string path)
    {
        path = Console.MainConsole.CachePath + CACHE_VIDEO;
    }

    public static void GetVideoThumbFileName(ref string path) {
        path = Console.MainConsole.CachePath + CACHE_VIDEO + FILE_PREFIX + ConvertDateTimeToInt().ToString() + PHOTO_POST_FIX;
    }

    public static void GetAlbumPhotoFile(ref string file) {
        file = ALBUM_PHOTO_ROOT + FILE_PREFIX + ConvertDateTimeToInt().ToString() + PHOTO_POST_FIX;
    }

    public static void GetAlbumVideoFile(ref string file) {
        file = ALBUM_VIDEO_ROOT + FILE_PREFIX + ConvertDateTimeToInt().ToString() + ".mp4";
    }

	/// <summary>
	/// Only the extension of path is kept. Example: user 42, stamp 255 and path a.png give
	/// CachePath + FileTrans/42/ff.png, with .cache added when addCacheExt is set.
	/// </summary>
	public static string CreateCachePath(string path, bool addCacheExt) {
		string ext = Path.GetExtension (path);
		ulong userId = Console.MainConsole.configuration.userId;
		// uploaded time
		long timestamp = ConvertDateTimeToInt();
		string cachePath = Console.MainConsole.CachePath + FILE_TRANSFER + String.Format("{0:D}/{1:x}", userId, timestamp) + ext;
		if ( addCacheExt ) {
			cachePath += CACHE_EXTENSION;
		}
        return cachePath;
    }

    public static string CalculateCachePath(string path, bool addCacheExt) {
        // On Android the path comes from a static Java method on the Cocos activity class, called
        // with the same two arguments.
        if (Application.platform == RuntimePlatform.Android) {
            AndroidJavaClass cls = new AndroidJavaClass("org.cocos2dx.lua.AppActivity");
            if(cls != null) {
                return cls.CallStatic<string>("CalculateCachePath", new object[]{path, addCacheExt});
            }
        }
        string cachePath = null;
        int bufferSize = 1024;
        StringBuilder buffer = new StringBuilder(bufferSize);
        if(buffer != null) {
            cachePath = buffer.ToString();
        }
        return cachePath;
    }



}
