namespace VALNEVIK.OnlinePm.Sync.Client.Status.Properties
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [DebuggerNonUserCode]
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal Resources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new ResourceManager("VALNEVIK.OnlinePm.Sync.Client.Status.Properties.Resources", typeof(Resources).Assembly);
                }

                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture { get; set; }

        internal static Icon icon_sync => (Icon)ResourceManager.GetObject("icon_sync", Culture);

        internal static Icon icon_migrate => (Icon)ResourceManager.GetObject("icon_migrate", Culture);

        internal static Icon icon_stopped => (Icon)ResourceManager.GetObject("icon_stopped", Culture);
    }
}
