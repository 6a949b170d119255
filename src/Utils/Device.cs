/*
 * Schedules actions on the main thread by passing them straight to the shared factory, optionally
 * along with the component they come from.
 */
using System;

namespace Pelbedor.Utils
{
    public static class Device
    {
        public static void BeginInvokeOnMainThread(Action action)
        {
            Pelbedor.Instance.Factory.BeginInvokeOnMainThread(action);
        }
        public static void BeginInvokeOnMainThread(Action action, global::Pelbedor.Components.AVComponent source)
        {
            Pelbedor.Instance.Factory.BeginInvokeOnMainThread(action,source);
        }
    }
}
