/*
 * Static helpers for comparing longs, rounding floats, and joining, listing and reversing arrays
 * and strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class UtilsData
{
    public static int CompareTo(long l, long r) {
        return l < r ? -1 : l == r ? 0 : 1;
    }

    public static int FloatToInt(float value) {
        // Rounds half up for non-negative input, so 2.5 gives 3 and 2.4 gives 2; the cast
        // truncates toward zero, so -1.7 gives -1.
        return (int) (value + 0.5f);
    }

	/// <summary>
	/// concatArray must be at least CalculateSumArraysLength(inputArrays) long; inputs are copied
	/// back to back, so {a,b} and {c} fill a,b,c.
	/// </summary>
	public static Object[] Concat(Object[] concatArray, Object[][] inputArrays) {
		int offset = 0;
		foreach (Object[] array in inputArrays) {
			Array.Copy(array, 0, concatArray, offset, array.Length);
			offset += array.Length;
		}
		return concatArray;
	}
	
	public static int CalculateSumArraysLength(Object[][] arrays) {
		int length = 0;
		foreach (Object[] array in arrays) {
			length += array.Length;
		}
		return length;
	}

    public static ArrayList ToList(Object[] array) {
		ArrayList list = new ArrayList();
		list.AddRange(array);
		return list;
	}

    public static Object[] Invert(Object[] array) {
		// Reverses in place by swapping front-half slots with their mirrors; for length 5 size is
		// 2, so 1 swaps with 3 and 0 with 4 while 2 stays.
		int size = array.Length >> 1;
		for (int i = size - 1; i >= 0; i--) {
			Object temp = array[i];
			int j = array.Length - i - 1;
			array[i] = array[j];
			array[j] = temp;
		}
		return array;
	}

    public static String Invert(string input) {
		char[] array = input.ToCharArray();
		int size = array.Length >> 1;
		for (int i = size - 1; i >= 0; i--) {
			char temp = array[i];
			int j = array.Length - i - 1;
			array[i] = array[j];
			array[j] = temp;
		}
		return new string(array);
	}
}
