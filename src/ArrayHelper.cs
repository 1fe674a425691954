/*
 * Grows or shrinks an array by one element by allocating a new array, copying into it, and
 * swapping the caller's variable through ref. The original array object itself is not resized.
 */
using UnityEngine;

public static class ArrayHelper
{
    /// <summary>
    /// Appends a default-constructed element through the overload below and returns it.
    /// </summary>
    public static T AddArrayElement<T>(ref T[] array) where T : new()
    {
        return AddArrayElement<T>(ref array, new T());
    }

    public static T AddArrayElement<T>(ref T[] array, T elToAdd)
    {
        if(array == null) // ensure that the array exists, in case the array is null
        {
            array = new T[1];
            array[0] = elToAdd;
            return elToAdd;
        }

        T[] tmpArray = new T[array.Length + 1];

        array.CopyTo(tmpArray,0);

        tmpArray[array.Length] = elToAdd;

        array = tmpArray;

        return elToAdd;
    }

    public static void DeleteArrayElement<T>(ref T[] array, int index)
    {
        // An out-of-range index only logs a warning and leaves the array as it was.
        if (index >= array.Length || index < 0)
        {
            Debug.LogWarning("invalid index in DeleteArrayElement: " + index);
            return;
        }

        T[] tmpArray = new T[array.Length - 1];

        // Elements after index move down one slot, so deleting index 1 from [a,b,c] gives [a,c].
        for (int i = 0; i < index; i++)
        {
            tmpArray[i] = array[i];
        }
        for (int i = index + 1; i < array.Length; i++)
        {
            tmpArray[i - 1] = array[i];
        }

        array = tmpArray;
    }
}
