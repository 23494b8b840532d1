// Stand-in for Boo.Lang.Runtime.RuntimeServices (the Boo runtime is not here): the dynamic helpers the decompiled scripts call.
using System;
using System.Globalization;
using System.Reflection;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		// Boo's `==` on untyped values: null-safe, numbers compare by value across numeric types, else Equals.
		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (object.ReferenceEquals(lhs, rhs))
			{
				return true;
			}
			if (lhs == null)
			{
				return rhs.Equals(null);
			}
			if (rhs == null)
			{
				return lhs.Equals(null);
			}
			if (IsNumeric(lhs) && IsNumeric(rhs))
			{
				if (IsFloating(lhs) || IsFloating(rhs))
				{
					return Convert.ToDouble(lhs, CultureInfo.InvariantCulture) == Convert.ToDouble(rhs, CultureInfo.InvariantCulture);
				}
				return Convert.ToDecimal(lhs, CultureInfo.InvariantCulture) == Convert.ToDecimal(rhs, CultureInfo.InvariantCulture);
			}
			return lhs.Equals(rhs);
		}

		// Converts a value to the given type: null stays null, assignable values pass through,
		// numbers and enums convert, then a user-defined implicit/explicit operator is tried.
		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType == null || toType.IsInstanceOfType(value))
			{
				return value;
			}
			if (IsNumeric(value) || value is Enum)
			{
				if (toType.IsEnum)
				{
					return Enum.ToObject(toType, Convert.ToInt64(value, CultureInfo.InvariantCulture));
				}
				if (IsNumericType(toType))
				{
					return Convert.ChangeType(value, toType, CultureInfo.InvariantCulture);
				}
			}
			MethodInfo op = FindConversion(value.GetType(), value.GetType(), toType) ?? FindConversion(toType, value.GetType(), toType);
			if (op != null)
			{
				return op.Invoke(null, new object[] { value });
			}
			throw new InvalidCastException("Cannot coerce " + value.GetType() + " to " + toType + ".");
		}

		public static int UnboxInt32(object value)
		{
			if (value is int)
			{
				return (int)value;
			}
			return Convert.ToInt32(Unboxable(value, typeof(int)), CultureInfo.InvariantCulture);
		}

		public static float UnboxSingle(object value)
		{
			if (value is float)
			{
				return (float)value;
			}
			return Convert.ToSingle(Unboxable(value, typeof(float)), CultureInfo.InvariantCulture);
		}

		// Boo's truth test: null is false, bools are themselves, numbers are true when non-zero,
		// strings when non-empty, an implicit bool operator answers for its type, anything else is true.
		public static bool ToBool(object value)
		{
			if (value == null)
			{
				return false;
			}
			if (value is bool)
			{
				return (bool)value;
			}
			string s = value as string;
			if (s != null)
			{
				return s.Length != 0;
			}
			if (IsNumeric(value) || value is Enum)
			{
				if (IsFloating(value))
				{
					return Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0.0;
				}
				return Convert.ToDecimal(value, CultureInfo.InvariantCulture) != 0m;
			}
			MethodInfo op = FindConversion(value.GetType(), value.GetType(), typeof(bool));
			if (op != null)
			{
				return (bool)op.Invoke(null, new object[] { value });
			}
			return true;
		}

		public static string op_Addition(string lhs, string rhs)
		{
			return string.Concat(lhs, rhs);
		}

		public static string op_Addition(string lhs, int rhs)
		{
			return string.Concat(lhs, rhs.ToString(CultureInfo.InvariantCulture));
		}

		static object Unboxable(object value, Type toType)
		{
			if (value is IConvertible)
			{
				return value;
			}
			if (value == null)
			{
				throw new NullReferenceException("Cannot unbox null to " + toType + ".");
			}
			throw new InvalidCastException("Cannot unbox " + value.GetType() + " to " + toType + ".");
		}

		static bool IsNumeric(object value)
		{
			return value != null && IsNumericType(value.GetType());
		}

		static bool IsNumericType(Type t)
		{
			switch (Type.GetTypeCode(t))
			{
				case TypeCode.SByte:
				case TypeCode.Byte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
				case TypeCode.Single:
				case TypeCode.Double:
				case TypeCode.Decimal:
					return !t.IsEnum;
				default:
					return false;
			}
		}

		static bool IsFloating(object value)
		{
			return value is float || value is double;
		}

		// A public static op_Implicit or op_Explicit declared on `owner` that takes `from` and returns `to`.
		static MethodInfo FindConversion(Type owner, Type from, Type to)
		{
			foreach (MethodInfo m in owner.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy))
			{
				if (m.Name != "op_Implicit" && m.Name != "op_Explicit")
				{
					continue;
				}
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(from) && to.IsAssignableFrom(m.ReturnType))
				{
					return m;
				}
			}
			return null;
		}
	}
}
