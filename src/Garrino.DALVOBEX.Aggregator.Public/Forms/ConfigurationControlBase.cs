/*
 * Base UserControl for configuration editors. Subclasses place their fields on panel1 above a
 * bottom strip holding OK, Cancel and a hidden add-rule button. Each click first runs a virtual
 * hook, and then OK and Cancel set the parent form's DialogResult. The configuration constructor
 * stores the result of Configuration.Clone rather than the instance it was given.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Garrino.DALVOBEX.Aggregator.Public.BaseTypes;

namespace Garrino.DALVOBEX.Aggregator.Public.Forms
{
    /// <summary>
    /// Базовый класс для контролов конфигурации.
    /// </summary>
    public class ConfigurationControlBase : UserControl
    {
        private System.ComponentModel.IContainer components;
        private Panel bottomPanel;
        private Button btnCancel;
        private Button btnOk;
        /// <summary>
        /// Subclasses put their input controls here, for example through AddField. It fills the
        /// space left above bottomPanel.
        /// </summary>
        protected Panel panel1;
        private Button addRuleButton;

        /// <summary>
        /// Очищает все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">
        /// Значение <see langword="true"/>, если управляемые ресурсы 
        /// должны быть удалены; в противном случае - значение <see langword="false"/>.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if(disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Инициализация контрола.
        /// </summary>
        private void InitializeComponent()
        {
            bottomPanel = new Panel();
            btnCancel = new Button();
            btnOk = new Button();
            addRuleButton = new Button();
            panel1 = new Panel();
            bottomPanel.SuspendLayout();
            SuspendLayout();
            // 
            // bottomPanel
            // 
            bottomPanel.Controls.Add(btnOk);
            bottomPanel.Controls.Add(btnCancel);
            bottomPanel.Controls.Add(addRuleButton);
            bottomPanel.Dock = DockStyle.Bottom;
            bottomPanel.Location = new Point(5, 306);
            bottomPanel.Name = "bottomPanel";
            bottomPanel.Padding = new Padding(3);
            bottomPanel.Size = new Size(354, 29);
            bottomPanel.TabIndex = 0;
            // 
            // btnCancel
            // 
            btnCancel.Dock = DockStyle.Right;
            btnCancel.Location = new Point(276, 3);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(75, 23);
            btnCancel.TabIndex = 0;
            btnCancel.Text = "Отмена";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += new EventHandler(btnCancel_Click);
            // 
            // btnOk
            // 
            btnOk.Dock = DockStyle.Right;
            btnOk.Location = new Point(201, 3);
            btnOk.Name = "btnOk";
            btnOk.Size = new Size(75, 23);
            btnOk.TabIndex = 1;
            btnOk.Text = "ОК";
            btnOk.UseVisualStyleBackColor = true;
            btnOk.Click += new EventHandler(btnOk_Click);
            // 
            // addRuleButton
            //
            addRuleButton.Dock = DockStyle.Left;
            addRuleButton.Location = new Point(3, 3);
            addRuleButton.Name = "addRuleButton";
            addRuleButton.Size = new Size(126, 23);
            addRuleButton.TabIndex = 2;
            addRuleButton.Text = "Добавить правило";
            addRuleButton.UseVisualStyleBackColor = true;
            addRuleButton.Visible = false;
            addRuleButton.Click += new EventHandler(addRuleButton_Click);
            // 
            // panel1
            // 
            panel1.Dock = DockStyle.Fill;
            panel1.Location = new Point(5, 5);
            panel1.Name = "panel1";
            panel1.Size = new Size(354, 301);
            panel1.TabIndex = 1;
            // 
            // ConfigurationControlBase
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(panel1);
            Controls.Add(bottomPanel);
            Name = "ConfigurationControlBase";
            Padding = new Padding(5);
            Size = new Size(364, 340);
            bottomPanel.ResumeLayout(false);
            ResumeLayout(false);
        }

        #region [ ctor's ]
        
        protected ConfigurationControlBase()
        {
            // This builds every child control. The configuration constructor chains here, so the
            // buttons exist before Configuration is assigned.
            InitializeComponent();
        }

        #endregion


        [System.ComponentModel.Browsable(false)]
        public override DockStyle Dock
        {
            // The getter always reports Fill, whatever was set. The property is also hidden from
            // the designer's property grid.
            get { return DockStyle.Fill; }
            set { base.Dock = value; }
        }

        /// <summary>
        /// Кнопка подтверждения.
        /// </summary>
        public IButtonControl OkButton
        {
            get { return btnOk; }
        }

        /// <summary>
        /// Кнопка отмены.
        /// </summary>
        public IButtonControl CancelButton
        {
            get { return btnCancel; }
        }

        /// <summary>
        /// Кнопка добавления правила.
        /// </summary>
        public IButtonControl AddRuleButton
        {
            get { return addRuleButton; }
        }

        /// <summary>
        /// Определяет видима ли кнопка добавления правила.
        /// </summary>
        public bool AddRuleButtonVisible
        {
            // The button starts hidden, and only a subclass or caller that sets this to true shows
            // it.
            get { return addRuleButton.Visible; }
            set { addRuleButton.Visible = value; }
        }

        #region [ ctor's ]
        /// <summary>
        /// If configuration is null, the Clone call throws a NullReferenceException after the
        /// layout has already been built.
        /// </summary>
        protected ConfigurationControlBase(Configuration configuration)
            : this()
        {
            Configuration = (Configuration)configuration.Clone();
        }

        #endregion

        public Configuration Configuration { get; set; }

        protected virtual void OnOkClick()
        {
        }

        protected virtual void OnCancelClick()
        {
        }

        protected virtual void OnAddRuleButton()
        {
        }

        /// <summary>
        /// Кладёт на панель подпись и под ней поле ввода во всю ширину, начиная с отступа top.
        /// </summary>
        protected void AddField(string labelName, string labelText, Control control, int top)
        {
            // For example, with top = 10 the label sits at y 10 and the control at y 28. The
            // control is 340 wide and anchored left, top and right, so it stretches with the
            // panel.
            panel1.Controls.Add(new Label { Name = labelName, Text = labelText, Location = new Point(3, top), AutoSize = true });
            control.Location = new Point(3, top + 18);
            control.Width = 340;
            control.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            panel1.Controls.Add(control);
        }
        #region event handlrer's

        private void btnOk_Click(object sender, EventArgs e)
        {
            // The hook runs before DialogResult is set, because setting DialogResult on a modal
            // form closes it. A subclass must therefore save its edits inside OnOkClick.
            OnOkClick();
            // When the control is not hosted in a form, only the hook runs.
            if (ParentForm != null)
            {
                ParentForm.DialogResult = DialogResult.OK;
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            OnCancelClick();
            if (ParentForm != null)
            {
                ParentForm.DialogResult = DialogResult.Cancel;
            }
        }

        private void addRuleButton_Click(object sender, EventArgs e)
        {
            // Unlike OK and Cancel, this leaves DialogResult untouched, so the dialog stays open.
            OnAddRuleButton();
        }

        #endregion
    }
}
