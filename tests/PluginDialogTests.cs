using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Garrino.DALVOBEX.Aggregator.Common;
using Garrino.DALVOBEX.Aggregator.Configuration;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;
using Garrino.DALVOBEX.Aggregator.WebServiceNewsDataSource;
using Garrino.DALVOBEX.Aggregator.WebServiceNewsEmailOutput;
using Garrino.DALVOBEX.Aggregator.WebServiceNewsPdfOutput;
using Garrino.DALVOBEX.Aggregator.WebServiceNewsWordOutput;
using Garrino.DALVOBEX.Aggregator.WebServiceNewsXmlOutput;
using Garrino.DALVOBEX.Aggregator.WebServicePeriodicalXmlOutput;
using Xunit;
using XmlRuleForm = Garrino.DALVOBEX.Aggregator.WebServiceNewsXmlOutput.ConfigurationRuleForm;
using PdfRuleForm = Garrino.DALVOBEX.Aggregator.WebServiceNewsPdfOutput.ConfigurationRuleForm;
using EmailRuleForm = Garrino.DALVOBEX.Aggregator.WebServiceNewsEmailOutput.ConfigurationRuleForm;

namespace BackEnd.Tests
{
    /// <summary>
    /// The plug-ins' own settings dialogs, opened from the plug-ins' GetConfigurationControl
    /// over the aggregator's web service client, under Xvfb.
    /// </summary>
    [Collection("Configuration file")]
    public class PluginDialogTests
    {
        /// <summary>
        /// Key of the XML news output plug-in, put into ActivePluginsKeys so that a service pass
        /// runs that output.
        /// </summary>
        private static readonly Guid XmlOutput = new Guid("3570A081-FED7-4EE0-B1C0-CC028B40E93C");

        [Fact]
        public void TheDataSourceDialogsOkChangesTheClientsAndTheAggregatorsCredentials()
        {
            using (var gateway = new Gateway())
            {
                gateway.Configure("secret");
                // The gateway stays undisposed until Run returns, so everything the domain does
                // happens while the configuration file exists.
                SettingsDomain.Run(ChangeCredentials);
            }
        }

        /// <summary>
        /// Runs inside the settings domain. The client asserted at the end is the same object the
        /// dialog was given, so its properties show exactly what OK wrote.
        /// </summary>
        private static void ChangeCredentials()
        {
            SettingsDomain.Guard(() =>
            {
                // Initialize has to come first, because both the client and the configuration
                // asserted below are taken from Aggregator.Current.
                Aggregator.Current.Initialize(false);
                var client = Aggregator.Current.BriraraWebServiceClient;
                // The source gets the aggregator's own client instance rather than a new one,
                // which lets the asserts check that one object.
                var source = new WebServiceNewsDataSource { BriraraWebServiceClient = client, Configuration = new WebServiceNewsConfiguration() };
                var control = source.GetConfigurationControl();
                using (SettingsDomain.Show(control))
                {
                    // The text boxes come back in control order (URL, user, password), and the
                    // indexes 1 and 2 below rely on that order.
                    var boxes = SettingsDomain.Controls(control).OfType<TextBox>().ToArray();
                    Assert.Equal(new[] { Gateway.Url, "editor", "secret" }, boxes.Select(box => box.Text));
                    boxes[1].Text = "desk";
                    boxes[2].Text = "desk-password";
                    // OK is clicked while the control is still shown inside the using block; the
                    // asserts after it check only what OK left behind.
                    control.OkButton.PerformClick();
                }

                // After OK, both the client and the aggregator's configuration must carry the new
                // pair.
                Assert.Equal("desk", client.CurrentUserName);
                Assert.Equal("desk-password", client.CurrentUserPassword);
                Assert.Equal("desk", Aggregator.Current.Configuration.BRIRARAWebServiceUserName);
                Assert.Equal("desk-password", Aggregator.Current.Configuration.BRIRARAWebServicePassword);
            });
        }

