/*
 * hh drops whole days, so 90000 seconds prints 01:00:00.
 */
using System;
using UnityEngine;

public static class FloatUtils
{
    public static string FormatSecondsToHHMMSS(this float seconds)
    {
        return TimeSpan.FromSeconds(seconds).ToString(@"hh\:mm\:ss");
    }
}
