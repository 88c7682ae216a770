/*
 * Integer modulo that stays non-negative for a positive modulo, and a generic multiply that first
 * converts the value to float.
 */
using System;

public static class MathUtils
{
    /// <summary>Modulo that stays positive: mod(-1, 3) == 2.</summary>
    public static int mod(this int value, int modulo)
    {
        // Adding the modulo once lifts C#'s negative remainder into range: (-1 % 3 + 3) % 3 = (-1
        // + 3) % 3 = 2. A modulo of 0 throws DivideByZeroException.
        return (value % modulo + modulo) % modulo;
    }

    public static float MultiplyWithFloat<T>(T value, float multiplier)
    {
        // Convert.ToSingle throws for a value that isn't convertible, such as a Vector3; null
        // gives 0.
        return Convert.ToSingle(value) * multiplier;
    }
}
