// Stand-in for UnityScript.Lang.UnityRuntimeServices from the UnityScript runtime (not its code):
// what `for (x in y)` compiled to. GetEnumerator walks a copy of the collection taken at the
// start (so items may be destroyed or moved while it runs); Update writes a changed loop value
// back into a list or array, as UnityScript does for value types.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
	public static class UnityRuntimeServices
	{
		public static IEnumerator GetEnumerator(object obj)
		{
			if (obj == null) return new ListEnumerator(null, new List<object>());
			IEnumerator e = obj as IEnumerator;
			if (e != null) return e;
			IEnumerable items = obj as IEnumerable;
			if (items == null) throw new ArgumentException("Cannot iterate over " + obj.GetType().FullName + ".");
			List<object> copy = new List<object>();
			foreach (object item in items) copy.Add(item);
			return new ListEnumerator(obj as IList, copy);
		}

		public static void Update(IEnumerator e, object newValue)
		{
			ListEnumerator le = e as ListEnumerator;
			if (le != null) le.Write(newValue);
		}

		sealed class ListEnumerator : IEnumerator
		{
			readonly IList source;
			readonly List<object> items;
			int index = -1;

			public ListEnumerator(IList source, List<object> items)
			{
				this.source = source;
				this.items = items;
			}

			public object Current
			{
				get { return items[index]; }
			}

			public bool MoveNext()
			{
				return ++index < items.Count;
			}

			public void Reset()
			{
				index = -1;
			}

			public void Write(object value)
			{
				if (index < 0 || index >= items.Count || Equals(items[index], value)) return;
				items[index] = value;
				if (source != null && !source.IsReadOnly && index < source.Count) source[index] = value;
			}
		}
	}
}
