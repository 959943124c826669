/*
 * Edits the data source's web-service address, user name and password in three labelled text
 * boxes. The boxes are filled from the live client when there is one, otherwise from the saved
 * configuration. On OK the text is written back to the configuration and, if a client exists, the
 * same three values are pushed into it, so the configuration and the client end up holding the
 * same settings.
 */
using System.Windows.Forms;
using Garrino.DALVOBEX.Aggregator.Public.Forms;
using Garrino.DALVOBEX.Aggregator.Public.Interfaces;

namespace Garrino.DALVOBEX.Aggregator.WebServicePeriodicalDataSource
{
    /// <summary>
    /// Адрес веб-сервиса, имя пользователя и пароль источника; по ОК их получает клиент
    /// веб-сервиса.
    /// </summary>
    public class DataSourceConfigurationControl : ConfigurationControlBase
    {
        private readonly IBriraraWebServiceClient client;
        private readonly TextBox urlTextBox = new TextBox();
        private readonly TextBox userNameTextBox = new TextBox();
        private readonly TextBox passwordTextBox = new TextBox { UseSystemPasswordChar = true };

        public DataSourceConfigurationControl(WebServicePeriodicalConfiguration configuration, IBriraraWebServiceClient client)
            : base(configuration)
        {
            this.client = client;
            AddField("lblUrl", "Адрес веб-сервиса:", urlTextBox, 10);
            AddField("lblUserName", "Имя пользователя:", userNameTextBox, 60);
            AddField("lblPassword", "Пароль:", passwordTextBox, 110);

            // When a client exists, its current values take priority over the saved configuration,
            // so the form shows what the client is using even if the two differ.
            urlTextBox.Text = client != null ? client.CurrentWebServiceUrl : configuration.BRIRARAWebServiceUrl;
            userNameTextBox.Text = client != null ? client.CurrentUserName : configuration.UserName;
            passwordTextBox.Text = client != null ? client.CurrentUserPassword : configuration.Password;
        }

        protected override void OnOkClick()
        {
            var configuration = (WebServicePeriodicalConfiguration)Configuration;
            configuration.BRIRARAWebServiceUrl = urlTextBox.Text;
            configuration.UserName = userNameTextBox.Text;
            configuration.Password = passwordTextBox.Text;

            // With no client, only the configuration object is changed.
            if (client != null)
            {
                client.UpdateSettings(urlTextBox.Text, userNameTextBox.Text, passwordTextBox.Text);
            }
        }
    }
}
