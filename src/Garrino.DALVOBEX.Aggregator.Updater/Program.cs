using System;
using System.Windows.Forms;
using System.Threading;
using Garrino.DALVOBEX.Aggregator.Updater.Properties;

namespace Garrino.DALVOBEX.Aggregator.Updater
{
    /// <summary>
    /// Waits for the running aggregator to release its mutex, then hands the result and the parsed
    /// arguments to the progress window.
    /// </summary>
    static class Program
    {
        private const int MAX_ATTEMPTS_COUNT = 20;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            var parameters = UpdaterParameters.CreateFromArgs(args);

            // The wait runs before the form is created, so no window is shown while the aggregator
            // is still open.
            Application.Run(new NotyficationForm(WaitAggregatorStopped(), parameters));
        }

        private static bool WaitAggregatorStopped()
        {
            bool result = false;
            var timeout = DateTime.Now.AddSeconds(Settings.Default.UpdaterWaitTimeoutSeconds);
            int attemptsCount = 0;
            while (!result)
            {
                attemptsCount++;
                // Once past the limit this message is shown again on every further attempt; the
                // loop continues until the mutex is gone, the timeout passes or opening it fails.
                if (attemptsCount > MAX_ATTEMPTS_COUNT)
                {
                    MessageBox.Show(Resources.MaxAttempsCountMessage);
                }

                try
                {
                    // The mutex is only probed, never acquired; while it exists the loop sleeps
                    // one second per attempt until the configured timeout passes.
                    using (Mutex mutex = Mutex.OpenExisting(Constants.APP_MUTEX_NAME))
                    {
                        if (DateTime.Now >= timeout)
                        {
                            break;
                        }
                        Thread.Sleep(1000);
                    }
                }
                catch (WaitHandleCannotBeOpenedException)
                {
                    // Opening fails once no process holds the mutex, which is the only path that
                    // returns true.
                    result = true;
                }
                catch (Exception)
                {
                    // Any other error opening the mutex ends the wait, with false.
                    MessageBox.Show(Resources.ApplicationUpdateFailedError);
                    break;
                }
            }

            return result;
        }
    }
}
