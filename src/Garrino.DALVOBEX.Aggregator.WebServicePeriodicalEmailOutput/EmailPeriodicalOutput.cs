/*
 * Output plugin that mails each processed news item's issue as one attachment over SMTP. The host
 * sets Configuration, SmtpSettings and BriraraWebServiceClient. ProcessItem then reads the
 * recipient, output format and zip flag from the configuration, asks AttachmentManager for the
 * attachment, and sends it through an SmtpClient that is built on first use. The static
 * constructor hooks assembly resolution, so dependencies embedded as resources can load before the
 * plugin's own code needs them.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Reflection;
using System.Windows.Forms;
using Garrino.DALVOBEX.Aggregator.Public;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;
using Garrino.DALVOBEX.Aggregator.Public.Exceptions;
using Garrino.DALVOBEX.Aggregator.Public.Forms;
using Garrino.DALVOBEX.Aggregator.Public.Interfaces;
using Garrino.DALVOBEX.Aggregator.WebServicePeriodicalEmailOutput.Properties;

namespace Garrino.DALVOBEX.Aggregator.WebServicePeriodicalEmailOutput
{
	public class EmailPeriodicalOutput : IOutputFormat, IPlugin, IConfigurable
	{
		/// <summary>
		/// EmailPeriodicalOutputConfiguration.ConfigurationKey returns this same value, which ties
		/// a stored configuration to this plugin.
		/// </summary>
		internal static readonly Guid OutputFormatKey = new Guid("36540236-912D-4904-A6CC-21EA69FF9369");

		private static readonly Guid WebServicePeriodicalDSPluginKey = new Guid("78DA2D18-1C15-44F1-B347-550CFE9D42B6");

		private SmtpClient smtpClient;

		public Guid DataSourceKey
		{
			get
			{
				return EmailPeriodicalOutput.WebServicePeriodicalDSPluginKey;
			}
		}

		public IDataSource DataSource { get; set; }

		public SmtpSettings SmtpSettings { get; set; }

		private EventHandler<EventArgs> configurationUpdated;

		private SmtpClient SmtpClient
		{
			get
			{
				// The client is built once, from the SmtpSettings as they stand at the first send,
				// and then reused, so later changes to SmtpSettings do not reach it. Default
				// credentials are chosen only when login and password are both empty.
				return this.smtpClient ?? (this.smtpClient = new SmtpClient(this.SmtpSettings.Host, this.SmtpSettings.Port)
				{
					UseDefaultCredentials = (string.IsNullOrEmpty(this.SmtpSettings.Login) && string.IsNullOrEmpty(this.SmtpSettings.Password)),
					Credentials = new NetworkCredential(this.SmtpSettings.Login, this.SmtpSettings.Password),
					EnableSsl = this.SmtpSettings.EnableSsl,
					DeliveryMethod = SmtpDeliveryMethod.Network
				});
			}
		}

		public Guid UniqueKey
		{
			get
			{
				return EmailPeriodicalOutput.OutputFormatKey;
			}
		}

		public Configuration Configuration { get; set; }

		public ILog Logger { get; set; }

		public System.Globalization.CultureInfo CurrentCulture
		{
			get
			{
				// Resources.Culture is static, so setting it on one instance changes resource
				// lookup for every instance.
				return Resources.Culture;
			}
			set
			{
				Resources.Culture = value;
			}
		}

		public string ConfigurationUIString
		{
			get
			{
				// With no configuration set, the defaults apply; their MessageTo is unset, so the
				// not-configured text is shown.
				EmailPeriodicalOutputConfiguration configuration = (this.Configuration ?? this.GetDefaultConfiguration()) as EmailPeriodicalOutputConfiguration;
				if (!string.IsNullOrEmpty(configuration.MessageTo))
				{
					return configuration.MessageTo;
				}
				return Resources.PluginNotConfigured;
			}
		}

		public Configuration GetDefaultConfiguration()
		{
			return new EmailPeriodicalOutputConfiguration();
		}

		public ConfigurationControlBase GetConfigurationControl()
		{
			return new PeriodicalOutputConfigurationControl(this.Configuration as EmailPeriodicalOutputConfiguration);
		}

		public event EventHandler<EventArgs> ConfigurationUpdated
		{
			add
			{
				this.configurationUpdated = (EventHandler<EventArgs>)Delegate.Combine(this.configurationUpdated, value);
			}
			remove
			{
				this.configurationUpdated = (EventHandler<EventArgs>)Delegate.Remove(this.configurationUpdated, value);
			}
		}

		public void SyncConfiguration()
		{
		}

		public string PluginName
		{
			get
			{
				return "E-mail";
			}
		}

		public IWebProxy ProxySettings { get; set; }

		public IBriraraWebServiceClient BriraraWebServiceClient { get; set; }

		static EmailPeriodicalOutput()
		{
			EmailPeriodicalOutput.LoadReferenceAssemblies();
		}

		private static void LoadReferenceAssemblies()
		{
			// Resolves missing dependencies from DLLs embedded as
			// "<assembly>.Resources.<name>.dll". Returning null lets normal probing fail as usual.
			// The static constructor adds the handler once per AppDomain.
			AppDomain.CurrentDomain.AssemblyResolve += delegate(object sender, ResolveEventArgs args)
			{
				Assembly executingAssembly = Assembly.GetExecutingAssembly();
				string assemblyName = executingAssembly.FullName.Split(new char[]
				{
					','
				})[0];
				// Only the simple names before the first comma are used. For example, if the
				// executing assembly is A.B and the request is "Ionic.Zip, Version=…", the lookup
				// is "A.B.Resources.Ionic.Zip.dll".
				string resourceName = string.Format("{0}.Resources.{1}.dll", assemblyName, args.Name.Split(new char[]
				{
					','
				})[0]);
				Assembly result;
				using (Stream stream = executingAssembly.GetManifestResourceStream(resourceName))
				{
					if (stream == null)
					{
						result = null;
					}
					else
					{
						// The whole resource is copied into a byte array and the assembly is
						// loaded from memory.
						long length = stream.Length;
						byte[] assemblyData = new byte[length];
						stream.Read(assemblyData, 0, (int)length);
						result = Assembly.Load(assemblyData);
					}
				}
				return result;
			};
		}

		public void ProcessItem(NewsProductInfo item)
		{
			// A missing configuration falls back to the defaults: no zip, format 0 and no
			// recipient. A configuration of another Configuration type casts to null and is
			// rejected below.
			EmailPeriodicalOutputConfiguration currentConfig = (this.Configuration ?? this.GetDefaultConfiguration()) as EmailPeriodicalOutputConfiguration;
			bool enableZip = currentConfig != null && currentConfig.EnableZip;
			if (currentConfig == null)
			{
				// This exception is built only so its message can be passed to the
				// NewsOutputException.
				ArgumentNullException emptyConfiguration = new ArgumentNullException("Configuration null");
				throw new NewsOutputException(item.Id, emptyConfiguration.Message, ModuleCode.WebServicePeriodicalEmailOutput);
			}
			string emailTo = currentConfig.MessageTo;
			string subject = item.Headline;
			// The format is stored as an int and cast to PeriodicalOutputFormat for
			// AttachmentManager.
			int outputFormat = currentConfig.OutputFormat;
			// The body stays empty because the content travels as the attachment. Disposing the
			// message also disposes the attachment added to it.
			using (MailMessage mailMessage = new MailMessage(this.SmtpSettings.From, emailTo, subject, string.Empty))
			{
				AttachmentManager attachmentManager = new AttachmentManager(this.BriraraWebServiceClient, item.Id, (PeriodicalOutputFormat)outputFormat, enableZip);
				Attachment attachment = attachmentManager.GetAttachment();
				// When no attachment comes back, the item is skipped silently and no mail is sent.
				if (attachment == null)
				{
					return;
				}
				mailMessage.Attachments.Add(attachment);
				// Only SMTP failures are wrapped with the item id; other exceptions pass through
				// unchanged.
				try
				{
					this.SmtpClient.Send(mailMessage);
				}
				catch (SmtpException smtpException)
				{
					throw new NewsOutputException(item.Id, smtpException.Message, ModuleCode.WebServicePeriodicalEmailOutput);
				}
			}
		}

		public void Cleanup()
		{
		}
	}
}
