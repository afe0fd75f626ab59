/*
 * Returns the device language code, fixed to "de" in the editor, otherwise read from Java's
 * default Locale.
 */
using UnityEngine;

public class SystemLocaleWrapper : MonoBehaviour
{
	public static string GetPreferredLocale ()
	{
		if (Application.isEditor)
				return "de";
		using (AndroidJavaClass cls = new AndroidJavaClass ("java.util.Locale"))
		using (AndroidJavaObject locale = cls.CallStatic<AndroidJavaObject> ("getDefault"))
		return locale.Call<string> ("getLanguage");
	}
}
