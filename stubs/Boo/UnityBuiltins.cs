// Stand-in for UnityScript.Lang.UnityBuiltins from the UnityScript runtime (not its code): the
// global functions parseInt and parseFloat.
using System.Globalization;

namespace UnityScript.Lang
{
	public static class UnityBuiltins
	{
		// The whole string as an integer, else its leading integer ("12.5" → 12, " 7px" → 7),
		// else 0.
		public static int parseInt(string value)
		{
			if (value == null) return 0;
			int result;
			if (int.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result)) return result;
			string s = value.TrimStart();
			int end = Sign(s);
			while (end < s.Length && char.IsDigit(s[end])) ++end;
			int.TryParse(s.Substring(0, end), NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
			return result;
		}

		// The whole string as a number (invariant culture), else its leading number, else 0.
		public static float parseFloat(string value)
		{
			if (value == null) return 0f;
			float result;
			if (float.TryParse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out result)) return result;
			string s = value.TrimStart();
			int end = Sign(s);
			while (end < s.Length && char.IsDigit(s[end])) ++end;
			if (end < s.Length && s[end] == '.')
			{
				++end;
				while (end < s.Length && char.IsDigit(s[end])) ++end;
			}
			float.TryParse(s.Substring(0, end), NumberStyles.Float, CultureInfo.InvariantCulture, out result);
			return result;
		}

		static int Sign(string s)
		{
			return s.Length > 0 && (s[0] == '-' || s[0] == '+') ? 1 : 0;
		}
	}
}
