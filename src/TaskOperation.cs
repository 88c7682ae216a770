/*
 * Plain holder for an operation's state, result and exception; each Is property compares State
 * with one value. A new instance starts in Waiting, the enum's first member.
 */
using System;

public class TaskOperation<T>
{
    public enum OperationState
    {
        Waiting,
        OnGoing,
        Cancel,
        Error,
        Success
    }

    public bool IsWaiting => State == OperationState.Waiting;
    public bool IsOnGoing => State == OperationState.OnGoing;
    public bool IsCancel => State == OperationState.Cancel;
    public bool IsError => State == OperationState.Error;
    public bool IsSuccess => State == OperationState.Success;

    public OperationState State;
    public T Result;
    public Exception Exception;
}