        /// <summary>
        /// A rule added with its form in 016's rules list, saved as PluginWrapper.ConfigurePlugin
        /// saves it, writes the next pass's news into its folder.
        /// </summary>
        [Fact]
        public void ARuleAddedInTheRulesListIsSavedAndUsedByTheNextPass()
        {
            using (var gateway = new Gateway())
            {
                // The same id names the file the test waits for at the end.
                var id = Gateway.NewsId(1);
                gateway.AddNews(id, "Новость", "10", DateTime.Now.AddMinutes(-1));
                // Only the news source and the XML output are active, so the file can only come
                // from the rule that AddXmlRule saves.
                gateway.Configure("secret", configuration => configuration.ActivePluginsKeys = new[] { Gateway.NewsSource, XmlOutput }.ToList());
                // A one-second load period keeps the wait for the first pass short.
                gateway.SetServiceSettings(Gateway.CommonSettings, "NewsLoadPeriodSeconds", "1");
                gateway.StartStandIn();
                var folder = TestFolders.NewTemp();
                // The folder reaches the other domain as domain data; AddXmlRule reads it back
                // under the key "argument".
                SettingsDomain.Argument = folder;

                SettingsDomain.Run(AddXmlRule);
                // The service starts only after Run has returned, so the rule is already in the
                // saved configuration when the service starts.
                gateway.StartService();
                // The file is expected directly in the folder, named after the news id, because
                // the rule clears chbSeparateFolder.
                Gateway.WaitFor(() => File.Exists(Path.Combine(folder, id + ".xml")), "the rule's XML file");
            }
        }

        /// <summary>
        /// Adds one XML rule through the control's rules list and saves it the way
        /// PluginWrapper.ConfigurePlugin does.
        /// </summary>
        private static void AddXmlRule()
        {
            SettingsDomain.Guard(() =>
            {
                // A static field of the test domain is not shared with this domain, so the folder
                // is read from the domain's data instead.
                var folder = (string)AppDomain.CurrentDomain.GetData("argument");
                Aggregator.Current.Initialize(false);
                var output = new XmlNewsOutput { BriraraWebServiceClient = Aggregator.Current.BriraraWebServiceClient, Configuration = new XmlNewsOutputConfiguration() };
                var control = output.GetConfigurationControl();
                using (SettingsDomain.Show(control))
                {
                    // Registered before AddRuleButton is clicked, because the rule form opens
                    // modally and the click returns only after the form closes.
                    SettingsDomain.WhenDialogOpens<XmlRuleForm>(form =>
                    {
                        var feeds = SettingsDomain.Field<ComboBox>(form, "drpNews");
                        // Single throws unless exactly one listed feed has the Id "7", so this
                        // also checks that the server's list reached the form.
                        feeds.SelectedItem = feeds.Items.Cast<NewsFeed>().Single(feed => feed.Id == "7");
                        SettingsDomain.Field<TextBox>(form, "txtCatalog").Text = folder;
                        SettingsDomain.Field<CheckBox>(form, "chbSeparateFolder").Checked = false;
                        SettingsDomain.Field<Button>(form, "btnOk").PerformClick();
                    });
                    ((Button)control.AddRuleButton).PerformClick();
                    control.OkButton.PerformClick();
                }

                // Loads the saved file, merges the plug-in's new configuration into it through the
                // converter and writes it back. Without this the service would start with no rule.
                var manager = ConfigurationManager.LoadConfiguration();
                manager.GetConverter().UpdateConfigurationManager(control.Configuration);
                manager.SaveConfiguration();
            });
        }

        /// <summary>
        /// 011's rule form, as its rules list opens it, lists the server's selections and the
        /// rule keeps the one chosen.
        /// </summary>
        [Fact]
        public void TheEmailRuleFormListsTheFeedsAndTheRuleKeepsTheChosenOne()
        {
            using (var gateway = new Gateway())
            {
                gateway.Configure("secret");
                gateway.StartStandIn();
                SettingsDomain.Run(AddEmailRule);
            }
        }

