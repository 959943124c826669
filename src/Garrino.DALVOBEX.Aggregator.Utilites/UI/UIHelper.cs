/*
 * Runs an action on a control's UI thread when that is needed.
 */
using System.Windows.Forms;

namespace Garrino.DALVOBEX.Aggregator.Utilites.UI
{
    public static class UIHelper
    {
        /// <summary>
        /// Invoke blocks until the UI thread has run the action; on the else path the action runs
        /// on the calling thread.
        /// </summary>
        public static void InvokeActionInUiThread(this Control targetControl, MethodInvoker action)
        {
            // A closed window has no handle left to invoke on: under mono InvokeRequired still holds
            // then, where .NET runs the action on the calling thread.
            if (targetControl.InvokeRequired && targetControl.IsHandleCreated)
            {
                targetControl.Invoke(action);
            }
            else
            {
                action();
            }
        }
    }
}
