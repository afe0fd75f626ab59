// Stand-in for UnityEngine's Android Java bridge (plain stand-in of the device: java.util.Locale, java.lang.String and
// java.util.HashMap answer; every other call is logged with its arguments and recorded in AndroidJavaObject.Calls).
#pragma warning disable CS8981
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	// one argument of a raw call: the handle of the object passed
	public struct jvalue
	{
		public IntPtr l;
	}

	public class AndroidJavaObject : IDisposable
	{
		const int MaxCalls = 1000;

		// the latest logged calls, oldest first, e.g. com.flurry.android.FlurryAgent.logEvent("Start") (host-facing)
		public static readonly List<string> Calls = new List<string>();

		// raw handles of objects (AndroidJavaObject) and methods (name)
		static readonly Dictionary<IntPtr, object> handles = new Dictionary<IntPtr, object>();
		static readonly Dictionary<string, IntPtr> classes = new Dictionary<string, IntPtr>();
		static readonly Dictionary<string, IntPtr> methods = new Dictionary<string, IntPtr>();
		static long lastHandle;

		readonly string className;
		object value;	// a String's text, a HashMap's entries, a Locale's language
		IntPtr handle;

		public AndroidJavaObject(string className, params object[] args) : this(className, value: null)
		{
			if (className == "java.lang.String")
				value = args.Length > 0 ? Text(args[0]) : string.Empty;
			else if (className == "java.util.HashMap")
				value = new List<KeyValuePair<string, string>>();
			else
				Record("new " + className, args);
		}

		// an object or class of the stand-in itself: not logged
		internal AndroidJavaObject(string className, object value)
		{
			this.className = className;
			this.value = value;
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			return Convert<ReturnType>(Invoke(methodName, args));
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Invoke(methodName, args);
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			return Convert<ReturnType>(Invoke(methodName, args));
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			// Only UnityPlayer.currentActivity answers here, with an unlogged placeholder
			// activity; any other static field is logged and gives the default value, where Unity
			// reads the Java field.
			if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
				return Convert<FieldType>(new AndroidJavaObject("android.app.Activity", value: null));
			Record(className + "." + fieldName, null);
			return default(FieldType);
		}

		public IntPtr GetRawObject()
		{
			if (handle == IntPtr.Zero)
			{
				handle = NewHandle();
				handles[handle] = this;
			}
			return handle;
		}

		public IntPtr GetRawClass()
		{
			IntPtr result;
			if (!classes.TryGetValue(className, out result))
				classes[className] = result = NewHandle();
			return result;
		}

		public void Dispose()
		{
			if (handle != IntPtr.Zero)
				handles.Remove(handle);
			handle = IntPtr.Zero;
		}

		public override string ToString()
		{
			if (className == "java.lang.String")
				return "\"" + value + "\"";
			List<KeyValuePair<string, string>> map = value as List<KeyValuePair<string, string>>;
			if (map != null)
				return "{" + string.Join(", ", map.ConvertAll(e => e.Key + "=" + e.Value)) + "}";
			return className;
		}

		internal object Invoke(string methodName, object[] args)
		{
			// Only Locale.getDefault, Locale.getLanguage and HashMap.put run; every other method
			// is only logged and gives null, where Unity calls the Java method.
			switch (className + "." + methodName)
			{
			case "java.util.Locale.getDefault":
				CultureInfo culture = CultureInfo.CurrentCulture;
				// The language comes from the .NET current culture, with the invariant culture
				// read as en, not from a device.
				return new AndroidJavaObject("java.util.Locale", value: culture.Equals(CultureInfo.InvariantCulture) ? "en" : culture.TwoLetterISOLanguageName);
			case "java.util.Locale.getLanguage":
				return value;
			case "java.util.HashMap.put":
				List<KeyValuePair<string, string>> map = (List<KeyValuePair<string, string>>)value;
				string key = Text(args[0]);
				int index = map.FindIndex(e => e.Key == key);
				KeyValuePair<string, string> entry = new KeyValuePair<string, string>(key, Text(args[1]));
				if (index < 0)
					map.Add(entry);
				else
					map[index] = entry;
				return null;
			}
			Record(className + "." + methodName, args);
			return null;
		}

		internal static AndroidJavaObject FromHandle(IntPtr handle)
		{
			object result;
			handles.TryGetValue(handle, out result);
			return result as AndroidJavaObject;
		}

		internal static string MethodName(IntPtr methodID)
		{
			object result;
			handles.TryGetValue(methodID, out result);
			return result as string;
		}

		internal static IntPtr MethodID(string methodName)
		{
			IntPtr result;
			if (!methods.TryGetValue(methodName, out result))
			{
				methods[methodName] = result = NewHandle();
				handles[result] = methodName;
			}
			return result;
		}

		static IntPtr NewHandle()
		{
			return new IntPtr(++lastHandle);
		}

		static void Record(string call, object[] args)
		{
			if (args != null)
				call += "(" + string.Join(", ", Array.ConvertAll(args, Format)) + ")";
			Calls.Add(call);
			if (Calls.Count > MaxCalls)
				Calls.RemoveAt(0);
			Debug.Log("Android: " + call);
		}

		static string Format(object arg)
		{
			if (arg == null)
				return "null";
			if (arg is string)
				return "\"" + arg + "\"";
			if (arg is bool)
				return (bool)arg ? "true" : "false";
			IFormattable formattable = arg as IFormattable;
			return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : arg.ToString();
		}

		static string Text(object arg)
		{
			AndroidJavaObject javaObject = arg as AndroidJavaObject;
			if (javaObject != null && javaObject.value is string)
				return (string)javaObject.value;
			return arg == null ? "null" : arg.ToString();
		}

		static T Convert<T>(object result)
		{
			if (result is T)
				return (T)result;
			if (typeof(T) == typeof(string) && result is AndroidJavaObject)
				return (T)(object)Text(result);
			return default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, value: null)
		{
		}
	}

	public static class AndroidJNIHelper
	{
		public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature)
		{
			// The class and JNI signature are ignored here; the ID depends on the method name
			// alone.
			return AndroidJavaObject.MethodID(methodName);
		}

		// the callers pass Java objects only
		public static jvalue[] CreateJNIArgArray(object[] args)
		{
			jvalue[] result = new jvalue[args.Length];
			for (int n = 0; n < args.Length; n++)
			{
				// Arguments that are not AndroidJavaObjects stay zero handles here, where Unity
				// converts strings and primitives to JNI values.
				AndroidJavaObject arg = args[n] as AndroidJavaObject;
				if (arg != null)
					result[n].l = arg.GetRawObject();
			}
			return result;
		}
	}

	public static class AndroidJNI
	{
		// runs the method on the object behind the handle; arguments are read as object handles
		public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
		{
			AndroidJavaObject target = AndroidJavaObject.FromHandle(obj);
			string methodName = AndroidJavaObject.MethodName(methodID);
			if (target == null || methodName == null)
				return IntPtr.Zero;
			object[] arguments = Array.ConvertAll(args, a => (object)AndroidJavaObject.FromHandle(a.l));
			AndroidJavaObject result = target.Invoke(methodName, arguments) as AndroidJavaObject;
			return result != null ? result.GetRawObject() : IntPtr.Zero;
		}
	}
}