        /// <summary>
        /// Adds one e-mail rule through the rules list and reads back the rules that OK serialized
        /// into the configuration.
        /// </summary>
        private static void AddEmailRule()
        {
            SettingsDomain.Guard(() =>
            {
                Aggregator.Current.Initialize(false);
                var configuration = new EmailNewsOutputConfiguration();
                var output = new EmailNewsOutput { BriraraWebServiceClient = Aggregator.Current.BriraraWebServiceClient, Configuration = configuration };
                var control = output.GetConfigurationControl();
                using (SettingsDomain.Show(control))
                {
                    SettingsDomain.WhenDialogOpens<EmailRuleForm>(form =>
                    {
                        var feeds = SettingsDomain.Field<ComboBox>(form, "drpNews");
                        // The list holds an all-news entry first and then the server's selections
                        // in server order, so index 1 is "Моя подборка".
                        Assert.Equal(new[] { "(Все новости)", "Моя подборка", "Экономика", "Спорт" }, feeds.Items.Cast<NewsFeed>().Select(feed => feed.Name));
                        feeds.SelectedIndex = 1;
                        // The binding's default update mode writes on validation, so WriteValue is
                        // called to make sure the chosen feed reaches the rule before OK.
                        feeds.DataBindings["SelectedItem"].WriteValue();
                        SettingsDomain.Field<TextBox>(form, "toTextBox").Text = "desk@news.test";
                        SettingsDomain.Field<Button>(form, "btnOk").PerformClick();
                    });
                    ((Button)control.AddRuleButton).PerformClick();
                    control.OkButton.PerformClick();
                }

                // SerializedConfigurationRules holds an XML-serialized EmailConfigurationRule
                // array. Single asserts that exactly one rule was saved, and the feed at index 1
                // must carry the Id "7".
                var saved = (EmailConfigurationRule[])new System.Xml.Serialization.XmlSerializer(typeof(EmailConfigurationRule[]))
                    .Deserialize(new StringReader(configuration.SerializedConfigurationRules));
                Assert.Equal("7", saved.Single().SelectedFeed.Id);
            });
        }

        /// <summary>
        /// A rule edited and confirmed in its form, in 011's and 012's rules lists, stays as it was
        /// in the configuration when the list is cancelled.
        /// </summary>
        [Fact]
        public void ARuleEditedInItsFormStaysAsItWasWhenTheListIsCancelled()
        {
            using (var gateway = new Gateway())
            {
                gateway.Configure("secret");
                gateway.StartStandIn();
                SettingsDomain.Run(EditRulesAndCancel);
            }
        }

