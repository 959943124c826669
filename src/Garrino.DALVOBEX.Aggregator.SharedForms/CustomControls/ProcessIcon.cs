/*
 * A picture box that shows the process image from the project resources at a fixed 18 by 23 pixel
 * size.
 */
using Garrino.DALVOBEX.Aggregator.SharedForms.Properties;

namespace Garrino.DALVOBEX.Aggregator.SharedForms.CustomControls
{
    public partial class ProcessIcon : System.Windows.Forms.PictureBox
    {
        public ProcessIcon()
        {
            InitializeComponent();
            this.Image = Resources.process;
            this.InitialImage = Resources.process;
            this.Size = new System.Drawing.Size(18, 23);
        }
    }
}
