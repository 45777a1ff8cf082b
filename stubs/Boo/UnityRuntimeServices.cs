// Stand-in for UnityScript.Lang.UnityRuntimeServices from the UnityScript runtime (not its code):
// what `for (x in y)` compiled to. GetEnumerator walks a copy of the collection taken at the
// start (so items may be destroyed or moved while it runs). Update would write a changed loop
// value back; the game's one loop walks a Transform's children, which cannot be replaced, so it
// has nothing to do.
using System.Collections;

namespace UnityScript.Lang
{
	public static class UnityRuntimeServices
	{
		public static IEnumerator GetEnumerator(object obj)
		{
			ArrayList copy = new ArrayList();
			foreach (object item in (IEnumerable)obj) copy.Add(item);
			return copy.GetEnumerator();
		}

		public static void Update(IEnumerator e, object newValue)
		{
		}
	}
}
