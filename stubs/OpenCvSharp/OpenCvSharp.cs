// Stand-in for OpenCvSharp 2.4, which no registry here serves: only the members that Equiper's Form1 calls.
// The work is done by Debian's OpenCV 4.6 (libopencv_core.so.406, libopencv_imgproc.so.406) through its C functions;
// images are read from files or bytes, and made into a Bitmap, with System.Drawing (BGR order, as OpenCV keeps it).
// What OpenCV would refuse is refused here with a managed exception first: an OpenCV error would abort the process.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using OpenCvSharp.CPlusPlus;

namespace OpenCvSharp
{
    public enum LoadMode { Color = 1 }
    public enum Interpolation { Linear = 1 }
    public enum MatchTemplateMethod { CCoeffNormed = 5 }
    public enum ColorConversion { BgrToHsv = 40 }

    [StructLayout(LayoutKind.Sequential)]
    public struct CvScalar
    {
        public double Val0, Val1, Val2, Val3;

        public CvScalar(double v0, double v1, double v2)
        {
            Val0 = v0; Val1 = v1; Val2 = v2; Val3 = 0;
        }
    }

    internal static class NativeMethods
    {
        const string Core = "libopencv_core.so.406", ImgProc = "libopencv_imgproc.so.406";

        [DllImport(Core)] public static extern IntPtr cvCreateMat(int rows, int cols, int type);
        [DllImport(Core)] public static extern IntPtr cvCreateMatHeader(int rows, int cols, int type);
        [DllImport(Core)] public static extern void cvReleaseMat(ref IntPtr mat);
        [DllImport(Core)] public static extern IntPtr cvGetSubRect(IntPtr arr, IntPtr submat, Rect rect);
        [DllImport(Core)] public static extern void cvGetRawData(IntPtr arr, out IntPtr data, out int step, IntPtr roiSize);
        [DllImport(Core)] public static extern void cvNot(IntPtr src, IntPtr dst);
        [DllImport(Core)] public static extern void cvOr(IntPtr src1, IntPtr src2, IntPtr dst, IntPtr mask);
        [DllImport(Core)] public static extern void cvInRangeS(IntPtr src, CvScalar lower, CvScalar upper, IntPtr dst);
        [DllImport(Core)] public static extern void cvMinMaxLoc(IntPtr arr, out double minVal, out double maxVal, out CPlusPlus.Point minLoc, out CPlusPlus.Point maxLoc, IntPtr mask);
        [DllImport(ImgProc)] public static extern void cvResize(IntPtr src, IntPtr dst, int interpolation);
        [DllImport(ImgProc)] public static extern void cvMatchTemplate(IntPtr image, IntPtr templ, IntPtr result, int method);
        [DllImport(ImgProc)] public static extern void cvCvtColor(IntPtr src, IntPtr dst, int code);
    }
}

namespace OpenCvSharp.CPlusPlus
{
    public struct Size
    {
        public int Width, Height;

        public Size(int width, int height)
        {
            Width = width; Height = height;
        }

