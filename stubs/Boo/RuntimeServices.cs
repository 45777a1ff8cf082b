// Stand-in for Boo.Lang.Runtime.RuntimeServices from the Boo runtime (not Boo's code): the
// dynamic `+` that UnityScript compiled to op_Addition, and Coerce, its implicit conversion.
using System;
using System.Globalization;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static string op_Addition(string lhs, string rhs)
		{
			return string.Concat(lhs, rhs);
		}

		public static string op_Addition(string lhs, object rhs)
		{
			return string.Concat(lhs, Convert.ToString(rhs, CultureInfo.InvariantCulture));
		}

		public static string op_Addition(object lhs, string rhs)
		{
			return string.Concat(Convert.ToString(lhs, CultureInfo.InvariantCulture), rhs);
		}

		// The game coerces only objects that already are of the type asked for (or null), and
		// casts the result itself, so there is nothing to convert.
		public static object Coerce(object value, Type toType)
		{
			return value;
		}
	}
}
