// Stand-in for the Tesseract .NET wrapper, which no registry here serves: only the members that Equiper's Form1 calls.
// The work is done by Debian's libtesseract5 through its C API (libtesseract.so.5).
// Tesseract 5 has no cube engine and Debian's eng.traineddata holds only the LSTM model,
// so EngineMode.TesseractAndCube is run with the default engine mode.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Text;

namespace Tesseract
{
    public enum EngineMode { TesseractAndCube = 2 }

    public enum PageSegMode { SingleWord = 8 }

    internal static class NativeMethods
    {
        const string Lib = "libtesseract.so.5";
        public const int DefaultEngineMode = 3;

        [DllImport(Lib)] public static extern IntPtr TessBaseAPICreate();
        [DllImport(Lib)] public static extern int TessBaseAPIInit2(IntPtr handle, string datapath, string language, int oem);
        [DllImport(Lib)] public static extern int TessBaseAPISetVariable(IntPtr handle, string name, string value);
        [DllImport(Lib)] public static extern void TessBaseAPISetPageSegMode(IntPtr handle, int mode);
        [DllImport(Lib)] public static extern void TessBaseAPISetImage(IntPtr handle, byte[] imagedata, int width, int height, int bytesPerPixel, int bytesPerLine);
        [DllImport(Lib)] public static extern IntPtr TessBaseAPIGetUTF8Text(IntPtr handle);
        [DllImport(Lib)] public static extern void TessDeleteText(IntPtr text);
        [DllImport(Lib)] public static extern void TessBaseAPIClear(IntPtr handle);
        [DllImport(Lib)] public static extern void TessBaseAPIEnd(IntPtr handle);
        [DllImport(Lib)] public static extern void TessBaseAPIDelete(IntPtr handle);
    }

    public class TesseractEngine : IDisposable
    {
        private IntPtr handle = NativeMethods.TessBaseAPICreate();

        public TesseractEngine(string datapath, string language, EngineMode engineMode)
        {
            // Failure raises InvalidOperationException here, while the wrapper throws its own
            // TesseractException.
            if (NativeMethods.TessBaseAPIInit2(handle, datapath, language, NativeMethods.DefaultEngineMode) != 0)
            {
                Dispose();
                throw new InvalidOperationException("Failed to initialise tesseract engine from " + datapath + " (" + language + ")");
            }
        }

        public bool SetVariable(string name, string value)
        {
            return NativeMethods.TessBaseAPISetVariable(handle, name, value) != 0;
        }

        /// <summary>
        /// Unlike the wrapper, which throws when an earlier Page has not been disposed, this stub
        /// has no such check. It sets the new image on the engine directly, and every Page it
        /// returns shares the engine handle.
        /// </summary>
        public Page Process(Bitmap image, PageSegMode pageSegMode)
        {
            NativeMethods.TessBaseAPISetPageSegMode(handle, (int)pageSegMode);

            // the image goes to tesseract as 8-bit grey, one byte a pixel
            var bd = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
            var row = new byte[image.Width * 3];
            var grey = new byte[image.Width * image.Height];
            for (int y = 0; y < image.Height; y++)
            {
                Marshal.Copy(bd.Scan0 + y * bd.Stride, row, 0, row.Length);
                for (int x = 0; x < image.Width; x++)
                {
                    grey[y * image.Width + x] = (byte)((row[x * 3] + row[x * 3 + 1] + row[x * 3 + 2]) / 3);
                }
            }
            image.UnlockBits(bd);

            NativeMethods.TessBaseAPISetImage(handle, grey, image.Width, image.Height, 1, image.Width);
            return new Page(handle);
        }

        public void Dispose()
        {
            if (handle != IntPtr.Zero)
            {
                NativeMethods.TessBaseAPIEnd(handle);
                NativeMethods.TessBaseAPIDelete(handle);
                handle = IntPtr.Zero;
            }
        }
    }

    public class Page : IDisposable
    {
        private readonly IntPtr handle;

        internal Page(IntPtr handle)
        {
            this.handle = handle;
        }

        public string GetText()
        {
            IntPtr text = NativeMethods.TessBaseAPIGetUTF8Text(handle);
            if (text == IntPtr.Zero)
            {
                return "";
            }
            int length = 0;
            while (Marshal.ReadByte(text, length) != 0)
            {
                length++;
            }
            var bytes = new byte[length];
            Marshal.Copy(text, bytes, 0, length);
            NativeMethods.TessDeleteText(text);
            return Encoding.UTF8.GetString(bytes);
        }

        public void Dispose()
        {
            NativeMethods.TessBaseAPIClear(handle);
        }
    }
}
