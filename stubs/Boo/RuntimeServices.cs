// Stand-in for Boo.Lang.Runtime.RuntimeServices from the Boo runtime (not Boo's code): the
// dynamic `+` that UnityScript compiled to op_Addition, and Coerce, its implicit conversion.
using System;
using System.Globalization;
using System.Reflection;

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
			return string.Concat(lhs, Text(rhs));
		}

		public static string op_Addition(object lhs, string rhs)
		{
			return string.Concat(Text(lhs), rhs);
		}

		// Returns value when it already is a toType (or is null); otherwise converts it as
		// UnityScript's implicit conversions do: numbers, enums, and user-defined conversions.
		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType == null || toType.IsInstanceOfType(value)) return value;
			Type target = Nullable.GetUnderlyingType(toType) ?? toType;
			if (target.IsEnum && value is IConvertible)
				return Enum.ToObject(target, Convert.ChangeType(value, Enum.GetUnderlyingType(target), CultureInfo.InvariantCulture));
			if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target) && target != typeof(string))
				return Convert.ChangeType(value is Enum ? Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()), CultureInfo.InvariantCulture) : value, target, CultureInfo.InvariantCulture);
			MethodInfo op = FindConversion(value.GetType(), target);
			if (op != null) return op.Invoke(null, new object[] { value });
			throw new InvalidCastException("Cannot convert " + TypeName(value) + " to " + toType.FullName + ".");
		}

		static MethodInfo FindConversion(Type from, Type to)
		{
			foreach (Type owner in new Type[] { from, to })
				foreach (string name in new string[] { "op_Implicit", "op_Explicit" })
					foreach (MethodInfo m in owner.GetMethods(BindingFlags.Public | BindingFlags.Static))
					{
						if (m.Name != name || m.ReturnType != to) continue;
						ParameterInfo[] p = m.GetParameters();
						if (p.Length == 1 && p[0].ParameterType.IsAssignableFrom(from)) return m;
					}
			return null;
		}

		static string Text(object o)
		{
			if (o == null) return "";
			IFormattable f = o as IFormattable;
			return f != null && !(o is Enum) ? f.ToString(null, CultureInfo.InvariantCulture) : o.ToString();
		}

		static string TypeName(object o)
		{
			return o == null ? "null" : o.GetType().FullName;
		}
	}
}
