using UnityEngine;
using System.IO;

public static class Sharing
{
	public static void Share(string message, string title, string subject, Texture2D texture = null)
	{
		var imageFileToAttach = string.Empty;

		if (texture != null)
		{
			imageFileToAttach = Application.persistentDataPath + "/MyShraingImage.png";
			File.WriteAllBytes(imageFileToAttach, texture.EncodeToPNG());
		}

		GoogleAnalyticsV4.instance.LogEvent("Sharing", string.Empty, string.Empty, 0);
		
		var intentClass = new AndroidJavaClass("android.content.Intent");
		var intentObject = new AndroidJavaObject("android.content.Intent");
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject>("setType", "text/plain");

		if (texture != null)
		{
			var uriClass = new AndroidJavaClass("android.net.Uri");
			var fileObject = new AndroidJavaObject("java.io.File", imageFileToAttach);
			var uriObject = uriClass.CallStatic<AndroidJavaObject>("fromFile", fileObject);
			// The image is attached only if the file exists; otherwise an error is logged and the
			// text is shared alone.
			var fileExists = fileObject.Call<bool>("exists");
			if (fileExists)
			{
				intentObject.Call<AndroidJavaObject>("setType", "image/*");
				intentObject.Call<AndroidJavaObject>("putExtra",intentClass.GetStatic<string>("EXTRA_STREAM"),uriObject);	
			}
			else
			{
				Debug.LogError("Some error with saving image happing!");
			}
		}

		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"),subject);
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), title);
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), message);
		
		// Relies on Android Java interop, so it only works in an Android player.
		var unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		var unityActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");	
		unityActivity.Call("startActivity", intentObject);
	}
}
