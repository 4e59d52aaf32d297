// Stand-in for Xamarin.Essentials.MainThread on the phone stand-in: the main thread is the one whose
// SynchronizationContext the phone gave in Aparelho.ContextoPrincipal.
using System;
using System.Threading;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        public static bool IsMainThread =>
            Aparelho.ContextoPrincipal != null && SynchronizationContext.Current == Aparelho.ContextoPrincipal;

        /// <summary>
        /// Runs the action at once when already on the main thread, else queues it there.
        /// </summary>
        public static void BeginInvokeOnMainThread(Action action)
        {
            if (IsMainThread)
                action();
            else
                Device.BeginInvokeOnMainThread(action);
        }
    }
}
