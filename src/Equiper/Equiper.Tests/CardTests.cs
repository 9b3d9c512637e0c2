/*
 * Drives Form1's screenshot mode end to end by dropping synthetic screenshots into the watched
 * game folder and polling the card that Form1 writes to screen.png in the output folder. A colored
 * square drawn into each screenshot lands at a known spot of the card, so the card's pixel at
 * 210,160 tells which screenshot produced it. Settings are changed on Form1's thread through
 * app.Ui and put back in finally, because the one Form1 is shared with the other test classes.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Equiper.Tests
{
    [Collection("Form1")]
    public class CardTests
    {
        private readonly Form1Fixture app;

        public CardTests(Form1Fixture app)
        {
            this.app = app;
        }

        /// <summary>
        /// Reads the whole file in one call, so the Bitmap holds no handle on it while Form1 may
        /// rewrite it; every card must be 390 by 390.
        /// </summary>
        private static Color Pixel(string file, int x, int y)
        {
            using (var card = new Bitmap(new MemoryStream(File.ReadAllBytes(file))))
            {
                Assert.Equal(new Size(390, 390), card.Size);
                return card.GetPixel(x, y);
            }
        }

        /// <summary>
        /// Sums the absolute differences of the three channels and ignores alpha: 255,0,0 against
        /// 240,10,0 gives 25, which is near, since the limit is 30.
        /// </summary>
        private static bool Near(Color a, Color b)
        {
            return System.Math.Abs(a.R - b.R) + System.Math.Abs(a.G - b.G) + System.Math.Abs(a.B - b.B) < 30;
        }

        /// <summary>
        /// A missing or half-written screen.png throws IOException or ArgumentException, so polling
        /// sees false and tries again.
        /// </summary>
        private bool CardShows(Color marker)
        {
            try
            {
                return Near(Pixel(Path.Combine(app.OutDir, "screen.png"), 210, 160), marker);
            }
            catch (IOException) { return false; }
            catch (System.ArgumentException) { return false; }
        }

        [Fact]
        public void ScreenshotGivesCardAndKeepsThePreviousOne()
        {
            string screen = Path.Combine(app.OutDir, "screen.png");
            app.Ui(() =>
            {
                app.Get<ToolStripMenuItem>("screenshotToolStripMenuItem").PerformClick();
                app.Get<CheckBox>("isHistory").Checked = true;
                app.Get<TextBox>("eText").Text = "Equiper test";
            });
            try
            {
                app.Drop(Form1Fixture.Screenshot(40, marker: Color.Red), "card1.png");
                Form1Fixture.WaitFor(() => CardShows(Color.Red), "the first card");

                app.Drop(Form1Fixture.Screenshot(40, marker: Color.Blue), "card2.png");
                Form1Fixture.WaitFor(() => CardShows(Color.Blue), "the second card");
                // the counter saved in the settings numbers the kept card
                Assert.True(Near(Pixel(Path.Combine(app.OutDir, "screen5.png"), 210, 160), Color.Red));

                // the caption, bottom left
                using (var card = new Bitmap(screen))
                {
                    // Looks for a light cyan pixel in the bottom 18 rows, 372 to 389, of the first
                    // 100 columns.
                    Assert.Contains(Enumerable.Range(0, 100).SelectMany(x => Enumerable.Range(372, 18).Select(y => card.GetPixel(x, y))), c => Near(c, Color.LightCyan));
                }

                // no equipment window: no card, and in debug mode the score in the message
                File.Delete(screen);
                var tray = app.Get<NotifyIcon>("notifyIcon1");
                app.Ui(() => app.Get<CheckBox>("isDebugModeOn").Checked = true);
                app.Drop(Form1Fixture.Screenshot(40, windows: false), "card3.png");
                Form1Fixture.WaitFor(() => tray.BalloonTipText.Contains("СНАРЯЖЕНИЕ"), "the message");
                Assert.Contains("Debug(", tray.BalloonTipText);
                Assert.False(File.Exists(screen));
            }
            finally
            {
                app.Ui(() =>
                {
                    app.Get<CheckBox>("isDebugModeOn").Checked = false;
                    app.Get<TextBox>("eText").Text = "";
                });
            }
        }
    }
}
