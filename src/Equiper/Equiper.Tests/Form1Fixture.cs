/*
 * Starts one Form1 for the xUnit collection named Form1 and gives its tests the means to drive it:
 * settings saved before the form loads, fields read by reflection, actions run on the form's
 * thread, polling with a timeout, and synthetic 1920 by 1080 game screenshots built from the gfx
 * templates and written into the game folder. Every test class in the collection gets this single
 * instance, so a setting or checkbox changed by one test is seen by the next.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Equiper.Tests
{
    /// <summary>
    /// Every class marked with this collection name shares one Form1Fixture, and xUnit runs those
    /// classes one after another.
    /// </summary>
    [CollectionDefinition("Form1")]
    public class Form1Collection : ICollectionFixture<Form1Fixture> { }

    // Equiper as Program.Main starts it: Form1 in Application.Run on a thread of its own, which keeps pumping messages.
    // Form1 takes a named mutex when it loads, so the test process starts it once.
    public class Form1Fixture
    {
        /// <summary>
        /// Light fills the experience bar and the digits; Dark is the background of every
        /// screenshot.
        /// </summary>
        public static readonly Color Light = Color.FromArgb(230, 220, 190);
        public static readonly Color Dark = Color.FromArgb(24, 26, 28);
        /// <summary>
        /// Mark is where the percent template goes; Equip is where the equipment template goes, and
        /// the card position follows from it.
        /// </summary>
        public static readonly Point Mark = new Point(60, 60);
        public static readonly Point Equip = new Point(300, 200);

        public readonly Form1 Form;
        public string Loaded;
        /// <summary>
        /// Fresh folders under the temp path, made unique for each run by a Guid.
        /// </summary>
        public readonly string GameDir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "equiper-game-" + Guid.NewGuid())).FullName;
        public readonly string OutDir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "equiper-out-" + Guid.NewGuid())).FullName;

        public Form1Fixture()
        {
            // Relative paths such as gfx/percent.png resolve against the test binaries' folder.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);

            // Saved before Form1 exists, so its Load reads these values; Counter 5 makes the first
            // kept card screen5.png.
            var settings = Properties.Settings.Default;
            settings.eScreenshots = GameDir;
            settings.ePath = OutDir;
            settings.trackScale = 100;
            settings.eText = "";
            settings.flagTextChanged = true;
            settings.Counter = 5;
            settings.isHistory = true;
            settings.isManualPercent = false;
            settings.isPercentOCR = false;
            settings.isDeleteGameScreens = false;
            settings.isPercentLine = true;
            settings.mainTreshhold = 0.7;
            settings.Save();

            // Form1 runs on an STA thread, as WinForms needs, marked background so it does not
            // keep the process alive; the constructor returns only after Load has run and Loaded
            // is set.
            var loaded = new ManualResetEvent(false);
            var thread = new Thread(() =>
            {
                var form = new Form1();
                form.Load += (s, e) =>
                {
                    // what the settings window shows right after the start
                    Loaded = string.Join("|", Field<TextBox>(form, "eScreenshots").Text, Field<TextBox>(form, "ePath").Text, Field<Label>(form, "lScale").Text,
                        Field<CheckBox>(form, "isManualPercent").Checked, Field<TextBox>(form, "eMainTreshhold").Text, Field<TextBox>(form, "eText").Text, Field<Label>(form, "lTextLeft").Text);
                    loaded.Set();
                };
                Application.Run(form);
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            loaded.WaitOne();
            Form = (Form1)Application.OpenForms["Form1"];
        }

        public T Get<T>(string name)
        {
            return Field<T>(Form, name);
        }

        public static T Field<T>(object owner, string name)
        {
            // Finds public or non-public instance fields of the owner's runtime type; a wrong name
            // makes GetField return null and this line throw NullReferenceException, and a wrong T
            // throws InvalidCastException.
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(owner);
        }

        public void Ui(Action action)
        {
            // Control.Invoke blocks until the action has run on Form1's thread and rethrows its
            // exception, so asserts inside still fail the test.
            Form.Invoke(action);
        }

        public static void WaitFor(Func<bool> condition, string what)
        {
            // Polls every 100 ms and fails the test after 30 seconds; the condition runs on the
            // test thread.
            var until = DateTime.Now.AddSeconds(30);
            while (!condition())
            {
                Assert.True(DateTime.Now < until, "timed out waiting for " + what);
                Thread.Sleep(100);
            }
        }

        // A screenshot as the game saves it: the exp bar in row 2, the level percent mark and its digits,
        // and, where asked for, the equipment, inventory and character-info windows.
        public static Bitmap Screenshot(double expBar, bool windows = true, string digits = null, Color? marker = null)
        {
            var bmp = new Bitmap(1920, 1080, PixelFormat.Format24bppRgb);
            using (var g = Graphics.FromImage(bmp))
            {
                g.Clear(Dark);
                using (var light = new SolidBrush(Light))
                {
                    // The bar spans rows 0 to 3 and is 5 + expBar * 19.2 pixels wide, cut to an
                    // int: 40 gives 773, 45 gives 869.
                    g.FillRectangle(light, 0, 0, (int)(5 + expBar * bmp.Width / 100), 4);
                    if (digits != null)
                    {
                        // One bit per pixel keeps the digits in the Light color alone, with no
                        // blended edges; they start at 17,58.
                        g.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;
                        g.DrawString(digits, new Font("DejaVu Sans", 11, GraphicsUnit.Pixel), light, Mark.X - 43, Mark.Y - 2);
                    }
                }
                Paste(g, "percent", Mark);
                if (windows)
                {
                    Paste(g, "equip", Equip);
                    Paste(g, "inventory", new Point(1500, 150));
                    Paste(g, "info", new Point(800, 300));
                }
                // The square covers 375,386 to 394,405 of the screenshot, so the card's pixel
                // 210,160 is its center.
                if (marker != null)
                {
                    // lands at 200,150 of the card: the outer block starts 125 left of and 36 below the equipment title
                    g.FillRectangle(new SolidBrush(marker.Value), Equip.X - 125 + 200, Equip.Y + 36 + 150, 20, 20);
                }
            }
            return bmp;
        }

        private static void Paste(Graphics g, string template, Point at)
        {
            // The template is drawn at its own size with its top left corner at the given point.
            using (var image = Image.FromFile(Path.Combine("gfx", template + ".png")))
            {
                g.DrawImage(image, new Rectangle(at, image.Size));
            }
        }

        // one write, as the game saves a screenshot: the folder watcher sees it once
        public string Drop(Bitmap screenshot, string name)
        {
            // The PNG is encoded in memory first, so the game folder gets the file in a single
            // write.
            var data = new MemoryStream();
            screenshot.Save(data, ImageFormat.Png);
            string file = Path.Combine(GameDir, name);
            File.WriteAllBytes(file, data.ToArray());
            return file;
        }
    }
}
