using System.Drawing;
using System.Windows.Forms;

namespace Renridor.ServiceDesk.Setup
{
    /// <summary>
    ///     Class represents a label type that is transparent and can
    ///     overlay colors.
    /// </summary>
    public class LabelTransparent : Label
    {
        public enum LabelType
        {
            Header,
            SubHeaderText
        }

        /// <summary>
        ///     Constructor for instances of LabelTransparent, requires
        ///     the picture box that hosts the label, the label type to
        ///     classify this label as and its text.
        /// </summary>
        public LabelTransparent(LabelType labelType, PictureBox pictureBox, string text)
        {
            // A transparent back colour only shows the picture underneath because the label is
            // made a child of the picture box below.
            this.BackColor = Color.Transparent;
            this.ForeColor = Color.Black;
            this.Text = text;

            if (LabelType.Header == labelType)
            {
                // With AutoSize on, the header resizes to its text, so this width and height are
                // only starting values.
                this.Width = 790;
                this.Height = 22;
                this.AutoSize = true;
                this.Font = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Bold);
                this.Location = new Point(22, 9);
            }
            if (labelType == LabelType.SubHeaderText)
            {
                this.Width = 764;
                this.Height = 46;
                // AutoSize stays off so the sub-header text wraps within the fixed 764 by 46 box.
                this.AutoSize = false;
                this.Font = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Regular);
                this.Location = new Point(40, 35);
            }

            pictureBox.Controls.Add(this);
        }
    }
}
