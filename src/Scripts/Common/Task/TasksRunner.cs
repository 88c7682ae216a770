/*
 * Runs submitted functions one at a time on a single background loop started with Task.Run, and
 * reports each call's progress through a TaskOperation that the caller polls. RunTask enqueues the
 * function, its argument and a Waiting operation. MainLoop drains the queue in FIFO order, moving
 * each operation to OnGoing, then to Success with its Result or to Error with its Exception.
 * Dispose clears the flag that the loop checks on each pass.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

public class TasksRunner<T, U> : IDisposable
{
    private Task _mainTask;
    private bool _running;
    private ConcurrentQueue<ToExecuteElement> _toExecute;

    private int _maximumTasks;

    /// <summary>
    /// A negative maximumTasks means no limit. Otherwise it caps the items still waiting in the
    /// queue, so a value of 0 makes every RunTask call return a Cancel operation.
    /// </summary>
    public TasksRunner(int maximumTasks = -1)
    {
        _running = true;
        _toExecute = new ConcurrentQueue<ToExecuteElement>();
        _mainTask = Task.Run(MainLoop);
        this._maximumTasks = maximumTasks;
    }

    public void Dispose()
    {
        _running = false;
    }

    private async Task MainLoop()
    {
        while (_running)
        {
            //If no task to execute, wait
            if (!_toExecute.Any())
            {
                // Polls every 100 ms while the queue is empty instead of blocking a thread.
                await Task.Delay(100);
            }
            else
            {
                //Execute tasks
                while (_toExecute.TryDequeue(out var t))
                {
                    t.Operation.State = TaskOperation<T>.OperationState.OnGoing;
                    try
                    {
                        // Functions run one after another on a thread-pool thread, not Unity's
                        // main thread, so one slow function delays every item queued after it.
                        t.Operation.Result = t.Func(t.Arg);
                        t.Operation.State = TaskOperation<T>.OperationState.Success;
                    }
                    catch (Exception e)
                    {
                        t.Operation.Exception = e;
                        t.Operation.State = TaskOperation<T>.OperationState.Error;
                    }
                }
            }
        }
    }

    public TaskOperation<T> RunTask(Func<U, T> toRun, U arg)
    {
        // Counts only items not yet dequeued, so the running item is not included. For example,
        // with a limit of 2 and two items waiting, a third call returns Cancel and is never
        // queued.
        if (_maximumTasks >= 0 && _toExecute.Count >= _maximumTasks)
        {
            return new TaskOperation<T>() { State = TaskOperation<T>.OperationState.Cancel };
        }

        var res = new TaskOperation<T>() { State = TaskOperation<T>.OperationState.Waiting };
        _toExecute.Enqueue(new()
        {
            Arg = arg,
            Func = toRun,
            Operation = res
        });
        return res;
    }

    private class ToExecuteElement
    {
        public Func<U, T> Func;
        public U Arg;
        public TaskOperation<T> Operation;
    }
}
