/*
 * A Windows Forms button fixed at 23 by 23 pixels that shows a refresh image behind a question
 * image and never shows a caption. It does this by overriding the Text, BackgroundImage,
 * MinimumSize and MaximumSize getters to return fixed values. The setters still pass values to the
 * base class.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Garrino.DALVOBEX.Aggregator.SharedForms.Properties;

namespace Garrino.DALVOBEX.Aggregator.SharedForms.CustomControls
{
    public sealed class RefreshButton : Button
    {
        /// <summary>
        /// The one size used for Size and both size bounds.
        /// </summary>
        private readonly Size _buttonSize = new Size(23, 23);

        public RefreshButton()
        {
            InitializeComponent();

            BackColor = Color.Transparent;
            Image = Resources.Question;
            BackgroundImageLayout = ImageLayout.Center;
            Size = _buttonSize;
            UseVisualStyleBackColor = false;
        }

        [Browsable(false)]
        public override string Text
        {
            get
            {
                // Always empty, so any assigned caption is stored in the base but never returned.
                return "";
            }
            set
            {
                base.Text = value;
            }
        }

        [Browsable(false)]
        public override Image BackgroundImage
        {
            get
            {
                // The getter returns the refresh image whatever the setter stored, so callers
                // cannot swap the background.
                return Resources.Refresh;
            }
            set
            {
                base.BackgroundImage = value;
            }
        }

        [Browsable(false)]
        public override Size MaximumSize
        {
            get
            {
                // Minimum and maximum both return 23 by 23, so layout cannot resize the button.
                return _buttonSize;
            }
            set
            {
                base.MaximumSize = value;
            }
        }

        [Browsable(false)]
        public override Size MinimumSize
        {
            get
            {
                return _buttonSize;
            }
            set
            {
                base.MinimumSize = value;
            }
        }

        #region Dispose

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Frees the container that InitializeComponent creates, then lets the base class release
        /// the button.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion Dispose

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        
        #endregion //Component Designer generated code

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
        }
    }
}
