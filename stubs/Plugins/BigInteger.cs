// Stand-in for the game's arbitrary-size integer class (global BigInteger with a (string, radix)
// constructor); the arithmetic is handed on to System.Numerics.BigInteger.
using System;

public class BigInteger
{
	readonly System.Numerics.BigInteger mValue;

	BigInteger(System.Numerics.BigInteger value)
	{
		mValue = value;
	}

	// Reads the digits of value in the given radix (2 to 36), with an optional leading '-'.
	public BigInteger(string value, int radix)
	{
		if (radix < 2 || radix > 36)
			throw new ArgumentException("radix must be 2 to 36");
		string _text = value.Trim().ToUpperInvariant();
		bool _negative = _text.StartsWith("-");
		if (_negative)
			_text = _text.Substring(1);
		if (_text.Length == 0)
			throw new FormatException("no digits");

		System.Numerics.BigInteger _result = System.Numerics.BigInteger.Zero;
		foreach (char _c in _text)
		{
			int _digit = _c >= '0' && _c <= '9' ? _c - '0' : (_c >= 'A' && _c <= 'Z' ? _c - 'A' + 10 : radix);
			if (_digit >= radix)
				throw new FormatException("invalid digit '" + _c + "' for radix " + radix);
			_result = _result * radix + _digit;
		}
		mValue = _negative ? -_result : _result;
	}

	public static implicit operator BigInteger(int value)
	{
		return new BigInteger(value);
	}

	public static BigInteger operator +(BigInteger bi1, BigInteger bi2)
	{
		return new BigInteger(bi1.mValue + bi2.mValue);
	}

	// Decimal digits.
	public override string ToString()
	{
		return mValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
	}
}
