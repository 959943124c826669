/*
 * Shows the updater's status window. When the form is displayed it runs
 * AggregatorUpdater.PerformUpdate on a background thread, and the updater reports progress back
 * through WriteStatusLine. When the update ends, the collected lines are saved to a timestamped
 * text file. The application exits only if the update returns true. If the aggregator was not
 * stopped, no update starts and only a warning is shown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Garrino.DALVOBEX.Aggregator.Updater.Properties;

namespace Garrino.DALVOBEX.Aggregator.Updater
{
    public partial class NotyficationForm : Form, IStatusWriter
    {
        private readonly object locker = new object();
        private AggregatorUpdater updater;
        private bool aggregatorStopped;

        private UpdaterParameters parameters;

        public NotyficationForm(bool aggregatorStopped, UpdaterParameters parameters)
        {
            if (parameters == null){
                throw new ArgumentNullException("parameters");
            }

            InitializeComponent();
            
            // The form passes itself as the IStatusWriter, so the updater's messages land in
            // txtStatus.
            updater = new AggregatorUpdater(this, parameters);
            this.parameters = parameters;
            this.aggregatorStopped = aggregatorStopped;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            if (!aggregatorStopped){
                WriteStatusLine(string.Format(Resources.AggregatorNotStoppedMessage, Assembly.GetExecutingAssembly().Location));
                return;
            }

            WriteStatusLine(string.Format("Запущено с параметрами: {0}", parameters));
            
            var invoker = new UpdateInvoker(() => updater.PerformUpdate());

            // The callback runs after PerformUpdate ends. SaveUpdateLog comes before EndInvoke, so
            // the log is written even when EndInvoke rethrows an exception from the update.
            invoker.BeginInvoke(ar => {
                SaveUpdateLog();
                if (invoker.EndInvoke(ar)){
                    Application.Exit();
                }
            },
            null);
        }

        public void WriteStatusLine(string message)
        {
            if (string.IsNullOrEmpty(message)) { return; }

            MethodInvoker updateValues = () => {
                lock (locker) {
                    var lines = new List<string>(txtStatus.Lines);
                    lines.Add(string.Format("{0} {1}", DateTime.Now.ToLongTimeString(), message));
                    txtStatus.Lines = lines.ToArray();
                }
            };

            // Invoke blocks the caller until the UI thread has appended the line, so lines appear
            // in call order.
            Invoke(updateValues);
        }

        private void SaveUpdateLog()
        {
            using (var stream = new FileStream(GetFileName(), FileMode.Create))
            using (var writer = new StreamWriter(stream)) {
                foreach (var line in txtStatus.Lines) {
                    writer.WriteLine(line);
                }
            }
        }

        private string GetFileName()
        {
            // The name has one-second resolution, so two saves within the same second share a name
            // and FileMode.Create overwrites the earlier file.
            return string.Format("{0}\\{1}.txt", updater.CurrentFolder, DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss"));
        }

        private delegate bool UpdateInvoker();
    }
}
