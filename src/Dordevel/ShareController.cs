/*
 * Shares text, optionally with a file, through an Android ACTION_SEND intent started from Unity's
 * current activity. The public entry points only log and return in the editor; on device they
 * start a coroutine that waits for the end of the frame before building the intent. The texture
 * route first encodes the texture to PNG, writes it under persistentDataPath, then shares that
 * file path. A file stream is attached only when the path is non-empty and the file exists on the
 * device.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace Dordevel
{
	public class ShareController : MonoBehaviour 
	{
		private IEnumerator ShareCoroutine(string text, string path = null, string type = "image/*")
	    {
	        // Defers the native call until the current frame has finished rendering.
	        yield return new WaitForEndOfFrame();
	        ShareNative(text, path, type);
	    }
	
	    private IEnumerator ShareTextureCoroutine(string text, Texture2D texture)
	    {
	        yield return new WaitForEndOfFrame();
	
	        // The PNG is written synchronously here, so the file already exists when ShareNative
	        // runs its existence check.
	        string path = SaveTexture(texture);
	
	        ShareNative(text, path);
	    }

	    private void ShareNative(string text, string path, string type = "image/*")
	    {
	        var intentClass = new AndroidJavaClass("android.content.Intent");
	        var intentObject = new AndroidJavaObject("android.content.Intent");
	
	        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
	        intentObject.Call<AndroidJavaObject>("setType", type);
	        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), text);
	
	        // A null or empty path, as Share passes, sends only the text with the given MIME type.
	        if (!string.IsNullOrEmpty(path))
	        {
	            var uriClass = new AndroidJavaClass("android.net.Uri");
	            var fileObject = new AndroidJavaObject("java.io.File", path);
	
	            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("fromFile", fileObject);
	
	            bool fileExists = fileObject.Call<bool>("exists");
	            Debug.Log(string.Format("File {0} exists: {1}", path, fileExists));
	            // A missing file is only logged; the intent still goes out, carrying text but no
	            // stream.
	            if (fileExists)
	                intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
	        }
	
	        var unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
	        var currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
	        currentActivity.Call("startActivity", intentObject);
	    }
	
	    private string SaveTexture(Texture2D texture)
	    {
	        byte[] pngShot = texture.EncodeToPNG();
	        // The name is built from DateTime.Now.ToString with spaces, slashes and colons
	        // replaced by underscores, giving a file name without path separators.
	        var path = Application.persistentDataPath + "/s_" +
	                                DateTime.Now.ToString().Replace(" ", "_").Replace("/", "_").Replace(":", "_") +
	                                ".png";   
	        File.WriteAllBytes(path, pngShot);
	
	        return path;
	    }

	    //public
	    public void Share(string text)
	    {
	        // Text-only share: a null path skips the stream, and the type is text/plain instead of
	        // the image default.
	        ShareWithPath(text, null, "text/plain");
	    }

	    public void ShareWithPath(string text, string path, string type = "image/*")
	    {
	    	if (Application.isEditor)
	    	{
	    		// Placeholders are reordered, so the log reads text, type, then path.
	    		Debug.Log(string.Format("ShareWithPath: {0}:{2}, {1}", text, path, type));
	        	return;
	    	}
	    	Debug.Log(string.Format("ShareWithPath: {1}, {0}", path, type));
	        StartCoroutine(ShareCoroutine(text, path, type));
	    }

	    public void ShareWithTexture(string text, Texture2D texture)
	    {
	    	if (Application.isEditor)
	    	{
	    		Debug.Log(string.Format("ShareWithTexture: {0}", text));
	        	return;
	    	}
	    	Debug.Log(string.Format("ShareWithTexture"));
	        StartCoroutine(ShareTextureCoroutine(text, texture));
	    }
	}
}
