/*
 * Carries which status change (Activated, Deactivated or Installed) an OutputFormatItem reports to
 * OutputFormatStatusChanged subscribers.
 */
using System;

namespace Garrino.DALVOBEX.Aggregator.SharedForms.UserControls
{
    public class PluginStatusChangedEventArgs : EventArgs
    {
        public PluginStatusChangedTypes StatusChangedType
        {
            get; 
            private set;
        }

        public PluginStatusChangedEventArgs(PluginStatusChangedTypes statusChangedType)
        {
            StatusChangedType = statusChangedType;
        }
    }
}
