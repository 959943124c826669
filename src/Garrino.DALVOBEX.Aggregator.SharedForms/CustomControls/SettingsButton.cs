/*
 * A 27x27 WinForms button that shows an embedded resource image instead of text. The constructor
 * sets the image, size and transparent background, while overrides hide Text, BackgroundImage and
 * the size limits from the designer and return fixed values whatever is assigned.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Garrino.DALVOBEX.Aggregator.SharedForms.CustomControls
{
	public sealed class SettingsButton : Button
	{
		#region Fields

		private IContainer components = null;
		private readonly Size buttonSize = new Size(27, 27);

		#endregion

		#region Ctors

		public SettingsButton()
		{
			this.InitializeComponent();
			this.BackColor = Color.Transparent;
			this.Image = DALVOBEX.Aggregator.SharedForms.Properties.Resources.sh_s;
			this.Size = buttonSize;
			this.UseVisualStyleBackColor = false;
		}

		#endregion

		#region Public

		[Browsable(false)]
		public override string Text
		{
			// Reads are always empty, so the "..." that InitializeComponent assigns is stored in
			// the base but never returned here.
			get { return "";}
			set { base.Text = value;}
		}

		[Browsable(false)]
		public override Image BackgroundImage
		{
			get{ return global::Garrino.DALVOBEX.Aggregator.SharedForms.Properties.Resources.sh_s;}
			set{ base.BackgroundImage = value;}
		}

		[Browsable(false)]
		public override Size MaximumSize
		{
			// Reads ignore whatever the setter stored and always report 27x27, as MinimumSize does
			// below.
			get{ return buttonSize;}
			set{ base.MaximumSize = value;}
		}

		[Browsable(false)]
		public override Size MinimumSize
		{
			get{ return buttonSize;}
			set{ base.MinimumSize = value;}
		}

		#endregion

		#region Protected

		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Private

		private void InitializeComponent()
		{
			this.SuspendLayout();
			Text = "...";
			this.ResumeLayout(false);
		}

		#endregion
	}
}
