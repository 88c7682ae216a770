/*
 * Extracts the text between the first occurrence of one character and the next occurrence of
 * another after it.
 */
using UnityEngine;

public static class StringUtils
{
    public static string GetFirstStringBetweenChars(this string str, char a, char b)
    {
        int indexOfA = str.IndexOf(a);
        // b is searched only after a, so "x[ab]y" with '[' and ']' gives "ab" and "[]" gives an
        // empty string; a missing a or b gives null.
        int indexOfB = str.IndexOf(b, indexOfA + 1);
        if (indexOfA < 0 || indexOfB < 0)
        {
            return null;
        }
        if (indexOfA > indexOfB)
        {
            return null;
        }
        return str.Substring(indexOfA + 1, indexOfB - indexOfA - 1);
    }
}