        public Size(double width, double height) : this((int)width, (int)height) { }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct Point
    {
        public int X, Y;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct Rect
    {
        public int X, Y, Width, Height;

        public Rect(int x, int y, int width, int height)
        {
            X = x; Y = y; Width = width; Height = height;
        }
    }

    public class Mat : IDisposable
    {
        internal const int Type8UC1 = 0, Type8UC3 = 16, Type32FC1 = 5;

        internal IntPtr ptr;
        internal int channels;

        public Mat() { }

        internal Mat(int rows, int cols, int type)
        {
            Create(rows, cols, type);
        }

        internal void Create(int rows, int cols, int type)
        {
            if (rows <= 0 || cols <= 0)
            {
                throw new ArgumentException("Mat size must be positive: " + cols + "x" + rows);
            }
            ptr = NativeMethods.cvCreateMat(rows, cols, type);
            Width = cols;
            Height = rows;
            channels = type == Type8UC3 ? 3 : 1;
        }

        internal int Type
        {
            get { return channels == 3 ? Type8UC3 : Type8UC1; }
        }

        /// <summary>
        /// The load mode is ignored and every file is read through System.Drawing as three-channel
        /// 8-bit BGR, while OpenCvSharp passes the mode to OpenCV's image reader.
        /// </summary>
        public Mat(string fileName, LoadMode mode)
        {
            using (var bmp = new Bitmap(fileName))
            {
                Load(bmp);
            }
        }

        /// <summary>
        /// The mode is ignored here too, and the bytes are decoded by System.Drawing instead of
        /// OpenCV's decoder.
        /// </summary>
        public static Mat FromImageData(byte[] data, LoadMode mode)
        {
            var mat = new Mat();
            using (var bmp = new Bitmap(new MemoryStream(data)))
            {
                mat.Load(bmp);
            }
            return mat;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }

        private void Load(Bitmap bmp)
        {
            Create(bmp.Height, bmp.Width, Type8UC3);
            var bd = bmp.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
            CopyRows(bd.Scan0, bd.Stride, true);
            bmp.UnlockBits(bd);
        }

        // Copies the pixel rows between this Mat and a 24-bit bitmap's memory, in either direction.
        internal void CopyRows(IntPtr bitmap, int stride, bool intoMat)
        {
            NativeMethods.cvGetRawData(ptr, out IntPtr data, out int step, IntPtr.Zero);
            var row = new byte[Width * channels];
            var rgb = new byte[Width * 3];
            for (int y = 0; y < Height; y++)
            {
                if (intoMat)
                {
                    Marshal.Copy(bitmap + y * stride, row, 0, row.Length);
                    Marshal.Copy(row, 0, data + y * step, row.Length);
                    continue;
                }
                Marshal.Copy(data + y * step, row, 0, row.Length);
                for (int i = 0; i < rgb.Length; i++)
                {
                    rgb[i] = row[channels == 3 ? i : i / 3];
                }
                Marshal.Copy(rgb, 0, bitmap + y * stride, rgb.Length);
            }
        }

        /// <summary>
        /// fx and fy are ignored and a zero size throws here, whereas OpenCV computes the output
        /// size from fx and fy when the given size is zero.
        /// </summary>
        public Mat Resize(Size size, double fx, double fy, Interpolation interpolation)
        {
            var dst = new Mat(size.Height, size.Width, Type);
            NativeMethods.cvResize(ptr, dst.ptr, (int)interpolation);
            return dst;
        }

        public Mat SubMat(Rect roi)
        {
            if (roi.X < 0 || roi.Y < 0 || roi.Width <= 0 || roi.Height <= 0 || roi.X + roi.Width > Width || roi.Y + roi.Height > Height)
            {
                throw new ArgumentOutOfRangeException("roi", "Region " + roi.X + "," + roi.Y + " " + roi.Width + "x" + roi.Height + " is not inside the image " + Width + "x" + Height);
            }
            var sub = new Mat { Width = roi.Width, Height = roi.Height, channels = channels };
            sub.ptr = NativeMethods.cvCreateMatHeader(roi.Height, roi.Width, Type);
            NativeMethods.cvGetSubRect(ptr, sub.ptr, roi);
            return sub;
        }

        public Mat MatchTemplate(Mat template, MatchTemplateMethod method)
        {
            if (template.Width > Width || template.Height > Height || template.channels != channels)
            {
                throw new ArgumentException("Template " + template.Width + "x" + template.Height + " does not fit the image " + Width + "x" + Height);
            }
            var result = new Mat(Height - template.Height + 1, Width - template.Width + 1, Type32FC1);
            NativeMethods.cvMatchTemplate(ptr, template.ptr, result.ptr, (int)method);
            return result;
        }

        public void MinMaxLoc(out double minVal, out double maxVal, out Point minLoc, out Point maxLoc)
        {
            NativeMethods.cvMinMaxLoc(ptr, out minVal, out maxVal, out minLoc, out maxLoc, IntPtr.Zero);
        }

        public Mat CvtColor(ColorConversion code)
        {
            var dst = new Mat(Height, Width, Type8UC3);
            NativeMethods.cvCvtColor(ptr, dst.ptr, (int)code);
            return dst;
        }

        public Mat InRange(CvScalar lower, CvScalar upper)
        {
            var dst = new Mat(Height, Width, Type8UC1);
            NativeMethods.cvInRangeS(ptr, lower, upper, dst.ptr);
            return dst;
        }

        public void Dispose()
        {
            if (ptr != IntPtr.Zero)
            {
                NativeMethods.cvReleaseMat(ref ptr);
            }
        }
    }

    public static class Cv2
    {
        public static void BitwiseNot(Mat src, Mat dst)
        {
            NativeMethods.cvNot(src.ptr, Prepare(src, dst).ptr);
        }

        public static void BitwiseOr(Mat src1, Mat src2, Mat dst)
        {
            if (src1.Width != src2.Width || src1.Height != src2.Height || src1.channels != src2.channels)
            {
                throw new ArgumentException("BitwiseOr needs two images of one size and type");
            }
            NativeMethods.cvOr(src1.ptr, src2.ptr, Prepare(src1, dst).ptr, IntPtr.Zero);
        }

        // An empty destination gets the size and type of the source, as OpenCV's OutputArray does.
        private static Mat Prepare(Mat src, Mat dst)
        {
            if (dst.ptr == IntPtr.Zero)
            {
                dst.Create(src.Height, src.Width, src.Type);
            }
            return dst;
        }

        /// <summary>
        /// Shows the image in a WinForms window titled winname instead of an OpenCV HighGUI window.
        /// </summary>
        public static void ImShow(string winname, Mat mat)
        {
            var form = new Form { Text = winname, ClientSize = new System.Drawing.Size(mat.Width, mat.Height) };
            form.Controls.Add(new PictureBox { Image = Extensions.BitmapConverter.ToBitmap(mat), Dock = DockStyle.Fill });
            form.Show();
        }
    }
}

namespace OpenCvSharp.Extensions
{
    public static class BitmapConverter
    {
        public static Bitmap ToBitmap(this Mat mat)
        {
            var bmp = new Bitmap(mat.Width, mat.Height, PixelFormat.Format24bppRgb);
            var bd = bmp.LockBits(new Rectangle(0, 0, mat.Width, mat.Height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            mat.CopyRows(bd.Scan0, bd.Stride, false);
            bmp.UnlockBits(bd);
            return bmp;
        }
    }
}
