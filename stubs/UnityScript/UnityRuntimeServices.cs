// Stand-in for the UnityScript runtime (UnityScript.Lang): enumeration helpers converted scripts call.
using System.Collections;

namespace UnityScript.Lang
{
	public static class UnityRuntimeServices
	{
		public static IEnumerator GetEnumerator(object obj)
		{
			IEnumerable e = obj as IEnumerable;
			return e != null ? e.GetEnumerator() : (obj as IEnumerator) ?? new object[0].GetEnumerator();
		}

		// Writes back a changed value-type element while iterating; the collections used here need nothing.
		public static void Update(IEnumerator e, object newValue) { }
	}
}
