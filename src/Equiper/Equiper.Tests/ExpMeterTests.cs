/*
 * Tests Form1's experience meter mode: screenshots with a bar of a given length, and optionally
 * drawn digits, are dropped into the game folder, and the tests wait on the tray balloon text, the
 * meter window's labels or Form1's lastExp field. ExpMode first switches the mode and resets the
 * meter on Form1's thread, then picks how the percent is found: from the bar, typed by hand in a
 * FormExp dialog, or read by OCR. Each test puts back the checkboxes it changed, since Form1 is
 * shared by the whole collection.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace Equiper.Tests
{
    [Collection("Form1")]
    public class ExpMeterTests
    {
        private readonly Form1Fixture app;
        private readonly NotifyIcon tray;

        public ExpMeterTests(Form1Fixture app)
        {
            this.app = app;
            this.tray = app.Get<NotifyIcon>("notifyIcon1");
        }

        // the mode "Экспометр" from its menu item, the meter reset, and the ways to get the percent
        private void ExpMode(bool manual, bool ocr)
        {
            app.Ui(() =>
            {
                app.Get<ToolStripMenuItem>("expToolStripMenuItem").PerformClick();
                app.Get<ToolStripMenuItem>("resetToolStripMenuItem").PerformClick();
                app.Get<CheckBox>("isManualPercent").Checked = manual;
                app.Get<CheckBox>("isPercentOCR").Checked = ocr;
            });
        }

        /// <summary>
        /// Field throws when expInfo is still null, so this is called only after the meter window
        /// has been seen.
        /// </summary>
        private string Shown(string label)
        {
            return Form1Fixture.Field<Label>(app.Get<FormExpInfo>("expInfo"), label).Text;
        }

        [Fact]
        public void ExpBarGivesGainAndResetZeroesIt()
        {
            ExpMode(false, false);
            try
            {
                app.Drop(Form1Fixture.Screenshot(40), "exp1.png");
                Form1Fixture.WaitFor(() => tray.BalloonTipText == "Сейчас опыта: 40%", "the first percent");

                // From 40% to 45%, both the last and the total gain are expected to show +5.000%.
                app.Drop(Form1Fixture.Screenshot(45), "exp2.png");
                Form1Fixture.WaitFor(() => app.Get<FormExpInfo>("expInfo") != null && app.Get<FormExpInfo>("expInfo").Visible, "the meter window");
                Assert.Equal("Опыт: 45.000%", Shown("lPercent"));
                Assert.Contains(": +5.000% (", Shown("lLast"));
                Assert.Contains(": +5.000% (", Shown("lAll"));

                app.Ui(() => app.Get<ToolStripMenuItem>("resetToolStripMenuItem").PerformClick());
                Form1Fixture.WaitFor(() => Shown("lPercent") == "Опыт: 0.000%", "the reset");
                Assert.Equal("За 00:00:00: +0.000% (0.000% в час)", Shown("lLast"));

                app.Ui(() => app.Get<CheckBox>("checkDeleteGameScreens").Checked = true);
                // With deletion on, the processed screenshot must vanish from the game folder;
                // Drop returns its path for that check.
                string processed = app.Drop(Form1Fixture.Screenshot(50), "exp3.png");
                Form1Fixture.WaitFor(() => !File.Exists(processed), "the game screenshot to be deleted");
            }
            finally
            {
                app.Ui(() => app.Get<CheckBox>("checkDeleteGameScreens").Checked = false);
                // the user closes the meter window
                var expInfo = app.Get<FormExpInfo>("expInfo");
                // Close runs on the meter window's own thread through its Invoke; nothing is done
                // when no window was made.
                expInfo?.Invoke((Action)expInfo.Close);
                // its thread ends before the next reset looks at it: "Сброс" would wait on a window that no longer pumps
                Form1Fixture.WaitFor(() => app.Get<Task>("expInfoUIThread")?.IsCompleted != false, "the meter window's thread");
            }
        }

        [Fact]
        public void ManualCorrectionGivesTheTypedPercent()
        {
            ExpMode(true, false);
            // Cleared so the later check proves that FormExp stored a position.
            Properties.Settings.Default.FormExpLocation = Point.Empty;

            foreach (string typed in new[] { "не число", "41,5" })
            {
                // the watcher reports the same written screenshot twice: it is taken once, so one dialog
                string written = Path.GetTempFileName(), file = Path.Combine(app.GameDir, "manual" + typed.Length + ".png");
                // The file is written in the temp folder and moved in whole, then its write time
                // is set twice 200 ms apart, so the watcher reports it more than once; the test
                // still expects a single FormExp.
                Form1Fixture.Screenshot(40).Save(written, ImageFormat.Png);
                File.SetLastWriteTime(written, new DateTime(2026, 12, 1));
                File.Move(written, file);
                File.SetLastWriteTime(file, new DateTime(2026, 12, 1));
                Thread.Sleep(200);
                File.SetLastWriteTime(file, new DateTime(2026, 12, 1));
                FormExp dialog = null;
                Form1Fixture.WaitFor(() => (dialog = Application.OpenForms.OfType<FormExp>().FirstOrDefault()) != null, "FormExp");
                // The dialog's controls are read and clicked on the dialog's own thread through
                // its Invoke; the box comes filled with 40, the bar's percent.
                dialog.Invoke((Action)(() =>
                {
                    Assert.NotNull(Form1Fixture.Field<PictureBox>(dialog, "pbPercent").Image);
                    var box = Form1Fixture.Field<TextBox>(dialog, "ePercent");
                    Assert.Equal("40", box.Text);
                    box.Text = typed;
                    Form1Fixture.Field<Button>(dialog, "btnOk").PerformClick();
                }));
                Form1Fixture.WaitFor(() => !Application.OpenForms.OfType<FormExp>().Any(), "FormExp to close");
                // Two more seconds give a second dialog for the same file time to open, which the
                // next line rules out.
                Thread.Sleep(2000);
                Assert.Empty(Application.OpenForms.OfType<FormExp>());
            }
            // what is not a number was passed over: 41.5 is the first percent noted
            Form1Fixture.WaitFor(() => tray.BalloonTipText == "Сейчас опыта: " + 41.5 + "%", "the typed percent");
            Assert.Equal(41.5, app.Get<double>("lastExp"));
            Assert.NotEqual(Point.Empty, Properties.Settings.Default.FormExpLocation);

            Properties.Settings.Default.FormExpInfoLocation = new Point(70, 80);
            app.Ui(() =>
            {
                app.Get<TabControl>("tabOptions").SelectedTab = app.Get<TabPage>("tabOtherOptions");
                app.Get<Button>("bntResetFormsPosition").PerformClick();
            });
            // Reload discards values that were not saved, so the empty points prove the button
            // saved them.
            Properties.Settings.Default.Reload();
            Assert.Equal(Point.Empty, Properties.Settings.Default.FormExpLocation);
            Assert.Equal(Point.Empty, Properties.Settings.Default.FormExpInfoLocation);
        }

        [Fact]
        public void OcrReadsTheLevelPercentDigits()
        {
            ExpMode(false, true);
            try
            {
                // The digits are drawn left of the percent mark without anti-aliasing; lastExp
                // must reach 12.345 to within 1e-9.
                app.Drop(Form1Fixture.Screenshot(40, digits: "12.345"), "ocr.png");
                Form1Fixture.WaitFor(() => Math.Abs(app.Get<double>("lastExp") - 12.345) < 1e-9, "the percent read by OCR");
            }
            finally
            {
                app.Ui(() => app.Get<CheckBox>("isPercentOCR").Checked = false);
            }
        }
    }
}
