using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Garrino.DALVOBEX.Aggregator.Updater
{
    partial class NotyficationForm
    {
        private System.Windows.Forms.TextBox txtStatus;
        private System.Windows.Forms.Label lblStatus;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(NotyficationForm));
            
            this.txtStatus = new TextBox();
            this.lblStatus = new Label();
            this.SuspendLayout();
            
            this.txtStatus.Dock = DockStyle.Bottom;
            this.txtStatus.Location = new Point(5, 21);
            this.txtStatus.Multiline = true;
            this.txtStatus.Name = "txtStatus";
            this.txtStatus.ScrollBars = ScrollBars.Both;
            this.txtStatus.Size = new Size(387, 207);
            this.txtStatus.TabIndex = 0;
            
            this.lblStatus.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Left));
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new Point(8, 5);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new Size(107, 13);
            this.lblStatus.TabIndex = 1;
            this.lblStatus.Text = "Статус обновления:";
            
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(397, 233);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.txtStatus);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new Size(413, 271);
            this.MinimumSize = new Size(413, 271);
            this.Name = "NotyficationForm";
            this.Padding = new Padding(5);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Updater";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        
    }
}
