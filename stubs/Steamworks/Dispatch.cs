// Stand-in for Steamworks.Dispatch (Facepunch.Steamworks): where exceptions of callbacks are reported.
using System;

namespace Steamworks
{
    public static class Dispatch
    {
        public static Action<Exception> OnException;
    }
}