        /// <summary>
        /// Gives the e-mail and PDF outputs one rule each, edits that rule in its form, cancels the
        /// rules list and checks that the serialized rules have not changed.
        /// </summary>
        private static void EditRulesAndCancel()
        {
            SettingsDomain.Guard(() =>
            {
                Aggregator.Current.Initialize(false);
                var email = new EmailNewsOutputConfiguration
                {
                    SerializedConfigurationRules = NewsOutputTests.Serialize(new EmailConfigurationRule { MessageTo = "editor@news.test", SelectedFeed = NewsFeed.AllNewsFeed })
                };
                var pdf = new PdfNewsOutputConfiguration
                {
                    SerializedConfigurationRules = NewsOutputTests.Serialize(new PdfConfigurationRule { NewsFolder = "/tmp/news", SelectedFeed = NewsFeed.AllNewsFeed })
                };
                // A snapshot of both serialized strings taken before any dialog opens; the final
                // assert compares them element by element.
                var saved = new[] { email.SerializedConfigurationRules, pdf.SerializedConfigurationRules };
                // Registered before EditTheFirstRuleAndCancel, because the double-click handler it
                // invokes opens the rule form modally.
                SettingsDomain.WhenDialogOpens<EmailRuleForm>(form =>
                {
                    var to = SettingsDomain.Field<TextBox>(form, "toTextBox");
                    to.Text = "desk@news.test";
                    // WriteValue pushes the new address into the rule being edited, so the list's
                    // Cancel really has an edited rule to undo.
                    to.DataBindings["Text"].WriteValue();
                    SettingsDomain.Field<Button>(form, "btnOk").PerformClick();
                });
                // Each control names its double-click handler differently, so the name is passed
                // in.
                EditTheFirstRuleAndCancel(new EmailNewsOutput { BriraraWebServiceClient = Aggregator.Current.BriraraWebServiceClient, Configuration = email },
                    "PersonalDataGridViewCellDoubleClick");
                SettingsDomain.WhenDialogOpens<PdfRuleForm>(form =>
                {
                    SettingsDomain.Field<TextBox>(form, "txtCatalog").Text = "/tmp/edited";
                    SettingsDomain.Field<Button>(form, "btnOk").PerformClick();
                });
                EditTheFirstRuleAndCancel(new PdfNewsOutput { BriraraWebServiceClient = Aggregator.Current.BriraraWebServiceClient, Configuration = pdf },
                    "RulesDataGridViewCellDoubleClick");

                // Both outputs must still hold their original serialized rules after the edit and
                // the Cancel.
                Assert.Equal(saved, new[] { email.SerializedConfigurationRules, pdf.SerializedConfigurationRules });
            });
        }

