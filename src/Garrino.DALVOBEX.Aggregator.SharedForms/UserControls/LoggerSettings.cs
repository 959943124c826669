/*
 * Shows which log outputs are on (text files, e-mail, Windows event log) and lets the user open a
 * dialog to edit the file or e-mail settings. Ticking a box goes through CheckBox_CheckedChanged.
 * That handler writes the matching flag on the held LogConfiguration only when the settings it
 * needs are filled in; otherwise it warns and unticks the box. The two settings buttons wrap a
 * ConfigurationControlBase in a dialog built by GetConfigurationForm. On a Cancel result they take
 * that control's configuration and pass it to the logger.
 */
using System;
using System.Windows.Forms;
using Garrino.DALVOBEX.Aggregator.Public.Configurations;
using Garrino.DALVOBEX.Aggregator.Public.Forms;
using Garrino.DALVOBEX.Aggregator.Public.Helpers;
using Garrino.DALVOBEX.Aggregator.SharedForms.Properties;

namespace Garrino.DALVOBEX.Aggregator.SharedForms.UserControls
{
	public partial class LoggerSettings : UserControl
	{
        /// <summary>
        /// The configuration the boxes read and write; the settings buttons can replace it with the
        /// dialog control's object, so later edits go to that object.
        /// </summary>
        LogConfiguration logConfiguration;

        public LoggerSettings(LogConfiguration logConfiguration)
        {
            InitializeComponent();
            ApplicationLanguageHelper.SetUiLanguage(this, "Properties.Resources", null);
			this.logConfiguration = logConfiguration;
			// InitializeComponent has already wired CheckBox_CheckedChanged, so a true value here
			// fires it: for example UseFileLog true with an empty LogCatalog shows the warning and
			// unticks the box during construction.
			FileCheckBox.Checked = this.logConfiguration.UseFileLog;
			emailCheckBox.Checked = this.logConfiguration.UseEmailLog&& CheckEmailConfig();
			eventLogCheckBox.Checked = this.logConfiguration.UseEventLog;
            EmailLabel.Text = string.IsNullOrEmpty(this.logConfiguration.LogEmailTo) ? Resources.NoDataMsg : this.logConfiguration.LogEmailTo;
            CatalogLabel.Text = string.IsNullOrEmpty(this.logConfiguration.LogCatalog) ? Resources.NoDataMsg : this.logConfiguration.LogCatalog;

            // The event log row is hidden and the table cut to three rows; the checkbox still
            // exists and UseEventLog stays as loaded.
            eventLogCheckBox.Visible = false;
            lblEventLogging.Visible = false;
            tableLayoutPanel1.RowCount = 3;
            // All rows are 31 px high, so taking the first row's height drops one row's worth: 127
            // to 96.
            // Mono scales the table's height with the font but not its rows: the minimum height
            // keeps what the rows take, less the hidden one, and anchored at the top the resized
            // table stays in place (mono's layout moved it up at each pass).
            tableLayoutPanel1.Anchor |= AnchorStyles.Top;
            // With no row styles the loop body never runs and the height stays as designed.
            foreach (RowStyle rStyle in tableLayoutPanel1.RowStyles)
            {
               tableLayoutPanel1.Height -= (int)(rStyle).Height;
               tableLayoutPanel1.MinimumSize = new System.Drawing.Size(0, tableLayoutPanel1.PreferredSize.Height - (int)(rStyle).Height);
               break;
            }
		}

        /// <summary>
        /// Dispatch is by control Name, so a box with any other name goes to the default branch and
        /// writes no flag. Unticking inside a branch re-enters this handler with Checked false,
        /// which skips the message, so the warning shows once.
        /// </summary>
        private void CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox checkBox = (CheckBox)sender;
            switch (checkBox.Name)
            {
                case "FileCheckBox":
                    if (!CheckFileConfig())
                    {
                        if (checkBox.Checked)
                        {
                            MessageBox.Show(Resources.MessageFileLogginfSettingsRequired);
                            checkBox.Checked = false;
                        }
                    }else
                        logConfiguration.UseFileLog = checkBox.Checked;
                    break;
                case "emailCheckBox":
                    // E-mail needs recipients in logConfiguration and then, checked second, an
                    // SMTP host and sender in the aggregator's configuration; each failure has its
                    // own message.
                    if (!CheckEmailConfig())
                    {
                        if (checkBox.Checked)
                        {
                            MessageBox.Show(Resources.MessageEmailLoggingSettingsRequired);
                            checkBox.Checked = false;
                        }
                    }else if (!CheckSmtpConfig())
	                {
	                    if (checkBox.Checked)
	                    {
	                        MessageBox.Show(Resources.MessageSmtpSettingsRequired);
	                        checkBox.Checked = false;
	                    }
	                }
	                else
                            logConfiguration.UseEmailLog = checkBox.Checked;
	                break;
				case "eventLogCheckBox":
                    logConfiguration.UseEventLog = checkBox.Checked;
	                break;
	            default:
	                return;
	        }

        }

