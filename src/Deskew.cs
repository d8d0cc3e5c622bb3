using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Cydebex.Interop
{
    /// <summary>
    /// Finds how far a page's lines of text are turned: the angle, in degrees, whose rows of dark
    /// pixels line up best (the sharpest horizontal projection).
    /// </summary>
    public class Deskew
    {
        private const double MaxAngle = 15;
        private const double Step = 0.1;
        private const int MaxWidth = 800;

        /// <summary>
        /// A positive angle means the page is turned clockwise; Rotate(-angle) straightens it.
        /// </summary>
        public double GetAngle(Bitmap bitmap)
        {
            var points = DarkPoints(bitmap, out var height);
            var best = 0d;
            var bestScore = double.MinValue;
            for (var angle = -MaxAngle; angle <= MaxAngle + Step / 2; angle += Step)
            {
                var radians = angle * Math.PI / 180;
                double sin = Math.Sin(radians), cos = Math.Cos(radians);
                var offset = (int)(points.Count > 0 ? MaxWidth + height : 0);
                var rows = new int[2 * offset + 1];
                foreach (var (x, y) in points)
                    rows[(int)Math.Round(y * cos - x * sin) + offset]++;
                double score = 0;
                foreach (var row in rows) score += (double)row * row;
                if (score > bestScore)
                {
                    bestScore = score;
                    best = angle;
                }
            }
            return Math.Round(best, 1);
        }

        /// <summary>
        /// The dark pixels of the page, scaled down to at most MaxWidth columns.
        /// </summary>
        private static List<(int x, int y)> DarkPoints(Bitmap bitmap, out int height)
        {
            var scale = Math.Min(1.0, (double)MaxWidth / bitmap.Width);
            using (var small = new Bitmap(Math.Max(1, (int)(bitmap.Width * scale)), Math.Max(1, (int)(bitmap.Height * scale)), PixelFormat.Format32bppArgb))
            {
                using (var graphics = Graphics.FromImage(small))
                    graphics.DrawImage(bitmap, 0, 0, small.Width, small.Height);

                var data = small.LockBits(new Rectangle(0, 0, small.Width, small.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                var pixels = new int[small.Width * small.Height];
                for (var y = 0; y < small.Height; y++)
                    Marshal.Copy(data.Scan0 + y * data.Stride, pixels, y * small.Width, small.Width);
                small.UnlockBits(data);

                var points = new List<(int, int)>();
                for (var i = 0; i < pixels.Length; i++)
                {
                    var color = Color.FromArgb(pixels[i]);
                    if (color.A > 0 && color.GetBrightness() < 0.5f)
                        points.Add((i % small.Width, i / small.Width));
                }
                height = small.Height;
                return points;
            }
        }
    }
}
