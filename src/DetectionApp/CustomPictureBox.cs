/*
 * Picture box that loads its image from FileName at the first paint with no image set.
 */
using System.Windows.Forms;
using System.Drawing;

namespace DetectionApp
{
    class CustomPictureBox : PictureBox
    {
        public string FileName { get; set; }

        protected override void OnPaint(PaintEventArgs pe)
        {
            if (Image == null)
                Image = Image.FromFile(FileName);

            base.OnPaint(pe);
        }
    }
}
