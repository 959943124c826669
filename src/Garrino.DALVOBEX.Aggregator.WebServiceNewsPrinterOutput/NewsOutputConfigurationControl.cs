/*
 * Lets the user pick an installed printer, the number of copies (1 to 99) and a minutes window (0
 * to 1440). The choices are copied into PrinterNewsOutputConfiguration on OK.
 */
using System;
using System.Drawing.Printing;
using System.Windows.Forms;
using Garrino.DALVOBEX.Aggregator.Public.Forms;

namespace Garrino.DALVOBEX.Aggregator.WebServiceNewsPrinterOutput
{
    /// <summary>
    /// Принтер (из установленных), число копий и минуты повторной печати после сбоя.
    /// </summary>
    public class NewsOutputConfigurationControl : ConfigurationControlBase
    {
        private readonly ComboBox printerComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly NumericUpDown copiesNumericUpDown = new NumericUpDown { Minimum = 1, Maximum = 99 };
        private readonly NumericUpDown minutesNumericUpDown = new NumericUpDown { Minimum = 0, Maximum = 1440 };

        public NewsOutputConfigurationControl(PrinterNewsOutputConfiguration configuration)
            : base(configuration)
        {
            AddField("lblPrinter", "Принтер:", printerComboBox, 10);
            AddField("lblCopies", "Число копий:", copiesNumericUpDown, 60);
            AddField("lblMinutes", "Печатать после сбоя новости за последние (минут):", minutesNumericUpDown, 110);

            // The list is built at construction, so a saved printer that is no longer installed is
            // not among the items.
            foreach (string printer in PrinterSettings.InstalledPrinters)
            {
                printerComboBox.Items.Add(printer);
            }

            // If PrinterName is not in the list, no item ends up selected, and OnOkClick then
            // keeps the old name.
            printerComboBox.SelectedItem = configuration.PrinterName;
            // Only the lower bound is clamped: a stored 0 becomes 1, while a value above 99 still
            // falls outside the control's range.
            copiesNumericUpDown.Value = Math.Max(copiesNumericUpDown.Minimum, configuration.Copies);
            // Assigned unchanged, so the stored value must already lie within 0 to 1440.
            minutesNumericUpDown.Value = configuration.NumOfMinutesForWait;
        }

        protected override void OnOkClick()
        {
            var configuration = (PrinterNewsOutputConfiguration)Configuration;
            // With nothing selected, the previously saved printer name is kept.
            configuration.PrinterName = printerComboBox.SelectedItem as string ?? configuration.PrinterName;
            // Any value from 1 to 99 fits a short.
            configuration.Copies = (short)copiesNumericUpDown.Value;
            configuration.NumOfMinutesForWait = minutesNumericUpDown.Value;
        }
    }
}
