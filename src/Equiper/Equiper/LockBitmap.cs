/*
 * Gives fast access to a Bitmap's pixels through a managed byte array instead of GDI+ calls for
 * each pixel. LockBits must run before GetPixel or SetPixel, and UnlockBits after them to copy
 * changes back and release the lock. Between the two calls the source Bitmap stays locked.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Equiper
{
    // Быстрый доступ к пикселям 24- и 32-битного Bitmap: LockBits копирует их в массив, UnlockBits пишет обратно
    public class LockBitmap
    {
        private readonly Bitmap source;
        private BitmapData bitmapData;
        private byte[] pixels;
        private int depth;

        public int Width { get; private set; }
        public int Height { get; private set; }

        public LockBitmap(Bitmap source)
        {
            this.source = source;
        }

        public void LockBits()
        {
            Width = source.Width;
            Height = source.Height;
            // depth is bytes per pixel. Any format that is not 32 bits is locked as 24bpp RGB, so
            // GDI+ converts it to that format.
            depth = Image.GetPixelFormatSize(source.PixelFormat) == 32 ? 4 : 3;
            bitmapData = source.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.ReadWrite,
                depth == 4 ? source.PixelFormat : PixelFormat.Format24bppRgb);
            // Rows are padded, so Stride can exceed Width * depth, and offsets use Stride for that
            // reason.
            pixels = new byte[bitmapData.Stride * Height];
            Marshal.Copy(bitmapData.Scan0, pixels, 0, pixels.Length);
        }

        public void UnlockBits()
        {
            Marshal.Copy(pixels, 0, bitmapData.Scan0, pixels.Length);
            source.UnlockBits(bitmapData);
        }

        public Color GetPixel(int x, int y)
        {
            // Example: with Stride 300 and depth 3, pixel (2, 1) starts at 306. Its bytes are
            // stored B, G, R and then A.
            int i = y * bitmapData.Stride + x * depth;
            // 24-bit data has no alpha channel, so those pixels read as opaque.
            int a = depth == 4 ? pixels[i + 3] : 255;
            return Color.FromArgb(a, pixels[i + 2], pixels[i + 1], pixels[i]);
        }

        public void SetPixel(int x, int y, Color color)
        {
            int i = y * bitmapData.Stride + x * depth;
            pixels[i] = color.B;
            pixels[i + 1] = color.G;
            pixels[i + 2] = color.R;
            if (depth == 4)
            {
                pixels[i + 3] = color.A;
            }
        }
    }
}
