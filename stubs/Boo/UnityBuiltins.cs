// Stand-in for UnityScript.Lang.UnityBuiltins from the UnityScript runtime (not its code): the
// global functions parseInt and parseFloat, reading invariant-culture numbers.
using System.Globalization;

namespace UnityScript.Lang
{
	public static class UnityBuiltins
	{
		public static int parseInt(string value)
		{
			return int.Parse(value, CultureInfo.InvariantCulture);
		}

		public static float parseFloat(string value)
		{
			return float.Parse(value, CultureInfo.InvariantCulture);
		}
	}
}
