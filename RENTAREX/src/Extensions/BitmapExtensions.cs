/*
 * Maps raw 16-bit pixel values through a Window into a locked bitmap's bytes, one scan line per
 * parallel task.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading.Tasks;

namespace RENTAREX.Extensions
{
    public static class BitmapExtensions
    {
        /// <summary>
        /// Does nothing for empty data. Otherwise rawPixelData must hold at least width*height
        /// values, row-major. Lines can run in parallel because each writes only its own stride of
        /// bytes.
        /// </summary>
        public static void ApplyWindow(this Bitmap bitmap, Window window, ushort[] rawPixelData, byte opacity)
        {
            //only run if data exists
            if (rawPixelData.Length > 0)
            {
                BitmapData data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadWrite, bitmap.PixelFormat);
                Windower windower = new Windower(data, rawPixelData, window, opacity);
                Parallel.For(0, data.Height, windower.ApplyToSingleLine);
                bitmap.UnlockBits(data);
            }
        }

        private class Windower
        {
            private int stride;
            private int width;
            private Window window;
            private ushort[] RawPixelData;
            private unsafe byte* PtrFirstBitmapPixel;
            private byte opacity;
            public unsafe Windower(BitmapData bitmapData, ushort[] rawPixelData, Window window, byte opacity)
            {
                PtrFirstBitmapPixel = (byte*)bitmapData.Scan0;
                RawPixelData = rawPixelData;
                this.window = window;
                width = bitmapData.Width;
                stride = bitmapData.Stride;
                this.opacity = opacity;
            }
            public unsafe void ApplyToSingleLine(int line)
            {
                //always Bgra32 and stride % width == 0
                int bytesPerPixel = stride / width;
                // rawPixelLine indexes the raw data, which has no row padding, while i indexes the
                // bitmap by stride.
                int rawPixelLine = line * width;
                // At 4 bytes per pixel, each pixel gets the windowed grey in its first three bytes
                // (blue, green, red in Bgra order) and opacity in the fourth as alpha. Pixel p/4
                // of the line reads raw value line*width + p/4.
                for (int i = line * stride, p = 0; p < width * bytesPerPixel; p += bytesPerPixel)
                {
                    byte calculated = (byte)window.Calculate(RawPixelData[rawPixelLine + p / bytesPerPixel]);
                    PtrFirstBitmapPixel[i + p + 0] = calculated;
                    PtrFirstBitmapPixel[i + p + 1] = calculated;
                    PtrFirstBitmapPixel[i + p + 2] = calculated;
                    PtrFirstBitmapPixel[i + p + 3] = opacity;
                }
            }
        }
    }
}
