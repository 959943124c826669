/*
 * Holds this plugin's settings (recipient address, output format code and zip flag), keyed by the
 * plugin's OutputFormatKey.
 */
using System;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;

namespace Garrino.DALVOBEX.Aggregator.WebServicePeriodicalEmailOutput
{
	public class EmailPeriodicalOutputConfiguration : Configuration
	{
		public EmailPeriodicalOutputConfiguration()
		{
			EnableZip = false;
			OutputFormat = 0;
		}

		public override Guid ConfigurationKey
		{
			get
			{
				return EmailPeriodicalOutput.OutputFormatKey;
			}
		}

		public bool EnableZip { get; set; }

		public int OutputFormat { get; set; }

		/// <summary>
		/// An empty or null MessageTo makes ConfigurationUIString show the not-configured text.
		/// </summary>
		public string MessageTo { get; set; }
	}
}
