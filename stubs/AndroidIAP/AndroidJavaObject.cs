// Stands in for Unity's AndroidJavaObject/AndroidJavaClass (the JNI bridge): a small simulated Android side with the player activity, its package manager and the in-app-purchase plugin wrapper.
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		private readonly string m_ClassName;

		public AndroidJavaObject(string className, params object[] args)
		{
			m_ClassName = className;
			if (className == IAPPluginWrapper.JavaClass)
			{
				IAPPluginWrapper.OnCreated();
			}
		}

		public void Call(string methodName, params object[] args)
		{
			Invoke(methodName, args);
		}

		public T Call<T>(string methodName, params object[] args)
		{
			object result = Invoke(methodName, args);
			return result == null ? default(T) : (T)result;
		}

		public T GetStatic<T>(string fieldName)
		{
			object result = m_ClassName == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" ? new AndroidJavaObject("android.app.Activity") : null;
			return result == null ? default(T) : (T)result;
		}

		// Answers as a plain device: the activity gives its package manager, which grants the permissions the app declares (PERMISSION_GRANTED = 0).
		private object Invoke(string methodName, object[] args)
		{
			switch (m_ClassName + "." + methodName)
			{
				case "android.app.Activity.getPackageManager":
					return new AndroidJavaObject("android.content.pm.PackageManager");
				case "android.content.pm.PackageManager.checkPermission":
					return 0;
				case IAPPluginWrapper.JavaClass + ".purchase":
					IAPPluginWrapper.OnPurchase((string)args[0], (string)args[1]);
					return null;
				default:
					return null;
			}
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
