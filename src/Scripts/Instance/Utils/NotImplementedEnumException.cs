/*
 * Exception for an enum value with no handling, named by type and member: DayOfWeek.Monday gives
 * "DayOfWeek.Monday is not implemented."
 */
using System;

public class NotImplementedEnumException : NotImplementedException
{
    public NotImplementedEnumException(Enum value) : base($"{value.GetType().Name}.{value} is not implemented.")
    {
    }
}
