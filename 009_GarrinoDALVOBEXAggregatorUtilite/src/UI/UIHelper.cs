using System.Windows.Forms;

namespace Garrino.DALVOBEX.Aggregator.Utilites.UI
{
    public static class UIHelper
    {
        public static void InvokeActionInUiThread(this Control targetControl, MethodInvoker action)
        {
            if (targetControl.InvokeRequired)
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
