/*
 * Holds the printer plugin's settings, keyed to the plugin's output format key, and
 * PrinterNewsOutput reads PrinterName and NumOfMinutesForWait from it when checking, filtering and
 * printing.
 */
using System;
using System.Drawing.Printing;
using System.Management;
using Aspose.Words;
using Garrino.DALVOBEX.Aggregator.Public;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;
using Garrino.DALVOBEX.Aggregator.Public.Exceptions;
using Garrino.DALVOBEX.Aggregator.Public.Forms;
using Garrino.DALVOBEX.Aggregator.Public.Helpers;
using Garrino.DALVOBEX.Aggregator.Public.Interfaces;
using Garrino.DALVOBEX.Aggregator.WebServiceNewsPrinterOutput.Properties;

using Color = System.Drawing.Color;

namespace Garrino.DALVOBEX.Aggregator.WebServiceNewsPrinterOutput
{
    public class PrinterNewsOutputConfiguration : Configuration
    {
        public override Guid ConfigurationKey
        {
            get { return PrinterNewsOutput.OutputFormatKey; }
        }

        public string PrinterName { get; set; }
        public short Copies { get; set; }
        public Decimal NumOfMinutesForWait { get; set; }

        public PrinterNewsOutputConfiguration()
        {
            // New instances use the system's default printer with one copy; NumOfMinutesForWait
            // stays 0, so after a recovery only news dated at or after the recovery time is
            // printed.
            PrinterName = new PrintDocument().PrinterSettings.PrinterName;
            Copies = 1;
        }
    }
}
