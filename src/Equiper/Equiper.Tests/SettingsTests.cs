/*
 * Checks how Form1 loads, shows and saves its settings, how its window behaves when closed, and
 * which stream heads Extension.IsImage accepts. The first test compares what Form1 showed at load,
 * captured by the fixture, with the values the fixture saved, then edits controls on Form1's
 * thread, saves and reloads the stored settings to see what was written. It ends by opening and
 * closing the window and calling the closing handler with a shutdown reason, leaving Form1 open
 * for the other tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Equiper.Tests
{
    [Collection("Form1")]
    public class SettingsTests
    {
        private readonly Form1Fixture app;

        public SettingsTests(Form1Fixture app)
        {
            this.app = app;
        }

        [Fact]
        public void SavedSettingsAreLoadedAndChangesWrittenBack()
        {
            // the caption was cleared before: it stays empty instead of returning to the default address
            Assert.Equal(string.Join("|", app.GameDir, app.OutDir, "100", false, "0.7", "", "35"), app.Loaded);

            var save = app.Get<Button>("btnSave");
            // Set false in memory only; after the save and reload it must stay false for a
            // non-empty caption, and below it must turn true for an empty one.
            Properties.Settings.Default.flagTextChanged = false;
            app.Ui(() =>
            {
                app.Get<TextBox>("eText").Text = "Гильдия";
                app.Get<TrackBar>("trackScale").Value = 90;
                app.Get<TextBox>("eMainTreshhold").Text = "0.6";
                // Editing enables Save, and the click disables it again.
                Assert.True(save.Enabled);
                save.PerformClick();
                Assert.False(save.Enabled);
            });
            // Reload discards in-memory values, so the asserts read what the save stored.
            Properties.Settings.Default.Reload();
            Assert.Equal("Гильдия", Properties.Settings.Default.eText);
            Assert.Equal(90, Properties.Settings.Default.trackScale);
            Assert.Equal(0.6, Properties.Settings.Default.mainTreshhold);
            Assert.False(Properties.Settings.Default.flagTextChanged);

            app.Ui(() =>
            {
                app.Get<TextBox>("eText").Text = "";
                app.Get<TrackBar>("trackScale").Value = 100;
                app.Get<TextBox>("eMainTreshhold").Text = "0.7";
                save.PerformClick();
            });
            Properties.Settings.Default.Reload();
            Assert.Equal("", Properties.Settings.Default.eText);
            Assert.True(Properties.Settings.Default.flagTextChanged);

            // "Настройки" in the tray shows the window with what is typed and not saved yet; closing it hides it,
            // a shutdown of the system closes it
            app.Ui(() => app.Get<TextBox>("eText").Text = "не сохранено");
            // the click recreates the window under Mono: the test goes on once the click is over
            var shown = new ManualResetEvent(false);
            // BeginInvoke leaves the test thread free while the click runs; the event tells that
            // the click has finished.
            app.Form.BeginInvoke((Action)(() =>
            {
                app.Get<ToolStripMenuItem>("ShowToolStripMenuItem").PerformClick();
                shown.Set();
            }));
            Assert.True(shown.WaitOne(30000), "timed out waiting for the settings window");
            Assert.True(app.Form.Visible);
            var shutdown = new FormClosingEventArgs(CloseReason.WindowsShutDown, false);
            app.Ui(() =>
            {
                Assert.Equal("не сохранено", app.Get<TextBox>("eText").Text);
                // Closing the window by hand only hides Form1.
                app.Form.Close();
                Assert.False(app.Form.Visible);
                // The handler is called directly, so the form is not really closed and stays in
                // OpenForms for the rest of the collection; it must not cancel.
                typeof(Form1).GetMethod("Form1_FormClosing", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(app.Form, new object[] { app.Form, shutdown });
                app.Get<TextBox>("eText").Text = "";
            });
            Assert.False(shutdown.Cancel);
            Assert.Contains(app.Form, Application.OpenForms.Cast<Form>());
        }

        [Fact]
        public void IsImageKnowsPngJpegAndBmpHeads()
        {
            // Each array is a short head that IsImage is expected to accept.
            byte[][] images =
            {
                new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0 },
                new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 0, 0x10 },
                new byte[] { 0x42, 0x4D, 0x36, 0, 0, 0 },
            };
            foreach (var image in images)
            {
                Assert.True(Extension.IsImage(new MemoryStream(image)));
            }
            // Plain text is refused, and so is a single byte that matches only the start of the
            // first head.
            Assert.False(Extension.IsImage(new MemoryStream(Encoding.UTF8.GetBytes("screenshot.txt"))));
            Assert.False(Extension.IsImage(new MemoryStream(new byte[] { 0x89 })));
        }
    }
}
