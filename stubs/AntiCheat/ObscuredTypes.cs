// Stand-in for CodeStage.AntiCheat's obscured value types (the toolkit is not here): each keeps its value xor-ed with the key current when it was set, and converts both ways.
using System;
using System.Text;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredInt : IEquatable<ObscuredInt>
	{
		static int s_crypto_key = 444444;
		int m_hidden;
		int m_key;

		ObscuredInt(int value)
		{
			m_key = s_crypto_key;
			m_hidden = value ^ m_key;
		}

		public static void SetNewCryptoKey(int newKey)
		{
			s_crypto_key = newKey;
		}

		public int ToInt()
		{
			return m_hidden ^ m_key;
		}

		public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
		public static implicit operator int(ObscuredInt value) { return value.ToInt(); }
		public static ObscuredInt operator ++(ObscuredInt a) { return new ObscuredInt(a.ToInt() + 1); }

		public override string ToString() { return ToInt().ToString(); }
		public override bool Equals(object obj) { return obj is ObscuredInt && Equals((ObscuredInt)obj); }
		public bool Equals(ObscuredInt other) { return ToInt() == other.ToInt(); }
		public override int GetHashCode() { return ToInt().GetHashCode(); }
	}

	[Serializable]
	public struct ObscuredFloat : IEquatable<ObscuredFloat>
	{
		static int s_crypto_key = 230887;
		int m_hidden;
		int m_key;

		ObscuredFloat(float value)
		{
			m_key = s_crypto_key;
			m_hidden = BitConverter.SingleToInt32Bits(value) ^ m_key;
		}

		float Value
		{
			get { return BitConverter.Int32BitsToSingle(m_hidden ^ m_key); }
		}

		public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
		public static implicit operator float(ObscuredFloat value) { return value.Value; }

		public override string ToString() { return Value.ToString(); }
		public override bool Equals(object obj) { return obj is ObscuredFloat && Equals((ObscuredFloat)obj); }
		public bool Equals(ObscuredFloat other) { return Value.Equals(other.Value); }
		public override int GetHashCode() { return Value.GetHashCode(); }
	}

	// Only its key is set: no value of it is kept.
	public struct ObscuredLong
	{
		/// <summary>
		/// The key passed here is dropped in this stub, while the toolkit's ObscuredLong keeps it
		/// as the key for values set afterwards.
		/// </summary>
		public static void SetNewCryptoKey(long newKey)
		{
		}
	}

	// Only its key is set: no value of it is kept.
	public struct ObscuredBool
	{
		/// <summary>
		/// The key passed here is dropped in this stub, while the toolkit's ObscuredBool keeps it
		/// as the key for values set afterwards.
		/// </summary>
		public static void SetNewCryptoKey(byte newKey)
		{
		}
	}

	[Serializable]
	public sealed class ObscuredString : IEquatable<ObscuredString>
	{
		static string s_crypto_key = "4441";
		char[] m_hidden;
		string m_key;

		ObscuredString(string value)
		{
			m_key = s_crypto_key;
			m_hidden = Xor(value, m_key).ToCharArray();
		}

		public static void SetNewCryptoKey(string newKey)
		{
			s_crypto_key = newKey;
		}

		static string Xor(string value, string key)
		{
			if (string.IsNullOrEmpty(key))
				return value;
			StringBuilder sb = new StringBuilder(value.Length);
			for (int i = 0; i < value.Length; i++)
				sb.Append((char)(value[i] ^ key[i % key.Length]));
			return sb.ToString();
		}

		string Value
		{
			get { return Xor(new string(m_hidden), m_key); }
		}

		public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }
		public static implicit operator string(ObscuredString value) { return (object)value == null ? null : value.Value; }

		public override string ToString() { return Value; }
		public override bool Equals(object obj) { return Equals(obj as ObscuredString); }
		public bool Equals(ObscuredString other) { return (object)other != null && string.Equals(Value, other.Value, StringComparison.Ordinal); }
		public override int GetHashCode() { return Value.GetHashCode(); }
	}
}
