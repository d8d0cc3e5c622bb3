using System.Drawing;
using System.Drawing.Drawing2D;

namespace Cydebex.Interop.Extensions
{
    public static class BitmapExtensions
    {
        /// <summary>
        /// A new bitmap of the same size with the image turned clockwise by angle degrees about
        /// its centre; the corners left bare are white.
        /// </summary>
        public static Bitmap Rotate(this Bitmap bitmap, double angle)
        {
            var rotated = new Bitmap(bitmap.Width, bitmap.Height);
            using (var graphics = Graphics.FromImage(rotated))
            {
                graphics.Clear(Color.White);
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.TranslateTransform(bitmap.Width / 2f, bitmap.Height / 2f);
                graphics.RotateTransform((float)angle);
                graphics.TranslateTransform(-bitmap.Width / 2f, -bitmap.Height / 2f);
                graphics.DrawImage(bitmap, 0, 0, bitmap.Width, bitmap.Height);
            }
            return rotated;
        }
    }
}
