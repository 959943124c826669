/*
 * Shows one text box for the log's e-mail recipients, filled from LogEmailTo, plus a fixed note
 * below it. Nothing is written back until OK.
 */
using System.Drawing;
using System.Windows.Forms;
using Garrino.DALVOBEX.Aggregator.Public.Configurations;
using Garrino.DALVOBEX.Aggregator.Public.Forms;
using Garrino.DALVOBEX.Aggregator.SharedForms.Properties;

namespace Garrino.DALVOBEX.Aggregator.SharedForms.UserControls
{
    /// <summary>
    /// Адреса, на которые журнал отправляет ошибки (LogEmailTo). Как FileLogSettings, правит
    /// переданные настройки; копия в Configuration остаётся прежней для отмены.
    /// </summary>
    public class EmailLogSettings : ConfigurationControlBase
    {
        private readonly LogConfiguration logConfiguration;
        private readonly TextBox logEmailToTextBox = new TextBox();

        public EmailLogSettings(LogConfiguration logConfiguration)
            : base(logConfiguration)
        {
            this.logConfiguration = logConfiguration;
            AddField("lblEmailLogTo", Resources.lblEmailLogTo, logEmailToTextBox, 10);
            logEmailToTextBox.Text = logConfiguration.LogEmailTo;
            // The note sits at y=56, below the field placed at 10, and is anchored left and right
            // so it widens with the panel.
            panel1.Controls.Add(new Label
            {
                Name = "lblMultipleAddressMessage",
                Text = Resources.lblMultipleAddressMessage,
                Location = new Point(3, 56),
                Size = new Size(340, 40),
                Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right
            });
        }

        protected override void OnOkClick()
        {
            // The text is stored exactly as typed, so an empty box leaves LogEmailTo empty.
            logConfiguration.LogEmailTo = logEmailToTextBox.Text;
        }
    }
}