	    /// <summary>
	    /// Reads Common.Aggregator.Current rather than logConfiguration, so a current aggregator
	    /// must exist; both host and sender must be non-empty.
	    /// </summary>
	    private bool CheckSmtpConfig()
	    {
	        return !string.IsNullOrEmpty(Common.Aggregator.Current.Configuration.SmtpHost)&&!string.IsNullOrEmpty(Common.Aggregator.Current.Configuration.SmtpFrom);
	    }

	    private bool CheckEmailConfig()
        {
            return !string.IsNullOrEmpty(logConfiguration.LogEmailTo);
        }
        private bool CheckFileConfig()
        {
            return !string.IsNullOrEmpty(logConfiguration.LogCatalog);
        }

        private void fileSettingsButton_Click(object sender, EventArgs e)
        {
			FileLogSettings fileLogSettings = new FileLogSettings(logConfiguration);
			Form configurationForm = GetConfigurationForm(fileLogSettings, "Логирование в файл");
            // Only a Cancel result takes the control's Configuration into this field and the
            // logger; the cast to Logging.Log throws if the logger is another type.
            if (configurationForm.ShowDialog() == DialogResult.Cancel)
            {
                logConfiguration =(LogConfiguration) fileLogSettings.Configuration;
                // The window saves the logger's configuration, so the logger takes the copy too.
                ((Logging.Log)Common.Aggregator.Current.Logger).LogConfiguration = logConfiguration;
            }
            configurationForm.Dispose();
            // The label is refreshed whatever the result, showing NoDataMsg for an empty catalog.
            CatalogLabel.Text = string.IsNullOrEmpty(logConfiguration.LogCatalog) ? Resources.NoDataMsg : logConfiguration.LogCatalog;
        }

        private void emailSettingsButton_Click(object sender, EventArgs e)
        {
            EmailLogSettings emailLogSettings = new EmailLogSettings(logConfiguration);
            Form configurationForm = GetConfigurationForm(emailLogSettings, "Логирование на E-mail");
            if (configurationForm.ShowDialog() == DialogResult.Cancel)
            {
                logConfiguration = (LogConfiguration)emailLogSettings.Configuration;
                ((Logging.Log)Common.Aggregator.Current.Logger).LogConfiguration = logConfiguration;
            }
            configurationForm.Dispose();
            EmailLabel.Text = string.IsNullOrEmpty(logConfiguration.LogEmailTo) ? Resources.NoDataMsg : logConfiguration.LogEmailTo;

        }
        
        /// <summary>
        /// Builds a fixed, unresizable dialog centred on its parent around the control; Enter and
        /// Escape press the control's OK and cancel buttons. The caller shows it modally and
        /// disposes it.
        /// </summary>
        private static Form GetConfigurationForm(ConfigurationControlBase configControl, string header)
        {
            Form configurationForm = new Form
            {
                StartPosition = FormStartPosition.CenterParent,
                AutoSize = true,
                AutoScroll = true,
                SizeGripStyle = SizeGripStyle.Hide,
                FormBorderStyle = FormBorderStyle.FixedSingle,
                MaximizeBox = false,
                MinimizeBox = false,
                ShowIcon = false,
                Text = header
            };
            configurationForm.Controls.Add(configControl);
            // AutoSize leaves the form at its default size under mono: it takes the panel's size.
            configurationForm.ClientSize = configControl.Size;
            configurationForm.AcceptButton = configControl.OkButton;
            configurationForm.CancelButton = configControl.CancelButton;
            return configurationForm;
        }
	}
}
