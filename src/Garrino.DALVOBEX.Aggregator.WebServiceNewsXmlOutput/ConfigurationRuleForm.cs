using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;

namespace Garrino.DALVOBEX.Aggregator.WebServiceNewsXmlOutput
{
    /// <summary>
    /// Форма редактирования правила сохранения новостей в файлы XML.
    /// </summary>
    /// <remarks>
    /// Форма закрывается с результатом OK (поля записаны в правило), Cancel (правило не изменено)
    /// или Ignore (правило нужно удалить из списка).
    /// Поля правила читаются при открытии формы и записываются в правило только по кнопке
    /// подтверждения, поэтому при отмене правило остаётся таким, каким было.
    /// </remarks>
    public partial class ConfigurationRuleForm : Form
    {
        #region Конструктор

        /// <summary>
        /// Создаёт форму редактирования правила.
        /// </summary>
        /// <param name="configurationRule">Редактируемое правило; по OK поля записываются в него же.</param>
        /// <param name="isNew">Является ли правило новым.</param>
        /// <param name="canRemove">Можно ли удалить правило (кнопка удаления видна только тогда).</param>
        public ConfigurationRuleForm(XmlConfigurationRule configurationRule, bool isNew, bool canRemove)
        {
            if (configurationRule == null)
            {
                throw new ArgumentNullException("configurationRule");
            }

            InitializeComponent();

            ConfigurationRule = configurationRule;
            IsNew = isNew;

            // Новое правило ещё не в списке, удалять его неоткуда.
            btnRemoveRule.Visible = canRemove && !isNew;

            FillFeeds();
            txtCatalog.Text = ConfigurationRule.NewsFolder;
            chbSeparateFolder.Checked = ConfigurationRule.PutInSeparateFolder;
            chbFilesDelete.Checked = ConfigurationRule.DeleteOldFiles;
            nudStoragePeriod.Value = Math.Max(nudStoragePeriod.Minimum,
                                              Math.Min(nudStoragePeriod.Maximum, ConfigurationRule.StoragePeriod));
            UpdateStoragePeriodEnabled();
        }

        #endregion Конструктор

        #region Свойства

        /// <summary>
        /// Является ли данное правило новым.
        /// </summary>
        public bool IsNew { get; set; }

        /// <summary>
        /// Текущее правило конфигурации.
        /// </summary>
        public XmlConfigurationRule ConfigurationRule { get; set; }

        #endregion Свойства

        #region Заполнение полей

        /// <summary>
        /// Заполняет список лент лентами правила (NewsFeeds) и выбирает в нём ленту правила.
        /// </summary>
        /// <remarks>
        /// Ленты, загруженные заново, - другие экземпляры, поэтому лента правила ищется по
        /// значению. Если её нет в списке, она добавляется в начало, чтобы не потерять выбор.
        /// Для правила без ленты выбирается первая лента списка.
        /// </remarks>
        private void FillFeeds()
        {
            var feeds = new List<NewsFeed>();
            if (ConfigurationRule.NewsFeeds != null)
            {
                foreach (var feed in ConfigurationRule.NewsFeeds)
                {
                    if (feed != null)
                    {
                        feeds.Add(feed);
                    }
                }
            }

            NewsFeed selectedFeed = null;
            var currentFeed = ConfigurationRule.SelectedFeed;
            if (currentFeed != null)
            {
                selectedFeed = FindFeed(feeds, currentFeed);
                if (selectedFeed == null)
                {
                    selectedFeed = currentFeed;
                    feeds.Insert(0, currentFeed);
                }
            }

            drpNews.Items.Clear();
            drpNews.Items.AddRange(feeds.ToArray());

            if (selectedFeed != null)
            {
                drpNews.SelectedItem = selectedFeed;
            }
            else if (drpNews.Items.Count > 0)
            {
                drpNews.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Ищет ленту в списке: сначала полное совпадение, затем по идентификатору, затем по имени
        /// (у ленты, восстановленной из строки, задано только имя).
        /// </summary>
        private static NewsFeed FindFeed(List<NewsFeed> feeds, NewsFeed feed)
        {
            var found = feeds.Find(f => f.Equals(feed));
            if (found == null && !string.IsNullOrEmpty(feed.Id))
            {
                found = feeds.Find(f => f.Id == feed.Id);
            }
            if (found == null && string.IsNullOrEmpty(feed.Id) && !string.IsNullOrEmpty(feed.Name))
            {
                found = feeds.Find(f => f.Name == feed.Name);
            }
            return found;
        }

        /// <summary>
        /// Срок хранения имеет смысл только при удалении старых файлов.
        /// </summary>
        private void UpdateStoragePeriodEnabled()
        {
            nudStoragePeriod.Enabled = chbFilesDelete.Checked;
            lblStoragePeriod.Enabled = chbFilesDelete.Checked;
        }

        #endregion Заполнение полей

        #region Обработчики событий

        private void ChbFilesDeleteCheckedChanged(object sender, EventArgs e)
        {
            UpdateStoragePeriodEnabled();
        }

        private void BtnOpenClick(object sender, EventArgs e)
        {
            using (var folderBrowserDialog = new FolderBrowserDialog())
            {
                folderBrowserDialog.Description = "Выберите каталог для сохранения новостей";
                folderBrowserDialog.ShowNewFolderButton = true;
                var currentFolder = txtCatalog.Text.Trim();
                if (Directory.Exists(currentFolder))
                {
                    folderBrowserDialog.SelectedPath = currentFolder;
                }

                if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
                {
                    txtCatalog.Text = folderBrowserDialog.SelectedPath;
                }
            }
        }

        /// <summary>
        /// Проверяет поля и записывает их в правило. Без ленты и каталога форма не закрывается:
        /// список правил показывает имя ленты, а файлы пишутся в каталог правила.
        /// </summary>
        private void BtnOkClick(object sender, EventArgs e)
        {
            var selectedFeed = drpNews.SelectedItem as NewsFeed;
            if (selectedFeed == null)
            {
                MessageBox.Show(this, "Выберите новостную ленту.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                drpNews.Focus();
                return;
            }

            var newsFolder = txtCatalog.Text.Trim();
            if (newsFolder.Length == 0)
            {
                MessageBox.Show(this, "Укажите каталог для сохранения новостей.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtCatalog.Focus();
                return;
            }

            ConfigurationRule.SelectedFeed = selectedFeed;
            ConfigurationRule.NewsFolder = newsFolder;
            ConfigurationRule.PutInSeparateFolder = chbSeparateFolder.Checked;
            ConfigurationRule.DeleteOldFiles = chbFilesDelete.Checked;
            ConfigurationRule.StoragePeriod = (int)nudStoragePeriod.Value;

            DialogResult = DialogResult.OK;
        }

        #endregion Обработчики событий
    }
}
