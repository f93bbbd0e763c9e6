/*
 * Passes calls from Unity C# to a Java helper class on Android and to Android framework UI. Most
 * wrappers check Persistent.isMobile, call setContext to hand the running Unity activity to the
 * helper class, attach the thread to JNI, and then invoke a static Java method. doToast and
 * getDate post their work to the Android UI thread through runOnUiThread. getDate's dialog writes
 * the picked date back into the shared static selectedDate through DateCallback, and the next
 * dialog opens on that date.
 */
using UnityEngine;

public class NativeTools
{	
	/// <summary>
	/// Starts at the local time when the class is first initialised. getDate reads it to seed the
	/// dialog, and DateCallback.onDateSet overwrites it.
	/// </summary>
	static System.DateTime selectedDate = System.DateTime.Now;
	
	public static void goNative (string inString )
	{ 
		AndroidJavaClass jc = new AndroidJavaClass("com.sickle.lockpack.Locky");
		// The text is wrapped as a java.lang.String object before it is passed to the Java method.
		AndroidJavaObject param1 = new AndroidJavaObject("java.lang.String", inString);
		jc.CallStatic<int>("quickLog", param1);
	}
	
	public static string getPackages()
	{
		if(Persistent.isMobile())
		{
			// Hands over the current activity before the query. The context is set again on every
			// call.
			setContext();
			AndroidJNI.AttachCurrentThread ();
			AndroidJavaClass jc = new AndroidJavaClass("com.sickle.lockpack.Locky");
			string packages = jc.CallStatic<string>("getPackages");
			return packages;
		}
		// On non-mobile platforms a fixed placeholder message is returned instead of a package
		// list.
		return "Skipping package check...";
	}
	
	public static void runGarbageCollector()
	{
		if(Persistent.isMobile())
		{
			setContext();
			AndroidJNI.AttachCurrentThread ();
			AndroidJavaClass jc = new AndroidJavaClass("com.sickle.lockpack.Locky");
			jc.CallStatic<int>("runGarbageCollector");
		}		
	}
	
	public static void setWakeLock()
	{
		if(Persistent.isMobile())
		{
			setContext();
			AndroidJNI.AttachCurrentThread ();
			AndroidJavaClass jc = new AndroidJavaClass("com.sickle.lockpack.Locky");
			jc.CallStatic<int>("setWakeLock");
		}
		
	}
	public static void clearWakeLock()
	{
		if(Persistent.isMobile())
		{
			setContext();
			AndroidJNI.AttachCurrentThread ();
			AndroidJavaClass jc = new AndroidJavaClass("com.sickle.lockpack.Locky");
			jc.CallStatic<int>("clearWakeLock");
		}
	}
	
	public static void simClick()
	{
		if(Persistent.isMobile())
		{
			// Unlike the wrappers above, this one does not call setContext. It passes the single
			// int argument 0.
			AndroidJNI.AttachCurrentThread ();
			AndroidJavaClass jc = new AndroidJavaClass("com.sickle.lockpack.Locky");
			jc.CallStatic<int>("simClick",0);
		}		
	}
	
	public static void setContext()
	{
		if(Persistent.isMobile())
		{
			AndroidJNI.AttachCurrentThread ();
			// UnityPlayer.currentActivity is Unity's static field that holds the running Android
			// activity.
			AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaClass jc = new AndroidJavaClass("com.sickle.lockpack.Locky");
			jc.CallStatic<int>("setContext",activity);
		}
	}
	
	public static void doToast( string inString )
	{
		
		
		// The editor has no Java runtime, so the message is only logged.
		if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
		{
			Debug.Log("Skipping Toast: " + inString);
			return;
		}
		
		AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaClass toastie = new AndroidJavaClass("android.widget.Toast");
		AndroidJavaObject stringie = new AndroidJavaObject("java.lang.String", inString);
		AndroidJavaRunnable runnable = delegate(){//this delegate basically equates to: Runnable( "blah blah blah" ) in java                   
			// The final 0 is Toast.LENGTH_SHORT.
			AndroidJavaObject newToast = toastie.CallStatic<AndroidJavaObject>("makeText",activity,stringie, 0);
			newToast.Call("show");
		};
		
		// Android toasts and dialogs must be created on the UI thread, so the closure that
		// captures the Java objects runs there.
		activity.Call("runOnUiThread", runnable );
	}
	
	public static void getDate() {
		AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaRunnable runnable = delegate(){//this delegate basically equates to: Runnable( "blah blah blah" ) in java                   
			// Java's month is 0-based and DateTime's is 1-based, so March (3) is passed as 2.
			AndroidJavaObject datePickerDialog = new AndroidJavaObject("android.app.DatePickerDialog", activity, new DateCallback(), selectedDate.Year, selectedDate.Month - 1, selectedDate.Day);
			datePickerDialog.Call("show");
		};
		activity.Call("runOnUiThread", runnable );
	}
	

	/// <summary>
	/// Implements Java's OnDateSetListener through AndroidJavaProxy. Unity matches the Java
	/// callback to the C# method of the same name by reflection, so onDateSet can stay private.
	/// </summary>
	class DateCallback : AndroidJavaProxy
	{
		public DateCallback() : base ("android.app.DatePickerDialog$OnDateSetListener")	{ }

		void onDateSet(AndroidJavaObject view, int year, int monthOfYear, int dayOfMonth) {		
			// Undoes the offset: a monthOfYear of 2 becomes March (3).
			selectedDate = new System.DateTime(year, monthOfYear + 1, dayOfMonth);
		}
	}	
}