        /// <summary>
        /// Opens the first rule of an output's rules list in its form, as a double click does, and
        /// then cancels the list.
        /// </summary>
        private static void EditTheFirstRuleAndCancel(Garrino.DALVOBEX.Aggregator.Public.Interfaces.IPlugin output, string doubleClickHandler)
        {
            // Opens the output's control, invokes the named double-click handler on the first
            // rule, then presses the control's Cancel button.
            var control = output.GetConfigurationControl();
            using (SettingsDomain.Show(control))
            {
                // The handler is a private instance method found by name. If the name does not
                // match, GetMethod returns null and Invoke throws, failing the test. Cell (0, 0)
                // is the first column of the first row, and the sender is null.
                control.GetType().GetMethod(doubleClickHandler, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(control, new object[] { null, new DataGridViewCellEventArgs(0, 0) });
                control.CancelButton.PerformClick();
            }
        }

        /// <summary>
        /// Every plug-in's "…" opens its settings control over its default configuration.
        /// </summary>
        [Fact]
        public void EveryPluginsSettingsOpen()
        {
            using (var gateway = new Gateway())
            {
                gateway.Configure("secret");
                gateway.StartStandIn();
                SettingsDomain.Run(OpenEveryPluginsSettings);
            }
        }

        /// <summary>
        /// Instantiates every exported IPlugin type from the DLLs in the plug-ins folder and opens
        /// and cancels each one's control over its default configuration.
        /// </summary>
        private static void OpenEveryPluginsSettings()
        {
            SettingsDomain.Guard(() =>
            {
                Aggregator.Current.Initialize(false);
                // Activator.CreateInstance needs each plug-in type to have a public parameterless
                // constructor, and a failure in any one plug-in fails the whole test.
                var plugins = Directory.GetFiles(SettingsDomain.PluginsFolder, "*.dll")
                    .SelectMany(file => System.Reflection.Assembly.LoadFrom(file).GetExportedTypes())
                    .Where(type => typeof(Garrino.DALVOBEX.Aggregator.Public.Interfaces.IPlugin).IsAssignableFrom(type))
                    .Select(type => (Garrino.DALVOBEX.Aggregator.Public.Interfaces.IPlugin)Activator.CreateInstance(type))
                    .ToArray();
                // The count must match the plug-ins installed, so adding or removing one means
                // changing this number.
                Assert.Equal(10, plugins.Length);
                foreach (var plugin in plugins)
                {
                    plugin.BriraraWebServiceClient = Aggregator.Current.BriraraWebServiceClient;
                    // Each control is built from the plug-in's own default configuration, so no
                    // test data can hide a failure to open.
                    plugin.Configuration = plugin.GetDefaultConfiguration();
                    var control = plugin.GetConfigurationControl();
                    using (SettingsDomain.Show(control))
                    {
                        control.CancelButton.PerformClick();
                    }
                }
            });
        }

        /// <summary>
        /// 019's dialog keeps the folder of each format through its bindings.
        /// </summary>
        [Fact]
        public void ThePeriodicalXmlDialogKeepsEachFormatsFolder()
        {
            // No gateway is needed, because the periodical XML output is given no web service
            // client.
            SettingsDomain.Run(SetPeriodicalXmlFolders);
        }

        private static void SetPeriodicalXmlFolders()
        {
            SettingsDomain.Guard(() =>
            {
                // The periodical output is created with an empty configuration and no client.
                var output = new XmlPeriodicalOutput { Configuration = new XmlPeriodicalOutputConfiguration() };
                var control = output.GetConfigurationControl();
                using (SettingsDomain.Show(control))
                {
                    foreach (var box in new[] { "newsmlCatalogTextBox", "newsmlG2CatalogTextBox", "nitfCatalogTextBox" })
                    {
                        var folder = SettingsDomain.Field<TextBox>(control, box);
                        // Each path ends with its box's name, so the assert shows which binding
                        // filled which property.
                        folder.Text = "/tmp/" + box;
                        // WriteValue commits each box to its bound property before OK.
                        folder.DataBindings["Text"].WriteValue();
                    }

                    control.OkButton.PerformClick();
                }

                // Configuration is typed as the base configuration, so it is cast to read the
                // three folder properties.
                var saved = (XmlPeriodicalOutputConfiguration)control.Configuration;
                Assert.Equal(new[] { "/tmp/newsmlCatalogTextBox", "/tmp/newsmlG2CatalogTextBox", "/tmp/nitfCatalogTextBox" },
                    new[] { saved.NewsmlFolder, saved.NewsmlG2Folder, saved.NitfFolder });
            });
        }

        /// <summary>
        /// A rule saved without a feed, which the outputs skip, shows in 015's rules list with an
        /// empty feed.
        /// </summary>
        [Fact]
        public void TheWordRulesListShowsARuleSavedWithoutAFeed()
        {
            using (var gateway = new Gateway())
            {
                gateway.Configure("secret");
                gateway.StartStandIn();
                SettingsDomain.Run(ShowWordRuleWithoutFeed);
            }
        }

        /// <summary>
        /// Saves a Word rule that has a folder and no feed, then reads the first grid row.
        /// </summary>
        private static void ShowWordRuleWithoutFeed()
        {
            SettingsDomain.Guard(() =>
            {
                Aggregator.Current.Initialize(false);
                var configuration = new WordNewsOutputConfiguration { SerializedConfigurationRules = NewsOutputTests.Serialize(new WordConfigurationRule { NewsFolder = "/tmp/word" }) };
                var output = new WordNewsOutput { BriraraWebServiceClient = Aggregator.Current.BriraraWebServiceClient, Configuration = configuration };
                var control = output.GetConfigurationControl();
                using (SettingsDomain.Show(control))
                {
                    var row = SettingsDomain.Field<DataGridView>(control, "rulesDataGridView").Rows[0];
                    // Column1 shows the rule's folder, and dataGridViewTextBoxColumn5 shows the
                    // feed as an empty string because SelectedFeed was never set.
                    Assert.Equal("/tmp/word", row.Cells["Column1"].FormattedValue);
                    Assert.Equal("", row.Cells["dataGridViewTextBoxColumn5"].FormattedValue);
                    control.CancelButton.PerformClick();
                }
            });
        }

        /// <summary>
        /// Adding a rule, cancelling its form, adding one that is kept, failing to delete it, then
        /// cancelling the whole list must leave the configuration with no rules.
        /// </summary>
        [Fact]
        public void CancelLeavesTheRulesAsTheyWereAndTheLastRuleCannotBeRemoved()
        {
            using (var gateway = new Gateway())
            {
                gateway.Configure("secret");
                gateway.StartStandIn();
                SettingsDomain.Run(CancelAndRemoveLastPdfRule);
            }
        }

        /// <summary>
        /// Works on an empty PDF configuration that the rules list fills only in memory; the final
        /// Cancel decides what gets serialized.
        /// </summary>
        private static void CancelAndRemoveLastPdfRule()
        {
            SettingsDomain.Guard(() =>
            {
                Aggregator.Current.Initialize(false);
                var configuration = new PdfNewsOutputConfiguration();
                var output = new PdfNewsOutput { BriraraWebServiceClient = Aggregator.Current.BriraraWebServiceClient, Configuration = configuration };
                var control = output.GetConfigurationControl();
                using (SettingsDomain.Show(control))
                {
                    // A rule added and then cancelled.
                    SettingsDomain.WhenDialogOpens<PdfRuleForm>(form =>
                    {
                        SettingsDomain.Field<TextBox>(form, "txtCatalog").Text = "/tmp/cancelled";
                        SettingsDomain.Field<Button>(form, "btnCancel").PerformClick();
                    });
                    ((Button)control.AddRuleButton).PerformClick();
                    // A rule form closed with Cancel adds nothing, even with a folder typed in.
                    Assert.Empty(SettingsDomain.Field<BindingSource>(control, "pdfNewsDS"));

                    // One rule added: the list keeps it when asked to delete it, and its form
                    // offers no removal.
                    SettingsDomain.WhenDialogOpens<PdfRuleForm>(form =>
                    {
                        SettingsDomain.Field<TextBox>(form, "txtCatalog").Text = "/tmp/kept";
                        SettingsDomain.Field<Button>(form, "btnOk").PerformClick();
                    });
                    ((Button)control.AddRuleButton).PerformClick();
                    var grid = SettingsDomain.Field<DataGridView>(control, "rulesDataGridView");
                    // Selecting a cell makes the first row current, which is the row the delete
                    // item acts on.
                    grid.CurrentCell = grid.Rows[0].Cells[0];
                    SettingsDomain.Field<ToolStripMenuItem>(control, "deleteToolStripMenuItem").PerformClick();
                    // Delete leaves the only rule in the list.
                    Assert.Equal(1, SettingsDomain.Field<BindingSource>(control, "pdfNewsDS").Count);
                    // Starts as true, so the assert also fails if the form never opened and the
                    // callback never ran.
                    var removable = true;
                    SettingsDomain.WhenDialogOpens<PdfRuleForm>(form =>
                    {
                        removable = SettingsDomain.Field<Button>(form, "btnRemoveRule").Visible;
                        SettingsDomain.Field<Button>(form, "btnCancel").PerformClick();
                    });
                    // Unlike EditTheFirstRuleAndCancel, this passes the grid as the sender.
                    control.GetType().GetMethod("RulesDataGridViewCellDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                        .Invoke(control, new object[] { grid, new DataGridViewCellEventArgs(0, 0) });
                    Assert.False(removable);

                    // Cancel drops the rule that was kept in the list, so nothing reaches the
                    // configuration.
                    control.CancelButton.PerformClick();
                }

                // The configuration must deserialize to an empty rule array after the Cancel.
                var saved = new System.Xml.Serialization.XmlSerializer(typeof(PdfConfigurationRule[]))
                    .Deserialize(new StringReader(configuration.SerializedConfigurationRules));
                Assert.Empty((PdfConfigurationRule[])saved);
            });
        }
    }
}
