/*
 * Edits a LogConfiguration through data binding: the catalog path, whether old log records are
 * deleted and after how many days, and whether debug information is logged. Only the constructor
 * that takes a configuration binds a live object and keeps it for the folder button; the
 * parameterless one leaves the designer's type-only data source.
 */
using System;
using System.Windows.Forms;
using Garrino.DALVOBEX.Aggregator.Public.Configurations;
using Garrino.DALVOBEX.Aggregator.Public.Forms;
using Garrino.DALVOBEX.Aggregator.Public.Helpers;

namespace Garrino.DALVOBEX.Aggregator.SharedForms.UserControls
{
    public partial class FileLogSettings : ConfigurationControlBase
    {
        LogConfiguration logConfiguration;

        public FileLogSettings()
        {
            InitializeComponent();
        }

        public FileLogSettings(LogConfiguration logConfiguration)
            : base(logConfiguration)
        {
            InitializeComponent();
            ApplicationLanguageHelper.SetUiLanguage(this, "Properties.Resources", null);
            mainDS.DataSource = logConfiguration;
            this.logConfiguration = logConfiguration;
        }

        private void btnOpen_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog fb = new FolderBrowserDialog();
            if (fb.ShowDialog() == DialogResult.OK)
            {
                logCatalogTextBox.Text = fb.SelectedPath;
                logConfiguration.LogCatalog = fb.SelectedPath;
            }
            fb.Dispose();
        }

        private void cbDeleteLogs_CheckedChanged(object sender, EventArgs e)
        {
            // The day count's Enabled is also bound to DeleteLogFile; this handler keeps it in
            // step with the box as the box toggles.
            logTimeNumericUpDown.Enabled = cbDeleteLogs.Checked;
        }
    }
}
