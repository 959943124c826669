/*
 * Edits an email periodical output configuration through a form bound to a BindingSource. The
 * constructor fills the format list, then binds the form to the configuration, and picking a
 * format unlocks or forces the zip option.
 */
using System;
using System.Windows.Forms;
using Garrino.DALVOBEX.Aggregator.Public.Forms;
using System.Collections.Generic;
using Garrino.DALVOBEX.Aggregator.Public.Helpers;
using Garrino.DALVOBEX.Aggregator.WebServicePeriodicalEmailOutput.Properties;

namespace Garrino.DALVOBEX.Aggregator.WebServicePeriodicalEmailOutput
{
    public partial class PeriodicalOutputConfigurationControl : ConfigurationControlBase
    {
        public PeriodicalOutputConfigurationControl()
        {
            InitializeComponent();
        }

        public PeriodicalOutputConfigurationControl(EmailPeriodicalOutputConfiguration configuration)
            : base(configuration)
        {
            InitializeComponent();
            // Items must exist before the data source is set, because the bound SelectedIndex
            // picks an item by position.
            SetFormatsToComboBox();

            ApplicationLanguageHelper.SetUiLanguage(this, "Properties.Resources", null);
            mainDS.DataSource = Configuration;
        }

        private void SetFormatsToComboBox()
        {
            // The position is stored as OutputFormat, so this order must match that enum's integer
            // values.
            outputFormatComboBox.Items.AddRange(new object[]
            {
                "PDF",
                "WORD",
                "TXT",
                "TEXT3",
                Resources.NewsML,
                Resources.NewsMLG2,
                Resources.Nitf
            });
        }

        private void outputFormatComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            var indexes = new List<int> { (int)PeriodicalOutputFormat.Newsml, (int)PeriodicalOutputFormat.NewsmlG2, (int)PeriodicalOutputFormat.Nitf };
            // Outside the three listed formats, the zip box is unlocked and keeps its value; for
            // those formats, zip is forced on and locked.
            if (indexes.TrueForAll(i => i != outputFormatComboBox.SelectedIndex))
            {
                chbEnableZip.Enabled = true;
            }
            else
            {
                chbEnableZip.Checked = true;
                chbEnableZip.Enabled = false;
            }
        }
    }
}
