/*
 * Unsigned helpers on UInt64 arrays: element-wise squares, pairwise products and a total. Each
 * method first copies its input into a newly allocated static buffer and works on that, so the
 * caller's arrays are left unchanged and earlier results are not overwritten by later calls.
 */
namespace TSSettingApp
{
	using System;
	using System.Collections.Generic;

	public static class TSMath
	{
		private static UInt64[] _numbersA;
		private static UInt64[] _numbersB;

		//Getting a sum of total
		public static UInt64 Sum(UInt64 a, UInt64 b)
		{
			return (a + b);
		}

		//Power each element in the array
		public static UInt64[] CalculateSquare(UInt64[] numbers)
		{
			//Declare the local member with given length and copy the numbers
			_numbersA = new UInt64[numbers.Length];
			numbers.CopyTo(_numbersA, 0);

			for (int i = 0; i < _numbersA.Length; i++)
			{
				// The square is computed in double and rounded back by Convert.ToUInt64, so it is
				// exact only while it fits double's 53-bit mantissa; 3 gives 9.
				_numbersA[i] = Convert.ToUInt64(Math.Pow(_numbersA[i], 2));
			}
			return _numbersA;
		}

		//Product each element in the arrays
		public static UInt64[] CalculateMultiply(UInt64[] numbersA, UInt64[] numbersB)
		{
			//Declare the local member with given length and copy the numbers
			_numbersA = new UInt64[numbersA.Length];
			numbersA.CopyTo(_numbersA, 0);
			_numbersB = new UInt64[numbersB.Length];
			numbersB.CopyTo(_numbersB, 0);

			for (int i = 0; i < _numbersA.Length; i++)
			{
				// Multiplying in decimal keeps the full product, so a result above UInt64.MaxValue
				// makes Convert.ToUInt64 throw OverflowException; numbersB must be at least as
				// long as numbersA.
				_numbersA[i] = Convert.ToUInt64(Decimal.Multiply(_numbersA[i], _numbersB[i]));
			}
			return _numbersA;
		}

		public static UInt64 CalculateSum(UInt64[] numbers)
		{
			UInt64 sum = 0;

			//Declare the local member with given length and copy the numbers
			_numbersA = new UInt64[numbers.Length];
			numbers.CopyTo(_numbersA, 0);

			for (int i = 0; i < _numbersA.Length; i++)
			{
				// In the default unchecked context this addition wraps around past UInt64.MaxValue
				// instead of throwing.
				sum += _numbersA[i];
			}

			return sum;
		}
	}//End Math class definition
}
