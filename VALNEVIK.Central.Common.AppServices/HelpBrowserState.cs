using System;

namespace VALNEVIK.Central.Common.AppServices
{
    public enum HelpBrowserState
    {
        MaximizedWithValidUrl,
        MinimizedWithValidUrl,
        MinimizedWithInvalidUrl
    }

    public delegate void GenericEventHandler<TSender, TArgs>(TSender sender, TArgs e);

    public static class EventsHelper
    {
        /// <summary>
        /// Raises the event on each subscriber; an event with no subscribers does nothing.
        /// </summary>
        public static void Fire<TSender, TArgs>(GenericEventHandler<TSender, TArgs> handler, TSender sender, TArgs e)
        {
            handler?.Invoke(sender, e);
        }
    }
}
