/*
 * Static wrapper around an Android Java notification class called through JNI; each method creates
 * its own AndroidJavaClass. Scheduled ids are wrapped into the range 0 to 31, which is exactly the
 * range CancelAllNotifications cancels.
 */
using UnityEngine;

class LocalNotification {

	public enum AndroidSmallIcon {
		/// <summary>
		/// Sent to Java as an integer, so these values must match the Java side.
		/// </summary>
		Cat = 0,
		Done = 1,
		Chest = 2,
		Crystal = 3,
		Flash = 4,
		Info = 5,
		Lamp = 6,
		Plane = 7,
		Tank = 8,
		Target = 9,
		Train = 10,
	}

	
	private static string fullClassName = "com.dordevel.notifications.UnityNotificationManager";
	private static string mainActivityClassName = "org.dordevel.dordevelsdkunity.DordevelUnitySDKActivity";

	public static int SendNotification(int id, long delayInSec, string title, string message, 
	                                   AndroidSmallIcon smallIcon = AndroidSmallIcon.Done, Texture2D bigIcon = null, 
	                                   bool sound = true, bool vibrate = false)
	{
		// For example, 37 becomes 5, but C# % keeps the sign, so -3 stays -3 and lies outside the
		// range that is cancelled.
		id = id % 32;

		AndroidJavaClass notificationManager = new AndroidJavaClass(fullClassName);
		
		// A given bigIcon must be readable, since it is encoded to PNG and sent as Base64; without
		// one an empty string is sent.
		byte[] bytes = bigIcon != null ? bigIcon.EncodeToPNG() : new byte[0];
		
		string bigIconString = System.Convert.ToBase64String(bytes);
		
		// Arguments are positional and must match the Java method; the delay is converted to
		// milliseconds, so 30 becomes 30000.
		notificationManager.CallStatic("SendNotification", id, delayInSec * 1000, title, 
		                               message, (int) smallIcon, bigIconString, message, sound, vibrate, mainActivityClassName);
		Debug.Log ("Send android notification " + id);

		return id;
	}
	
	public static void CancelAllNotifications()
	{
		AndroidJavaClass notificationManager = new AndroidJavaClass(fullClassName);
		if (notificationManager != null)
		{
			// Covers every id that SendNotification can produce from a non-negative input.
			for (int i = 0; i < 32; ++i)
			{
				notificationManager.CallStatic("CancelNotification", i);
			}
		}
	}
	
	
	public static void ClearAllNotifications()
	{
		AndroidJavaClass notificationManager = new AndroidJavaClass(fullClassName);
		if (notificationManager != null)
		{
			notificationManager.CallStatic("ClearAll");
		}
	}

	public static void CancelNotification(int id)
	{
		AndroidJavaClass notificationManager = new AndroidJavaClass(fullClassName);
		if (notificationManager != null)
		{
			notificationManager.CallStatic("CancelNotification", id);
		}
	}
}
