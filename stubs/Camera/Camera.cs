// Stand-in for the camera, a device that is not here: a picture is a blank placeholder.
using System.Drawing;
using System.Drawing.Imaging;

namespace CameraDevice
{
    public static class Camera
    {
        /// <summary>
        /// Saves a blank placeholder picture (JPEG) to fileName.
        /// </summary>
        public static void TakePicture(string fileName)
        {
            using (Bitmap picture = new Bitmap(320, 240))
            {
                using (Graphics graphics = Graphics.FromImage(picture))
                {
                    graphics.Clear(Color.Gray);
                }
                picture.Save(fileName, ImageFormat.Jpeg);
            }
        }
    }
}
