// Stand-in for UnityEngine.MonoBehaviour: script base with coroutines (lifecycle is driven by EngineHost).
using System.Collections;

namespace UnityEngine
{
	/// <summary>
	/// Each coroutine start or stop is passed to EngineHost together with this script.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken, m_Started, m_StartPending, m_AwakeQueued;
		internal int m_Order;

		public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = EngineHost.InvokeCoroutineMethod(this, methodName, value);
			return routine == null ? null : EngineHost.StartCoroutine(this, routine, methodName);
		}
		public void StopCoroutine(string methodName) => EngineHost.StopCoroutines(this, methodName);
	}
}
