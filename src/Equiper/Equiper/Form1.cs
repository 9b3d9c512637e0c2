/*
 * Turns game screenshots into either an experience-rate readout or a composed equipment card,
 * running from the tray. A FileSystemWatcher on the game's screenshot folder raises events that
 * OnChanged queues to pool tasks. Those tasks are serialized by workLock and passed to
 * workThreadRun. There, OpenCV template matching (findIn/findInRegion, scaled by the
 * interface-scale trackbar) locates interface windows, and the tray menu's mode decides the
 * branch. Experience mode tracks percent readings in lastExp/firstExp/swExp and shows them in a
 * FormExpInfo dialog running on its own task. Screenshot mode copies matched regions onto a
 * 390×390-scaled canvas saved as screen.png. Options are loaded into controls in Form1_Load and
 * written back by SaveSettings, which marshals every control read onto the UI thread.
 */
using OpenCvSharp;
using OpenCvSharp.CPlusPlus;
using OpenCvSharp.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Mat = OpenCvSharp.CPlusPlus.Mat;
using Size = OpenCvSharp.CPlusPlus.Size;
using Point = OpenCvSharp.CPlusPlus.Point;

namespace Equiper
{
    /// <summary>
    /// The form starts minimized and out of the taskbar, and Form1_Load hides it, so the tray
    /// icon's menu is the entry point. A user close only hides the window unless isClosing has been
    /// set first.
    /// </summary>
    public class Form1 : Form


    {
        private Icon ico;

        /// <summary>
        /// Wall-clock time of the first non-zero percent reading since start or reset; the
        /// whole-session hourly rate is measured from here.
        /// </summary>
        private DateTime startExp;
        /// <summary>
        /// Task whose body is expInfo.ShowDialog(); while it is not completed the dialog is open on
        /// that task's thread and must be updated through Invoke, and once completed the next
        /// reading reopens it.
        /// </summary>
        private Task expInfoUIThread;
        /// <summary>
        /// Created lazily on the first rate update or position reset and reused afterwards, so
        /// ShowDialog may be called on it more than once.
        /// </summary>
        private FormExpInfo expInfo;

        /// <summary>
        /// When true, FormClosing lets the close proceed instead of hiding to the tray; volatile
        /// because it can be set off the UI thread.
        /// </summary>
        volatile private bool isClosing = false;
        /// <summary>
        /// Guards Form1_Load against running its setup a second time when the window is recreated.
        /// </summary>
        private bool isLoaded = false;
        /// <summary>
        /// Mirrors the debug checkbox so worker tasks can read it; when set, a failed
        /// equipment-window match reports its score.
        /// </summary>
        volatile private bool isDebug = false;
        /// <summary>
        /// Mirrors the delete checkbox for worker tasks; the game's file is deleted only in
        /// experience mode and only for watcher-triggered runs.
        /// </summary>
        volatile private bool isDeleteGameScreens = false;
        /// <summary>
        /// Minimum normalized correlation score (CCoeffNormed, range -1 to 1) a template match
        /// needs to count as found; replaced from settings at load and by the threshold text box.
        /// </summary>
        private double mainTreshhold = 0.65;
        private Random rnd = new Random();



        /// <summary>
        /// Token passed to every watcher task and to workThreadRun.
        /// </summary>
        private CancellationTokenSource cts = new CancellationTokenSource();
        /// <summary>
        /// One watcher for the life of the form; Watcher() re-points it when the screenshot folder
        /// changes.
        /// </summary>
        private FileSystemWatcher watcher = new FileSystemWatcher();
        /// <summary>
        /// Serializes screenshot processing so only one image is handled at a time; lastFile and
        /// lastFileTime are read and written only while holding it.
        /// </summary>
        private object workLock = new object();
        /// <summary>
        /// Path and last-write time of the most recently processed screenshot, used to drop the
        /// repeated change events one file produces.
        /// </summary>
        private string lastFile = "";
        private DateTime lastFileTime;

        private ContextMenuStrip contextMenuStrip1;
        private IContainer components = null;
        private NotifyIcon notifyIcon1;
        private ToolStripMenuItem ShowToolStripMenuItem;
        private ToolStripMenuItem ExitToolStripMenuItem;
        private Button btnSave;
        private ToolStripMenuItem resetToolStripMenuItem;

        /// <summary>
        /// Caption length limit: it sets eText.MaxLength and the remaining-characters label.
        /// </summary>
        private int MaxTextLen = 35;

        /// <summary>
        /// Next candidate N for history copies named screenN.png in the output folder; persisted so
        /// numbering continues across runs.
        /// </summary>
        private int Counter = 0;
        /// <summary>
        /// Percent at the previous accepted reading; 0 means no reading yet since start or reset,
        /// so the next non-zero value becomes the baseline.
        /// </summary>
        private double lastExp = 0;
        /// <summary>
        /// Percent at the session's first reading, used with startExp for the whole-session rate.
        /// </summary>
        private double firstExp = 0;
        /// <summary>
        /// Measures time since the previous accepted reading; restarted on every accepted reading.
        /// </summary>
        private Stopwatch swExp = new Stopwatch();

        /// <summary>
        /// HSV bounds for clearImage: H and S are unbounded (OpenCV's 8-bit hue only reaches 179),
        /// so the range selects every pixel with V up to 174, i.e. dark pixels.
        /// </summary>
        private int minH_ = 0;
        private int minS_ = 0;
        private int minV_ = 0;
        private int maxH_ = 255;
        private int maxS_ = 255;
        private int maxV_ = 174;
        /// <summary>
        /// BGR bounds for clearImage: pixels with B 110–225, G 155–255 and R 160–255 are taken as
        /// the bright digit colour; everything else is treated as background.
        /// </summary>
        private int minB_ = 110;
        private int minG_ = 155;
        private int minR_ = 160;
        private int maxB_ = 225;
        private int maxG_ = 255;
        private int maxR_ = 255;

        private ToolStripMenuItem режимToolStripMenuItem;
        private ToolStripMenuItem screenshotToolStripMenuItem;
        private ToolStripMenuItem expToolStripMenuItem;

        private CheckBox checkDeleteGameScreens;

        private ToolTip toolTip1;
        private TabControl tabOptions;
        private TabPage tabMainOptions;
        private Label lTextLeft;
        private Label label4;
        private TextBox eText;
        private CheckBox isHistory;
        private Label label5;
        private Label lScale;
        private TrackBar trackScale;
        private Label label2;
        private Label label1;
        private TextBox eScreenshots;
        private Button button2;
        private TextBox ePath;
        private Button button1;
        private TabPage tabOtherOptions;
        private GroupBox groupDebug;
        private Button btnTestScreen;
        private CheckBox isDebugModeOn;
        private Label lExpLine;
        private Label lExp;
        private PictureBox pbExp;
        private CheckBox isManualPercent;
        private Label label3;
        private TabPage tabExpOptions;
        private Label label6;
        private TextBox eMainTreshhold;
        private Label label7;
        private CheckBox isPercentOCR;
        private CheckBox checkPercentLine;
        private Button bntResetFormsPosition;
        private CheckBox isPercentAutoByLine;





        public Form1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs the one-time setup in this order: branding, single-instance check, settings
        /// upgrade, settings into controls, defaults for empty folders, watcher start, updater
        /// start. Control assignments fire change handlers that enable btnSave, so the save button
        /// is disabled again only after they are all done.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            //Mono вызывает Load заново, когда пересоздаёт окно (ShowInTaskbar при показе настроек)
            if (isLoaded)
            {
                return;
            }
            isLoaded = true;

            // Only the tray icon is visible after start; the settings window appears from the
            // tray's double-click or menu.
            this.Visible = false;
            this.ShowInTaskbar = false;

            this.ico = this.notifyIcon1.Icon;

            // The assembly's major and minor version go into the tray tooltip, and the window
            // title copies that text.
            Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            this.notifyIcon1.Text = "drariVo Equiper (v" + version.Major + "." + version.Minor + ") by Rowan";
            this.Text = this.notifyIcon1.Text;

            // A second process finds the named mutex already created and is told to close.
            if (!IsSingleInstance())
            {
                MessageBox.Show("Equiper already running");
                this.isClosing = true;
                this.Close();
            }

            //проброска значений из старой версии
            if (Properties.Settings.Default.CallUpgrade)
            {
                // Upgrade pulls user settings from a previous installed version; CallUpgrade is
                // cleared only in memory and reaches disk at the next Settings.Save, which happens
                // in SaveSettings.
                Properties.Settings.Default.Upgrade();
                Properties.Settings.Default.CallUpgrade = false;
            }


            eScreenshots.Text = Properties.Settings.Default.eScreenshots;
            ePath.Text = Properties.Settings.Default.ePath;

            this.trackScale.Value = Properties.Settings.Default.trackScale;
            this.lScale.Text = this.trackScale.Value.ToString();

            this.eText.Text = Properties.Settings.Default.eText;
            // The default caption is applied only when the saved caption is empty and
            // flagTextChanged is false, so a caption the user deliberately cleared stays empty.
            if (this.eText.Text == "" && !Properties.Settings.Default.flagTextChanged)
            {
                this.eText.Text = "http://bdo.selsalio.example";
            }
            // Restores the history counter so numbering resumes after the last saved copy.
            this.Counter = Properties.Settings.Default.Counter;
            this.isHistory.Checked = Properties.Settings.Default.isHistory;

            this.isManualPercent.Checked = Properties.Settings.Default.isManualPercent;
            this.isPercentAutoByLine.Checked = Properties.Settings.Default.isPercentAutoByLine;
            this.isPercentOCR.Checked = Properties.Settings.Default.isPercentOCR;
            this.isDeleteGameScreens = Properties.Settings.Default.isDeleteGameScreens;
            this.checkDeleteGameScreens.Checked = this.isDeleteGameScreens;
            this.checkPercentLine.Checked = Properties.Settings.Default.isPercentLine;

            // Writing eMainTreshhold.Text fires its TextChanged handler, which parses the value
            // back with the same current culture ToString used, so the round trip keeps the
            // number.
            this.mainTreshhold = Properties.Settings.Default.mainTreshhold;
            this.eMainTreshhold.Text = this.mainTreshhold.ToString();

            // An empty screenshot folder falls back to the game's ScreenShot folder under the
            // user's Documents.
            if (eScreenshots.Text == "")
            {
                eScreenshots.Text = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Black Desert", "ScreenShot");
            }
            // An empty output folder falls back to the user's Pictures folder.
            if (ePath.Text == "")
            {
                ePath.Text = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            }
            // Disabled last because the assignments above raised change handlers that enabled it,
            // though nothing has changed yet.
            btnSave.Enabled = false;

            // Setting the watcher's Path throws if the folder does not exist, so an invalid saved
            // folder fails here.
            Watcher(eScreenshots.Text);

            // Starts the external updater with the same manifest address that CheckUpdate parses.
            EasyProUpdate.EPUpdate.Start("http://bdo.selsalio.example/equiper/update.xml");

            // When the running executable's file name starts with an underscore, it is copied over
            // Equiper.exe, overwriting it. Both paths are built from the current working
            // directory, not from the executable's own folder.
            string processName = System.IO.Path.GetFileName(Process.GetCurrentProcess().MainModule.FileName);
            if (processName.Substring(0,1) == "_")
            {
                System.IO.File.Copy(Path.Combine(System.IO.Directory.GetCurrentDirectory(), processName), Path.Combine(System.IO.Directory.GetCurrentDirectory(), "Equiper.exe"), true);
            }

            // Applies the limit from MaxTextLen and initializes the remaining-characters count to
            // match the loaded caption, since TextChanged may not have run if the caption was
            // unchanged.
            this.eText.MaxLength = MaxTextLen;
            this.lTextLeft.Text = (MaxTextLen - this.eText.TextLength).ToString();

        }

        /// <summary>
        /// Held in a static field so the mutex stays referenced, and owned, for the whole process.
        /// </summary>
        private static Mutex instanceMutex;

        /// <summary>
        /// Requests initial ownership of a machine-wide named mutex; createdNew is false when
        /// another process already created it.
        /// </summary>
        private static bool IsSingleInstance()
        {
            bool createdNew;
            instanceMutex = new Mutex(true, "MY_UNIQUE_MUTEX_EQUIPER", out createdNew);
            return createdNew;
        }

        /// <summary>
        /// Reads ProductName under HKLM Windows NT\CurrentVersion and tests only its prefix.
        /// </summary>
        private static bool IsWindows10()
        {
            var reg = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
            string productName = (string)reg.GetValue("ProductName");

            return productName.StartsWith("Windows 10");
        }

        /// <summary>
        /// Can run on a worker task (the history branch of workThreadRun calls it), so each control
        /// is read inside Invoke on its owning thread. Plain fields (Counter, isDeleteGameScreens,
        /// mainTreshhold) are copied directly. Save runs once at the end after all values are set.
        /// </summary>
        private void SaveSettings()
        {
            this.eScreenshots.Invoke((MethodInvoker)delegate
            {
                Properties.Settings.Default.eScreenshots = eScreenshots.Text;
            });
            this.ePath.Invoke((MethodInvoker)delegate
            {
                Properties.Settings.Default.ePath = ePath.Text;
            });
            this.trackScale.Invoke((MethodInvoker)delegate
            {
                Properties.Settings.Default.trackScale = this.trackScale.Value;
            });
            this.eText.Invoke((MethodInvoker)delegate
            {
                // Clearing a non-empty caption records flagTextChanged, which stops Form1_Load
                // from putting the default caption back.
                if (this.eText.Text == "" && Properties.Settings.Default.eText != "")
                {
                    Properties.Settings.Default.flagTextChanged = true;
                }
                Properties.Settings.Default.eText = this.eText.Text;
            });
            Properties.Settings.Default.Counter = this.Counter;
            this.isHistory.Invoke((MethodInvoker)delegate
            {
                Properties.Settings.Default.isHistory = this.isHistory.Checked;
            });

            this.isManualPercent.Invoke((MethodInvoker)delegate
            {
                Properties.Settings.Default.isManualPercent = this.isManualPercent.Checked;
            });

            this.isPercentAutoByLine.Invoke((MethodInvoker)delegate
            {
                Properties.Settings.Default.isPercentAutoByLine = this.isPercentAutoByLine.Checked;
            });

            this.isPercentOCR.Invoke((MethodInvoker)delegate
            {
                Properties.Settings.Default.isPercentOCR = this.isPercentOCR.Checked;
            });
            this.checkPercentLine.Invoke((MethodInvoker)delegate
            {
                Properties.Settings.Default.isPercentLine = this.checkPercentLine.Checked;
            });
            Properties.Settings.Default.isDeleteGameScreens = this.isDeleteGameScreens;
            Properties.Settings.Default.mainTreshhold = this.mainTreshhold;

            Properties.Settings.Default.Save();
        }


        /// <summary>
        /// Reconfigures the single watcher for a folder. Removing the handler before adding it
        /// keeps exactly one subscription when this is called again from the folder picker. Only
        /// LastWrite changes raise events, and writing a new file also updates its last-write time.
        /// </summary>
        private void Watcher(string path)
        {
            watcher.Path = path;
            watcher.NotifyFilter = NotifyFilters.LastWrite;
            watcher.Filter = "*.*";
            watcher.Changed -= new FileSystemEventHandler(OnChanged);
            watcher.Changed += new FileSystemEventHandler(OnChanged);
            watcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// Each change event becomes a pool task; the lock makes the tasks run one after another,
        /// so a slow run delays later events instead of overlapping them.
        /// </summary>
        private void OnChanged(object source, FileSystemEventArgs e)
        {
            Task.Run(() =>
            {
                //игра пишет скрин частями и на каждую часть приходит событие: скрины по одному, а уже взятый и не изменённый файл пропускаем
                lock (workLock)
                {
                    // Skips an event for the same path whose last-write time has not changed, or
                    // whose file no longer exists. For example, a file written in three chunks
                    // raises three events: the first is processed and records the timestamp. The
                    // later ones are skipped if they report the same time, but processed again if
                    // the time moved on.
                    DateTime fileTime = File.GetLastWriteTime(e.FullPath);
                    if (e.FullPath == lastFile && (fileTime == lastFileTime || !File.Exists(e.FullPath)))
                    {
                        return;
                    }
                    lastFile = e.FullPath;
                    lastFileTime = fileTime;
                    // isAutoRun true marks this as a watcher-driven run, which is what allows
                    // experience mode to delete the game's file.
                    workThreadRun(cts.Token, e.FullPath, true);
                }
            }
            , cts.Token);
        }

        /// <summary>
        /// Runs on a pool task for watcher events and on the UI thread for the Test button. It
        /// first checks the header, then loads the file twice: as a Bitmap for cropping and
        /// drawing, and as a BGR Mat for template matching. It finds the level-percent sign near
        /// the top-left and reads the experience bar. The checked tray mode then picks the
        /// experience or screenshot branch.
        /// </summary>
        private void workThreadRun(CancellationToken ct, string filename, bool isAutoRun = false)
        {
            
            // The stream is opened only to sniff the header through Extension.IsImage. Only
            // FileNotFoundException is caught, so other I/O errors such as a file still locked by
            // the game leave this method as exceptions.
            try
            {
                using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
                {
                    if (!Extension.IsImage(fs))
                    {
                        MessageBox.Show("File not image");
                        return;
                    }
                }
            }
            catch (FileNotFoundException)
            {
                MessageBox.Show("File not found");
                return;
            }

            Bitmap source = new Bitmap(filename);



            Mat screen = new Mat(filename, LoadMode.Color);
            double scale = 1;
            // The scale comes from the label that mirrors the trackbar (50–120), e.g. "80" gives
            // 0.8; at "100" it stays exactly 1.
            if (lScale.Text != "100")
            {
                scale = Convert.ToDouble(lScale.Text) / 100;
            }

            // Templates are loaded relative to the current directory and resized by the interface
            // scale so they match on-screen sizes.
            Mat templatePercent = new Mat("gfx/percent.png", LoadMode.Color);
            templatePercent = templatePercent.Resize(new Size(templatePercent.Width * scale, templatePercent.Height * scale),0,0, Interpolation.Linear);

            // The percent sign is searched only in a small box near the top-left, scaled. At scale
            // 0.8 the box is Rect(29, 43, 36, 20): 37·0.8=29.6→29, 54·0.8=43.2→43, 45·0.8=36,
            // 26·0.8=20.8→20. The scaled template must fit inside this box.
            MatchResult resultPercent = findInRegion(screen, templatePercent, new Rect((int)(37 * scale), (int)(54 * scale), (int)(45 * scale), (int)(26 * scale)));

            // A score under the threshold stops processing with a beep and a balloon tip.
            if (resultPercent.score < mainTreshhold)
            {
                System.Media.SystemSounds.Beep.Play();
                ShowMsg("Процент уровня не найден\nПроверьте масштаб интерфейса, он должен соответствовать настройкам игры.\nДелайте скрин с тёмным фоном в районе уровня.\nДля этого включите кадрирование по высоте.\nЖелательно в игре выставить формат скриншота в PNG", "drariVo Equiper", 6000);
                return;
            }

            // The digits sit directly left of the percent sign: a 43×11 strip (scaled) ending at
            // the match's x, at the same top. For example, a match at (60, 58) with scale 1 crops
            // Rectangle(17, 58, 43, 11).
            Bitmap imagePercent = CropImage(source, new Rectangle(resultPercent.x - (int)(43 * scale), resultPercent.y, (int)(43 * scale), (int)(11 * scale)));
            // Binarized to dark digits on white; this image feeds the debug preview, OCR, the
            // manual dialog and, recoloured, the composed card.
            Bitmap imagePercentClear = clearImage(imagePercent);

            UpdatePercentImage(imagePercentClear);


            // The bar reading uses the full screenshot and is computed in both modes; the
            // screenshot mode can print it as text.
            double percent_line = getPercentByLine(source);

            double percent = 0;

            // Shows the bar value at once with percent 0; experience mode updates the labels again
            // after OCR.
            UpdatePercent(percent, percent_line);

            // Experience mode needs only the cleaned digit strip and the bar value, so the
            // full-screen images are released first.
            if (expToolStripMenuItem.Checked)
            {
                screen.Dispose();
                source.Dispose();

                if (this.isPercentOCR.Checked)
                {
                    percent = getPercent(imagePercentClear, 0, 100);
                }

                UpdatePercent(percent, percent_line);

                // The manual dialog opens pre-filled with the OCR value (0 when OCR is off or
                // failed) and the bar value, and its result replaces both.
                if (this.isManualPercent.Checked)
                {
                    percent = OpenPercentDialog(percent, percent_line, imagePercentClear);
                }
                // With neither OCR nor manual entry, the bar reading is used; with OCR alone, an
                // unrecognized value stays 0 and is ignored below.
                if(!this.isManualPercent.Checked && ! this.isPercentOCR.Checked)
                {
                    percent = percent_line;
                }
           

                // Zero readings and unchanged readings are ignored. The first non-zero reading
                // after start or reset becomes the baseline: e.g. 12.5 sets lastExp and firstExp
                // to 12.5, records startExp and restarts the stopwatch, with no rate yet.
                if (lastExp != percent && percent != 0)
                {
                    if (lastExp == 0)
                    {
                        if (firstExp == 0)
                        {
                            firstExp = percent;
                            this.startExp = System.DateTime.Now;
                        }
                        lastExp = percent;
                        swExp.Restart();
                        ShowMsg("Сейчас опыта: " + percent.ToString() + "%", "drariVo Equiper", 6000);
                    }
                    else
                    {
                        // Rate since the previous reading. For example, lastExp 12.5, percent 12.8
                        // and 600 s elapsed give exps 0.3 and 0.3·3600/600 = 1.8 % per hour. A
                        // lower percent than the previous reading gives a negative delta.
                        double exps = percent - lastExp;

                        int elapsed = (int)Math.Truncate(swExp.ElapsedMilliseconds / 1000.0);
                        double expPerHour = exps * 3600 / elapsed;
                        lastExp = percent;
                        swExp.Restart();

                        // Session rate from the first reading: e.g. 12.5 → 13.7 over 7200 s gives
                        // 1.2·3600/7200 = 0.6 % per hour.
                        double expsAll = percent - firstExp;
                        var totalTimeTaken = System.DateTime.Now.Subtract(startExp);
                        double expPerHourAll = expsAll * 3600 / totalTimeTaken.TotalSeconds;

                        if (expInfo == null)
                        {
                            expInfo = new FormExpInfo(percent, expPerHour, elapsed, exps,expPerHourAll, (int)totalTimeTaken.TotalSeconds,expsAll);
                        }
                        // A closed or never-shown dialog gets fresh values and is shown modally on
                        // a new pool task, which gives it its own message loop. An open dialog is
                        // updated through Invoke on that task's thread.
                        if (expInfoUIThread == null || expInfoUIThread.IsCompleted)
                        {
                            expInfo.UpdateUI(percent, expPerHour, elapsed, exps, expPerHourAll, (int)totalTimeTaken.TotalSeconds, expsAll);
                            this.expInfoUIThread = Task.Run(() => expInfo.ShowDialog());
                        }
                        else
                        {
                            this.expInfo.Invoke((MethodInvoker)delegate
                            {
                                expInfo.UpdateUI(percent, expPerHour, elapsed, exps, expPerHourAll, (int)totalTimeTaken.TotalSeconds, expsAll);
                            });
                        }
                    }

                    // Played only for accepted readings, not for ignored zero or unchanged ones.
                    Play("gain");

                }


                // Deletes the game's screenshot only in this mode, only when the option is on and
                // only for watcher-triggered runs; the Test button never deletes.
                if (this.isDeleteGameScreens && isAutoRun)
                {
                    System.IO.File.Delete(filename);
                }

            }
            else if (screenshotToolStripMenuItem.Checked)
            {
                // Yellow-on-transparent copy of the digits, used only when the percent is not
                // printed as text.
                Bitmap target = ColorTrans(imagePercentClear);

                Mat templateEquip = new Mat("gfx/equip.png", LoadMode.Color);
                templateEquip = templateEquip.Resize(new Size(templateEquip.Width * scale, templateEquip.Height * scale), 0, 0, Interpolation.Linear);

                // The equipment, inventory and character-info windows are searched across the
                // whole screen; their top-left matches anchor every block copied below, and a
                // missing one stops the run.
                MatchResult resultEquip = findIn(screen, templateEquip);

                if (resultEquip.score < mainTreshhold)
                {
                    System.Media.SystemSounds.Beep.Play();


                    string msg = "Окно СНАРЯЖЕНИЕ [i] не найдено";

                    if (isDebug)
                    {
                        msg += "\nDebug(" + resultEquip.score + ")";
                    }
                    ShowMsg(msg, "drariVo Equiper", 6000);

                    return;
                }

                Mat templateInventory = new Mat("gfx/inventory.png", LoadMode.Color);
                templateInventory = templateInventory.Resize(new Size(templateInventory.Width * scale, templateInventory.Height * scale), 0, 0, Interpolation.Linear);

                MatchResult resultInventory = findIn(screen, templateInventory);

                if (resultInventory.score < mainTreshhold)
                {
                    System.Media.SystemSounds.Beep.Play();
                    ShowMsg("Окно ИНВЕНТАРЬ [i] не найдено", "drariVo Equiper", 6000);
                    return;
                }

                Mat templateInfo = new Mat("gfx/info.png", LoadMode.Color);
                templateInfo = templateInfo.Resize(new Size(templateInfo.Width * scale, templateInfo.Height * scale), 0, 0, Interpolation.Linear);

                MatchResult resultInfo = findIn(screen, templateInfo);

                if (resultInfo.score < mainTreshhold)
                {
                    System.Media.SystemSounds.Beep.Play();
                    ShowMsg("Окно ИНФОРМАЦИЯ О ПЕРСОНАЖЕ [p] не найдено", "drariVo Equiper", 6000);
                    return;
                }

                Mat templateAwaken = new Mat("gfx/awaken.png", LoadMode.Color);
                templateAwaken = templateAwaken.Resize(new Size(templateAwaken.Width * scale, templateAwaken.Height * scale), 0, 0, Interpolation.Linear);

                // The awakening marker is searched in a strip below the equipment window; only a
                // score strictly above the threshold switches the badge crops to the wider layout.
                MatchResult resultAwaken = findInRegion(screen, templateAwaken, new Rect(resultEquip.x - (int)(32 * scale), resultEquip.y + (int)(438 * scale), (int)(136 * scale), (int)(31 * scale)));

                bool isWhiteBorders = false;
                if (resultAwaken.score > mainTreshhold)
                {
                    isWhiteBorders = true;
                }

                // The card is a square of 390 interface pixels, e.g. 312×312 at scale 0.8.
                double dw = 390 * scale;
                double dh = 390 * scale;

                Bitmap img = new Bitmap((int)dw, (int)dh, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                Graphics g = Graphics.FromImage(img);
                Color backColor = ColorTranslator.FromHtml("#253032");

                g.Clear(backColor);
                g.InterpolationMode = InterpolationMode.HighQualityBilinear;

                //внешний блок
                DrawBlock(g, source, 0, 0, new Rectangle(resultEquip.x - (int)(125 * scale), resultEquip.y + (int)(36 * scale), (int)(345 * scale), (int)(320 * scale)));
                //энхант
                DrawBlock(g, source, (int)(154 * scale), (int)(19 * scale), new Rectangle((int)(22 * scale), (int)(27 * scale), (int)(36 * scale), (int)(29 * scale)));

                //процент уровня
                if (!checkPercentLine.Checked)
                {
                    // Scales the digit strip's top-left 53×17 (scaled) area into an 80×26 slot,
                    // about 1.5 times larger.
                    g.DrawImage(target, new Rectangle((int)(140 * scale), (int)(115 * scale), (int)(80 * scale), (int)(26 * scale)), new Rectangle(0, 0, (int)(53 * scale), (int)(17 * scale)), GraphicsUnit.Pixel);
                }
                //NAME
                DrawBlock(g, source, 0, 0, new Rectangle((int)(105 * scale), (int)(32 * scale), (int)(88 * scale), (int)(18 * scale)));
                //LVL
                DrawBlock(g, source, 0, (int)(18 * scale), new Rectangle((int)(105 * scale), (int)(58 * scale), (int)(88 * scale), (int)(18 * scale)));

                //левая панелька
                DrawBlock(g, source, (int)(dw - 45 * scale), 0, new Rectangle(resultInventory.x - (int)(160 * scale), resultInventory.y + (int)(63 * scale), (int)(45 * scale), (int)(375 * scale)));

                //бейджи
                if (isWhiteBorders)
                {
                    // In the awakened layout the two badges are cut from wider offsets (−113 and
                    // +166 from the equipment anchor) than in the plain layout (−44 and +94), but
                    // land in the same card slots.
                    DrawBlock(g, source, 0, (int)(277 * scale), new Rectangle(resultEquip.x - (int)(113 * scale), resultEquip.y + (int)(442 * scale), (int)(52 * scale), (int)(45 * scale)));
                    DrawBlock(g, source, (int)(293 * scale), (int)(277 * scale), new Rectangle(resultEquip.x + (int)(166 * scale), resultEquip.y + (int)(442 * scale), (int)(52 * scale), (int)(45 * scale)));

                    //полузакрытый бейдж над макниутым
                    DrawBlock(g, source, (int)(152 * scale), (int)(255 * scale), new Rectangle(resultEquip.x + (int)(27 * scale), resultEquip.y + (int)(464 * scale), (int)(40 * scale), (int)(21 * scale)));
                    // The awakened layout adds two more blocks near the middle of the card, one
                    // partly covering the other.
                    DrawBlock(g, source, (int)(150 * scale), (int)(275 * scale), new Rectangle(resultEquip.x + (int)(25 * scale), resultEquip.y + (int)(327 * scale), (int)(45 * scale), (int)(45 * scale)));
                }
                else
                {
                    // Plain layout: the same 52×45 badge slots filled from positions closer to the
                    // equipment window's centre.
                    DrawBlock(g, source, 0, (int)(277 * scale), new Rectangle(resultEquip.x - (int)(44 * scale), resultEquip.y + (int)(442 * scale), (int)(52 * scale), (int)(45 * scale)));
                    DrawBlock(g, source, (int)(293 * scale), (int)(277 * scale), new Rectangle(resultEquip.x + (int)(94 * scale), resultEquip.y + (int)(442 * scale), (int)(52 * scale), (int)(45 * scale)));
                }



                //правая панелька
                DrawBlock(g, source, (int)(295 * scale), 0, new Rectangle(resultInventory.x - (int)(75 * scale), resultInventory.y + (int)(485 * scale), (int)(50 * scale), (int)(12 * scale)));
                // Two 50×12 strips from below the inventory are stacked at the card's right edge.
                DrawBlock(g, source, (int)(295 * scale), (int)(12 * scale), new Rectangle(resultInventory.x + (int)(110 * scale), resultInventory.y + (int)(485 * scale), (int)(50 * scale), (int)(12 * scale)));

                //ВЫНОСЛИВОСТЬ
                DrawBlock(g, source, (int)(dw - 126 * scale), (int)(23 * scale), new Rectangle(resultInfo.x + (int)(120 * scale), resultInfo.y + (int)(347 * scale), (int)(55 * scale), (int)(10 * scale)));
                // Each stat row is built from a label crop and a value crop taken from two columns
                // of the info window and set side by side near the card's top-right.
                DrawBlock(g, source, (int)(dw - 71 * scale), (int)(23 * scale), new Rectangle(resultInfo.x + (int)(415 * scale), resultInfo.y + (int)(347 * scale), (int)(25 * scale), (int)(10 * scale)));
                //АТАКА
                DrawBlock(g, source, (int)(dw - 106 * scale), (int)(33 * scale), new Rectangle(resultInfo.x + (int)(120 * scale), resultInfo.y + (int)(299 * scale), (int)(35 * scale), (int)(10 * scale)));
                DrawBlock(g, source, (int)(dw - 71 * scale), (int)(33 * scale), new Rectangle(resultInfo.x + (int)(415 * scale), resultInfo.y + (int)(299 * scale), (int)(25 * scale), (int)(10 * scale)));
                //ЗАЩИТА
                DrawBlock(g, source, (int)(dw - 101 * scale), (int)(43 * scale), new Rectangle(resultInfo.x + (int)(120 * scale), resultInfo.y + (int)(323 * scale), (int)(30 * scale), (int)(10 * scale)));
                DrawBlock(g, source, (int)(dw - 71 * scale), (int)(43 * scale), new Rectangle(resultInfo.x + (int)(415 * scale), resultInfo.y + (int)(323 * scale), (int)(25 * scale), (int)(10 * scale)));
                //ATTACK STAT
                DrawBlock(g, source, (int)(0 * scale), (int)(320 * scale), new Rectangle(resultInfo.x - (int)(236 * scale), resultInfo.y + (int)(94 * scale), (int)(60 * scale), (int)(15 * scale)));
                // Attack stats fill three rows 15 scaled pixels apart (y 320, 335, 350): label
                // crops at x 0 and value crops from x 60 onwards.
                DrawBlock(g, source, (int)(60 * scale), (int)(320 * scale), new Rectangle(resultInfo.x - (int)(60 * scale), resultInfo.y + (int)(94 * scale), (int)(120 * scale), (int)(15 * scale)));
                DrawBlock(g, source, (int)(0 * scale), (int)(335 * scale), new Rectangle(resultInfo.x - (int)(236 * scale), resultInfo.y + (int)(118 * scale), (int)(60 * scale), (int)(15 * scale)));
                DrawBlock(g, source, (int)(60 * scale), (int)(335 * scale), new Rectangle(resultInfo.x - (int)(60 * scale), resultInfo.y + (int)(118 * scale), (int)(120 * scale), (int)(15 * scale)));
                DrawBlock(g, source, (int)(0 * scale), (int)(350 * scale), new Rectangle(resultInfo.x + (int)(215 * scale), resultInfo.y + (int)(95 * scale), (int)(60 * scale), (int)(19 * scale)));
                DrawBlock(g, source, (int)(60 * scale), (int)(350 * scale), new Rectangle(resultInfo.x + (int)(285 * scale), resultInfo.y + (int)(95 * scale), (int)(60 * scale), (int)(19 * scale)));
                DrawBlock(g, source, (int)(120 * scale), (int)(350 * scale), new Rectangle(resultInfo.x + (int)(365 * scale), resultInfo.y + (int)(95 * scale), (int)(60 * scale), (int)(19 * scale)));

                //DEFFENCE STAT
                DrawBlock(g, source, (int)(196 * scale), (int)(320 * scale), new Rectangle(resultInfo.x + (int)(118 * scale), resultInfo.y + (int)(118 * scale), (int)(105 * scale), (int)(15 * scale)));
                // Defence stats use the same three rows, with label crops at x 196 and value crops
                // at x 260 or 301.
                DrawBlock(g, source, (int)(260 * scale), (int)(320 * scale), new Rectangle(resultInfo.x + (int)(361 * scale), resultInfo.y + (int)(118 * scale), (int)(81 * scale), (int)(15 * scale)));
                DrawBlock(g, source, (int)(196 * scale), (int)(335 * scale), new Rectangle(resultInfo.x + (int)(118 * scale), resultInfo.y + (int)(143 * scale), (int)(105 * scale), (int)(15 * scale)));
                DrawBlock(g, source, (int)(260 * scale), (int)(335 * scale), new Rectangle(resultInfo.x + (int)(361 * scale), resultInfo.y + (int)(143 * scale), (int)(81 * scale), (int)(15 * scale)));
                DrawBlock(g, source, (int)(196 * scale), (int)(350 * scale), new Rectangle(resultInfo.x + (int)(283 * scale), resultInfo.y + (int)(218 * scale), (int)(105 * scale), (int)(15 * scale)));
                DrawBlock(g, source, (int)(301 * scale), (int)(350 * scale), new Rectangle(resultInfo.x + (int)(403 * scale), resultInfo.y + (int)(218 * scale), (int)(40 * scale), (int)(15 * scale)));


                //Текст слева внизу - кастомный вывод
                string strText = eText.Text;
                // Font size is the scale truncated to whole points, e.g. 12·0.8 = 9.6 → 9.
                Font fontText = new Font("Arial", (int)(12 * scale));
                SizeF wText = g.MeasureString(strText, fontText);
                // Placed at the bottom-left so the measured text height ends at the card's bottom
                // edge.
                g.DrawString(strText, fontText, Brushes.LightCyan, 0, (int)(dh - wText.Height));

                //Справа внизу - вывод даты
                strText = File.GetCreationTime(filename).ToString("dd.MM.yyyy");
                // The date comes from the screenshot file's creation time and is right-aligned by
                // subtracting its measured width from the card width.
                Font fontDate = new Font("Arial", (int)(10 * scale));
                SizeF wDate = g.MeasureString(strText, fontDate);
                g.DrawString(strText, fontDate, Brushes.Red, (int)(dw - wDate.Width), (int)(374 * scale));

                //Выводим процент уровня
                if(checkPercentLine.Checked)
                {
                    // Three decimals with any comma replaced by a dot, so a comma-decimal culture
                    // prints "12.346%" instead of "12,346%"; 12.3456 is rounded to 12.346.
                    strText = percent_line.ToString("F3").Replace(',', '.') + "%";
                    Font fontPercent = new Font("Arial", (int)(16 * scale));
                    SizeF wPercent = g.MeasureString(strText, fontPercent);

                    // Centred in the area left of the 45-wide strip at the right edge: at scale 1
                    // the centre is (390−45)/2 = 172.5 minus half the text width.
                    g.DrawString(strText, fontPercent, Brushes.Yellow, (int)(((dw - (45 * scale)) / 2) - (wPercent.Width / 2)), (int)(113 * scale));
                }
                

                // The screen Mat and source Bitmap are released only after every block has been
                // copied from them.
                g.Dispose();
                screen.Dispose();
                source.Dispose();


                // Before screen.png is overwritten, the previous one is copied to the first free
                // screenN.png at or above Counter. For example, Counter 3 with screen3.png present
                // and screen4.png absent copies to screen4.png and leaves Counter at 5, which
                // SaveSettings persists.
                if (isHistory.Checked && File.Exists(Path.Combine(ePath.Text, "screen.png")))
                {
                    while (true)
                    {
                        if (File.Exists(Path.Combine(ePath.Text, "screen" + Counter.ToString() + ".png")))
                        {
                            Counter++;
                        }
                        else { break; };

                    };


                    File.Copy(Path.Combine(ePath.Text, "screen.png"), Path.Combine(ePath.Text, "screen" + Counter.ToString() + ".png"), true);
                    Counter++;
                    SaveSettings();
                }

                // screen.png is overwritten on every successful run in this mode.
                img.Save(Path.Combine(ePath.Text, "screen.png"));

                Play("done");
            }
            else
            {
                // Reached only if neither mode item is checked; the two mode click handlers set
                // one and clear the other.
                ShowMsg("Неизвестный режим", "drariVo Equiper", 6000);
            }

        }

        /// <summary>
        /// Builds a mask where digit-coloured pixels become black and everything else white. The
        /// inverted BGR bright-range mask marks non-digit pixels, the HSV range marks dark pixels,
        /// and OR-ing them leaves black only where a pixel is bright and in the digit range. With
        /// isDebug the intermediate images open in OpenCV windows.
        /// </summary>
        private Bitmap clearImage(Bitmap img, int size = 0, bool isDebug = false)
        {
            // The Bitmap is round-tripped through PNG bytes so OpenCV decodes it as a 3-channel
            // BGR Mat.
            Mat bgr = Mat.FromImageData(Form1.ImageToByte(img), LoadMode.Color);

            Mat hsv = bgr.CvtColor(ColorConversion.BgrToHsv);

            Mat res_fon = bgr.InRange(new CvScalar(minB_, minG_, minR_), new CvScalar(maxB_, maxG_, maxR_));
            Cv2.BitwiseNot(res_fon, res_fon);

            Mat res = hsv.InRange(new CvScalar(minH_, minS_, minV_), new CvScalar(maxH_, maxS_, maxV_));

            Mat res2 = new Mat();
            Cv2.BitwiseOr(res_fon, res, res2);


            if (isDebug)
            {
                Cv2.ImShow("Source", bgr);

                Cv2.ImShow("HSV", hsv);

                Cv2.ImShow("THSV", res);
                Cv2.ImShow("Threshold", res_fon);

                Cv2.ImShow("result", res2);
            }
            bgr.Dispose();
            hsv.Dispose();
            res.Dispose();
            res_fon.Dispose();

            // The single-channel 0/255 mask converts to a Bitmap, which is what ColorTrans and the
            // OCR step consume.
            Bitmap result = res2.ToBitmap();

            res2.Dispose();
            return result;
        }

        /// <summary>
        /// Redraws the source into 32bpp ARGB so LockBitmap works on a known format, then maps pure
        /// white to transparent and every other pixel to yellow.
        /// </summary>
        public Bitmap ColorTrans(Bitmap source)
        {
            Bitmap finalImage = new Bitmap(source.Width, source.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            // Disposable Graphics for drawing source image onto Argb image
            using (Graphics g = Graphics.FromImage(finalImage))
            {
                g.DrawImage(source, new Rectangle(0, 0, finalImage.Width, finalImage.Height));
            }

            LockBitmap LockSourceImage = new LockBitmap(finalImage);
            LockSourceImage.LockBits();

            // Built with FromArgb instead of Color.White because Color equality also compares
            // known-colour state, and GetPixel returns non-named colours.
            Color white = Color.FromArgb(255, 255, 255, 255);

            for (int y = 0; y < LockSourceImage.Height; y++)
            {
                for (int x = 0; x < LockSourceImage.Width; x++)
                {

                    if (LockSourceImage.GetPixel(x, y) != white)
                    {
                        LockSourceImage.SetPixel(x, y, System.Drawing.Color.Yellow);
                    }
                    else
                    {
                        LockSourceImage.SetPixel(x, y, Color.Transparent);
                    }

                }
            }

            // Unlock bits
            LockSourceImage.UnlockBits();

            return finalImage;
        }

        /// <summary>
        /// Scans pixel row 2 from x=5 rightwards; the first pixel with red below 200 ends the
        /// filled bar, and the filled length is x−5. The percent is filled·100 over the full image
        /// width. For example, width 1920 with the first dark pixel at x=965 gives 960·100/1920 =
        /// 50. With no such pixel the result is 100.
        /// </summary>
        private double getPercentByLine(Bitmap source)
        {
            LockBitmap LockSourceImage = new LockBitmap(source);
            LockSourceImage.LockBits();
            int w = LockSourceImage.Width;
            double filledWidth = w;
            int x = 5;


            for (; x < LockSourceImage.Width;x++)
            {
                if (LockSourceImage.GetPixel(x, 2).R < 200)
                {
                    filledWidth = x-5;
                    break;
                }

            }
            // Unlock bits
            LockSourceImage.UnlockBits();

            double p = (filledWidth * 100) / w;
            return p;

        }
        

        /// <summary>
        /// Copies a source rectangle into a new bitmap of the same size; any part of the section
        /// outside the source stays transparent.
        /// </summary>
        public Bitmap CropImage(Bitmap source, Rectangle section)
        {
            // An empty bitmap which will hold the cropped image
            Bitmap bmp = new Bitmap(section.Width, section.Height);

            Graphics g = Graphics.FromImage(bmp);

            // Draw the given area (section) of the source image
            // at location 0,0 on the empty bitmap (bmp)
            g.DrawImage(source, new Rectangle(0, 0, section.Width, section.Height), section,GraphicsUnit.Pixel);
                        

            return bmp;
        }


        /// <summary>
        /// Encodes to PNG in memory; ToArray still works after the MemoryStream is closed.
        /// </summary>
        public static byte[] ImageToByte(Image img)
        {
            byte[] byteArray = new byte[0];
            using (MemoryStream stream = new MemoryStream())
            {
                img.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                stream.Close();

                byteArray = stream.ToArray();
            }
            return byteArray;
        }

        /// <summary>
        /// Gives the PictureBox its own clone, so later use or disposal of the original does not
        /// affect the preview. Off the UI thread the assignment is posted with BeginInvoke.
        /// </summary>
        private void UpdatePercentImage(Bitmap bmp)
        {
            
            Image copyForPictureBox = bmp.Clone() as Image;
            if (pbExp.InvokeRequired == false)
            {
                pbExp.Image = copyForPictureBox;
            }
            else
            {
                pbExp.BeginInvoke((Action)(() => pbExp.Image = copyForPictureBox));
            }
        }

        /// <summary>
        /// Updates the two debug labels, posting with BeginInvoke when called from a worker task.
        /// </summary>
        private void UpdatePercent(double perc, double line)
        {
            if (lExp.InvokeRequired == false)
            {
                lExp.Text = perc.ToString();
            }
            else
            {
                lExp.BeginInvoke((Action)(() => lExp.Text = perc.ToString()));
            }
            if (lExpLine.InvokeRequired == false)
            {
                lExpLine.Text = line.ToString();
            }
            else
            {
                lExpLine.BeginInvoke((Action)(() => lExpLine.Text = line.ToString()));
            }
        }

        /// <summary>
        /// Enlarges the digit strip 2× for readability and shows the entry dialog modally on the
        /// calling thread. It then returns whatever the dialog holds in percent after it closes.
        /// </summary>
        private double OpenPercentDialog(double perc, double line, Bitmap bmp)
        {
            Bitmap res = new Bitmap(bmp.Width * 2, bmp.Height * 2);
            Graphics g = Graphics.FromImage(res);
            g.DrawImage(bmp, new Rectangle(0, 0, bmp.Width * 2, bmp.Height * 2), new Rectangle(0, 0, bmp.Width, bmp.Height), GraphicsUnit.Pixel);
            g.Dispose();

            FormExp expForm = new FormExp(perc, line, res);
            expForm.ShowDialog();

            return expForm.percent;
        }

        /// <summary>
        /// Plays sound/&lt;name&gt;.wav relative to the current directory; any error loading or
        /// playing it is swallowed.
        /// </summary>
        private void Play(string name)
        {
            try
            {
                System.Media.SoundPlayer sfx = new System.Media.SoundPlayer();
                sfx.SoundLocation = Path.Combine("sound", name + ".wav");
                sfx.Play();
            }
            catch
            {
                return;
            }
        }

        /// <summary>
        /// Copies rectangle r of the screenshot 1:1 to (x, y) on the card; only the destination
        /// position changes.
        /// </summary>
        private void DrawBlock(Graphics g, Bitmap src, int x, int y, Rectangle r)
        {
            g.DrawImage(src, new Rectangle(x, y, r.Width, r.Height), r, GraphicsUnit.Pixel);
        }

        /// <summary>
        /// Normalized correlation over the whole screen: the maximum's location is the template's
        /// top-left and its value (−1 to 1) is the score compared with mainTreshhold.
        /// </summary>
        private MatchResult findIn(Mat screen, Mat template)
        {
            Mat res_32f = screen.MatchTemplate(template, MatchTemplateMethod.CCoeffNormed);
            Point minLoc, maxLoc;
            double minScore, maxScore;
            res_32f.MinMaxLoc(out minScore, out maxScore, out minLoc, out maxLoc);
            res_32f.Dispose();
            return new MatchResult(maxLoc.X, maxLoc.Y, maxScore);
        }

        /// <summary>
        /// Matches only inside roi and shifts the location back to full-screen coordinates, e.g. a
        /// best match at (8, 4) inside Rect(29, 43, …) returns (37, 47).
        /// </summary>
        private MatchResult findInRegion(Mat screen, Mat template, Rect roi)
        {
            Mat screenRegion = screen.SubMat(roi);
            Mat res_32f = screenRegion.MatchTemplate(template, MatchTemplateMethod.CCoeffNormed);
            screenRegion.Dispose();
            Point minLoc, maxLoc;
            double minScore, maxScore;
            res_32f.MinMaxLoc(out minScore, out maxScore, out minLoc, out maxLoc);
            res_32f.Dispose();
            return new MatchResult(maxLoc.X + roi.X, maxLoc.Y + roi.Y, maxScore);
        }


        /// <summary>
        /// A user close without isClosing is cancelled and the window hidden, so the app keeps
        /// running in the tray; shutdown or other close reasons go through.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            
            if(!isClosing && e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                this.Hide();
            }
        }

        /// <summary>
        /// Showing and setting ShowInTaskbar can recreate the window and raise Load again, which
        /// isLoaded absorbs.
        /// </summary>
        private void notifyIcon1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.Show();
            this.Visible = true;
            this.ShowInTaskbar = true;
            this.WindowState = FormWindowState.Normal;
        }

        private void ShowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Show();
            this.Visible = true;
            this.ShowInTaskbar = true;
            this.WindowState = FormWindowState.Normal;
        }

        /// <summary>
        /// Setting isClosing before Close makes FormClosing allow a real exit.
        /// </summary>
        private void ExitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.isClosing = true;
            this.Close();
        }

        /// <summary>
        /// Re-posts itself to the UI thread when called from a worker, then shows the message as a
        /// tray balloon tip for the given milliseconds.
        /// </summary>
        private void ShowMsg(string text, string title = "drariVo Equiper", int timeout = 6000)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke((Action)(() => ShowMsg(text, title, timeout)));
                return;
            }
            this.notifyIcon1.Visible = true;
            this.notifyIcon1.BalloonTipText = text;
            this.notifyIcon1.BalloonTipIcon = ToolTipIcon.Info;
            this.notifyIcon1.BalloonTipTitle = title;

            this.notifyIcon1.ShowBalloonTip(timeout);

        }

        /// <summary>
        /// Picks the output folder; the choice is written only when Save is pressed.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {

            var dialog = new FolderBrowserDialog();
            dialog.Description = "Веберите каталог для сохранения скриншотов";


            if (dialog.ShowDialog() == DialogResult.OK)
            {

                ePath.Text = dialog.SelectedPath;
                btnSave.Enabled = true;
            }
        }

        /// <summary>
        /// Picks the game's screenshot folder and re-points the watcher immediately, before the
        /// folder is saved.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {


            var dialog = new FolderBrowserDialog();
            dialog.Description = "Веберите каталог со скринами игры";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                eScreenshots.Text = dialog.SelectedPath;
                btnSave.Enabled = true;
                Watcher(eScreenshots.Text);
            }
        }

        /// <summary>
        /// Streams the update manifest and, under a root element named equiper, takes the text of
        /// the version and url elements. The decision runs in finally, so it also runs after a read
        /// error. With no version read, CompareTo(null) is positive and nothing happens. If a newer
        /// version is declined, the app closes; if accepted, only an absolute http or https link is
        /// opened.
        /// </summary>
        private void CheckUpdate()
        {
            string url = "";
            Version version = null;
            String xmlUrl = "http://bdo.selsalio.example/equiper/update.xml";
            
            System.Xml.XmlTextReader reader = null;
            try
            {

                reader = new System.Xml.XmlTextReader(xmlUrl);
                reader.DtdProcessing = System.Xml.DtdProcessing.Ignore;
                reader.MoveToContent();
                string elementName = "";
                if ((reader.NodeType == System.Xml.XmlNodeType.Element) && (reader.Name == "equiper"))
                {
                    while (reader.Read())
                    {
                        if (reader.NodeType == System.Xml.XmlNodeType.Element)
                        {
                            elementName = reader.Name;
                        }
                        else
                        {
                            if ((reader.NodeType == System.Xml.XmlNodeType.Text) && (reader.HasValue))
                            {
                                switch (elementName)
                                {
                                    case "version":
                                        version = new Version(reader.Value);
                                        break;
                                    case "url":
                                        url = reader.Value;
                                        break;
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                System.Media.SystemSounds.Beep.Play();
                ShowMsg("Cant check for update\n" + ex.Message, "drariVo Equiper", 6000);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
                Version currentVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

                if (currentVersion.CompareTo(version) < 0)
                {
                    if (MessageBox.Show("New version available: " + version.ToString()
                        + "\nСкачать новую версию сейчас?", "Update", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        Uri link;
                        if (Uri.TryCreate(url, UriKind.Absolute, out link)
                            && (link.Scheme == Uri.UriSchemeHttp || link.Scheme == Uri.UriSchemeHttps))
                        {
                            System.Diagnostics.Process.Start(link.AbsoluteUri);
                        }
                    }
                    else
                    {
                        MessageBox.Show("Вы можете использовать только последнюю версию");
                        this.isClosing = true;
                        // Closing goes through Invoke because this method may run off the UI
                        // thread.
                        this.Invoke((MethodInvoker)delegate
                        {
                            Close();
                        });


                    }
                }
            }
        }

        /// <summary>
        /// The label is the value workThreadRun reads as the interface scale, so it must track the
        /// trackbar.
        /// </summary>
        private void trackScale_ValueChanged(object sender, EventArgs e)
        {
            this.lScale.Text = this.trackScale.Value.ToString();
            btnSave.Enabled = true;
        }

        /// <summary>
        /// Counts down characters left against MaxTextLen.
        /// </summary>
        private void eText_TextChanged(object sender, EventArgs e)
        {
            this.lTextLeft.Text = (MaxTextLen - eText.TextLength).ToString();
            btnSave.Enabled = true;
        }

        /// <summary>
        /// Writes every option at once and greys the button until something changes again.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            SaveSettings();
            btnSave.Enabled = false;
        }

        private void isHistory_CheckedChanged(object sender, EventArgs e)
        {
            btnSave.Enabled = true;
        }

        /// <summary>
        /// The new pixel size is the old size times target DPI over current DPI, e.g. 300 px at 96
        /// DPI to 72 DPI gives 225 px. DrawImage(image, 0, 0) draws at physical size, so the image
        /// is resampled to fill it.
        /// </summary>
        public static Bitmap Rescale(Bitmap image, int dpiX, int dpiY)
        {
            Bitmap scaledImage = new Bitmap((int) (image.Width* dpiX / image.HorizontalResolution),(int) (image.Height * dpiY / image.VerticalResolution));

            scaledImage.SetResolution(dpiX, dpiY);


            Graphics g = Graphics.FromImage(scaledImage);

            g.InterpolationMode = InterpolationMode.Bicubic;
            g.PixelOffsetMode = PixelOffsetMode.HighQuality;

            g.DrawImage(image, 0, 0);
            g.Dispose();

            return scaledImage;
        }

        /// <summary>
        /// Runs Tesseract on the strip with only digits allowed and one word expected, since the
        /// percent sign and separator are not read. A 4- or 5-digit result is split so the last
        /// three digits are thousandths: "12345" → 12.345, "9876" → 9.876. Any other length or a
        /// value outside min..max returns 0. A new engine is loaded from ./tessdata on each call.
        /// </summary>
        private double getPercent(Bitmap bmp, double min = 0, double max = 100)
        {
            using (var engine = new Tesseract.TesseractEngine(@"./tessdata", "eng", Tesseract.EngineMode.TesseractAndCube))
            {
                engine.SetVariable("tessedit_char_whitelist", "0123456789");

                using (var page = engine.Process(bmp, Tesseract.PageSegMode.SingleWord))
                {
                    var text = page.GetText().Trim();

                    if (text.Length >= 4 && text.Length <= 5)
                    {
                        double p = Convert.ToDouble(text.Substring(text.Length - 3, 3)) / 1000 + Convert.ToInt32(text.Substring(0, text.Length - 3));
                        if (p >= min && p <= max)
                        {
                            return p;
                        }
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Clearing both baselines makes the next non-zero reading start a new session with a new
        /// startExp; an open rate dialog is zeroed on its own thread.
        /// </summary>
        private void resetToolStripMenuItem_Click(object sender, EventArgs e)
        {
            lastExp = 0;
            firstExp = 0;

            if (expInfoUIThread != null && !expInfoUIThread.IsCompleted)
            {
                expInfo.Invoke((MethodInvoker)delegate {

                    expInfo.UpdateUI(0, 0, 0, 0, 0, 0, 0);

                });
            }
           ShowMsg("Сброшен", "Опыт", 1000);
        }

        /// <summary>
        /// The mode items act as a pair of radio items; Reset is available only in experience mode.
        /// </summary>
        private void screenshotToolStripMenuItem_Click(object sender, EventArgs e)
        {
            screenshotToolStripMenuItem.Checked = true;
            expToolStripMenuItem.Checked = false;
            resetToolStripMenuItem.Enabled = false;
        }

        private void expToolStripMenuItem_Click(object sender, EventArgs e)
        {
            screenshotToolStripMenuItem.Checked = false;
            expToolStripMenuItem.Checked = true;
            resetToolStripMenuItem.Enabled = true;
        }

        private void lExp_Click(object sender, EventArgs e)
        {

        }

        private void lExpLine_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Copied to a volatile field so worker tasks see the change.
        /// </summary>
        private void isDebugModeOn_CheckedChanged(object sender, EventArgs e)
        {
            this.isDebug = this.isDebugModeOn.Checked;
        }

        private void checkDeleteGameScreens_CheckedChanged(object sender, EventArgs e)
        {
            this.isDeleteGameScreens = this.checkDeleteGameScreens.Checked;
            btnSave.Enabled = true;
        }

        private void trackScale_Scroll(object sender, EventArgs e)
        {

        }

        private void isPercentOCR_CheckedChanged(object sender, EventArgs e)
        {
            btnSave.Enabled = true;
        }

        private void isManualPercent_CheckedChanged(object sender, EventArgs e)
        {
            btnSave.Enabled = true;
        }

        private void isPercentAutoByLine_CheckedChanged(object sender, EventArgs e)
        {
            btnSave.Enabled = true;
        }

        private void eScreenshots_TextChanged(object sender, EventArgs e)
        {

        }

        private void ePath_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Parsed with the current culture; text that does not parse leaves the previous threshold
        /// in force.
        /// </summary>
        private void eMainTreshhold_TextChanged(object sender, EventArgs e)
        {
            double value;
            if (double.TryParse(this.eMainTreshhold.Text, out value))
            {
                this.mainTreshhold = value;
            }
            btnSave.Enabled = true;
        }

        /// <summary>
        /// Processes a chosen file synchronously on the UI thread with isAutoRun false, so the file
        /// is never deleted; the default token carries no cancellation.
        /// </summary>
        private void btnTestScreen_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();

            openFileDialog.Filter = "PNG (*.png)|*.png|JPG (*.jpg)|*.jpg|BMP (*.bmp)|*.bmp";
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                workThreadRun(new CancellationToken(), openFileDialog.FileName,false);
            }
        }

        private void checkPercentLine_CheckedChanged(object sender, EventArgs e)
        {
            this.btnSave.Enabled = true;
        }

        /// <summary>
        /// A throwaway entry dialog is created only to call ResetPosition and then disposed. The
        /// rate dialog is created if needed and reset directly when closed, or through Invoke on
        /// its own thread while open.
        /// </summary>
        private void bntResetFormsPosition_Click(object sender, EventArgs e)
        {
            using (FormExp fr = new FormExp(0, 0, null))
            {
                fr.ResetPosition();
            }
            if (this.expInfo == null)
            {
                this.expInfo = new FormExpInfo(0, 0, 0, 0, 0, 0, 0);
            }
            
            if (expInfoUIThread == null || expInfoUIThread.IsCompleted)
            {
                expInfo.ResetPosition();
            }
            else
            {
                this.expInfo.Invoke((MethodInvoker)delegate {

                    expInfo.ResetPosition();

                });
            }
        }

        /// <summary>
        /// Disposes the designer container, which owns the tray icon, context menu and tooltip.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the trackbar runs 50–120 with 100 as default, screenshot mode starts
        /// checked, Reset starts disabled, and the form starts minimized and out of the taskbar.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.resetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.режимToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.screenshotToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.expToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ShowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ExitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.btnSave = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.lTextLeft = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.eMainTreshhold = new System.Windows.Forms.TextBox();
            this.checkDeleteGameScreens = new System.Windows.Forms.CheckBox();
            this.isManualPercent = new System.Windows.Forms.CheckBox();
            this.isPercentOCR = new System.Windows.Forms.CheckBox();
            this.lExpLine = new System.Windows.Forms.Label();
            this.lExp = new System.Windows.Forms.Label();
            this.pbExp = new System.Windows.Forms.PictureBox();
            this.checkPercentLine = new System.Windows.Forms.CheckBox();
            this.isPercentAutoByLine = new System.Windows.Forms.CheckBox();
            this.tabOptions = new System.Windows.Forms.TabControl();
            this.tabMainOptions = new System.Windows.Forms.TabPage();
            this.label4 = new System.Windows.Forms.Label();
            this.eText = new System.Windows.Forms.TextBox();
            this.isHistory = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.lScale = new System.Windows.Forms.Label();
            this.trackScale = new System.Windows.Forms.TrackBar();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.eScreenshots = new System.Windows.Forms.TextBox();
            this.button2 = new System.Windows.Forms.Button();
            this.ePath = new System.Windows.Forms.TextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.tabExpOptions = new System.Windows.Forms.TabPage();
            this.label7 = new System.Windows.Forms.Label();
            this.tabOtherOptions = new System.Windows.Forms.TabPage();
            this.bntResetFormsPosition = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.groupDebug = new System.Windows.Forms.GroupBox();
            this.btnTestScreen = new System.Windows.Forms.Button();
            this.isDebugModeOn = new System.Windows.Forms.CheckBox();
            this.contextMenuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbExp)).BeginInit();
            this.tabOptions.SuspendLayout();
            this.tabMainOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackScale)).BeginInit();
            this.tabExpOptions.SuspendLayout();
            this.tabOtherOptions.SuspendLayout();
            this.groupDebug.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.resetToolStripMenuItem,
            this.режимToolStripMenuItem,
            this.ShowToolStripMenuItem,
            this.ExitToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(135, 92);
            // 
            // resetToolStripMenuItem
            // 
            this.resetToolStripMenuItem.Enabled = false;
            this.resetToolStripMenuItem.Name = "resetToolStripMenuItem";
            this.resetToolStripMenuItem.Size = new System.Drawing.Size(134, 22);
            this.resetToolStripMenuItem.Text = "Сброс";
            this.resetToolStripMenuItem.Click += new System.EventHandler(this.resetToolStripMenuItem_Click);
            // 
            // режимToolStripMenuItem
            // 
            this.режимToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.screenshotToolStripMenuItem,
            this.expToolStripMenuItem});
            this.режимToolStripMenuItem.Name = "режимToolStripMenuItem";
            this.режимToolStripMenuItem.Size = new System.Drawing.Size(134, 22);
            this.режимToolStripMenuItem.Text = "Режим";
            // 
            // screenshotToolStripMenuItem
            // 
            this.screenshotToolStripMenuItem.Checked = true;
            this.screenshotToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.screenshotToolStripMenuItem.Name = "screenshotToolStripMenuItem";
            this.screenshotToolStripMenuItem.Size = new System.Drawing.Size(134, 22);
            this.screenshotToolStripMenuItem.Text = "Скрины";
            this.screenshotToolStripMenuItem.Click += new System.EventHandler(this.screenshotToolStripMenuItem_Click);
            // 
            // expToolStripMenuItem
            // 
            this.expToolStripMenuItem.Name = "expToolStripMenuItem";
            this.expToolStripMenuItem.Size = new System.Drawing.Size(134, 22);
            this.expToolStripMenuItem.Text = "Экспометр";
            this.expToolStripMenuItem.Click += new System.EventHandler(this.expToolStripMenuItem_Click);
            // 
            // ShowToolStripMenuItem
            // 
            this.ShowToolStripMenuItem.Name = "ShowToolStripMenuItem";
            this.ShowToolStripMenuItem.Size = new System.Drawing.Size(134, 22);
            this.ShowToolStripMenuItem.Text = "Настройки";
            this.ShowToolStripMenuItem.Click += new System.EventHandler(this.ShowToolStripMenuItem_Click);
            // 
            // ExitToolStripMenuItem
            // 
            this.ExitToolStripMenuItem.Name = "ExitToolStripMenuItem";
            this.ExitToolStripMenuItem.Size = new System.Drawing.Size(134, 22);
            this.ExitToolStripMenuItem.Text = "Выход";
            this.ExitToolStripMenuItem.Click += new System.EventHandler(this.ExitToolStripMenuItem_Click);
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.ContextMenuStrip = this.contextMenuStrip1;
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Text = "drariVo Equiper by Rowan";
            this.notifyIcon1.Visible = true;
            this.notifyIcon1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseDoubleClick);
            // 
            // btnSave
            // 
            this.btnSave.Enabled = false;
            this.btnSave.Location = new System.Drawing.Point(12, 215);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(74, 24);
            this.btnSave.TabIndex = 7;
            this.btnSave.Text = "Сохранить";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.IsBalloon = true;
            // 
            // lTextLeft
            // 
            this.lTextLeft.AutoSize = true;
            this.lTextLeft.Location = new System.Drawing.Point(216, 134);
            this.lTextLeft.Name = "lTextLeft";
            this.lTextLeft.Size = new System.Drawing.Size(19, 13);
            this.lTextLeft.TabIndex = 129;
            this.lTextLeft.Text = "35";
            this.toolTip1.SetToolTip(this.lTextLeft, "Ограничение на длинну кастомной строки на скрине");
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(50, 117);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(76, 13);
            this.label6.TabIndex = 133;
            this.label6.Text = "mainTrashhold";
            this.toolTip1.SetToolTip(this.label6, "Критерий обнарежения элементов интерфеса");
            // 
            // eMainTreshhold
            // 
            this.eMainTreshhold.Location = new System.Drawing.Point(132, 114);
            this.eMainTreshhold.Name = "eMainTreshhold";
            this.eMainTreshhold.Size = new System.Drawing.Size(39, 20);
            this.eMainTreshhold.TabIndex = 134;
            this.toolTip1.SetToolTip(this.eMainTreshhold, "Можно снизить если вы используете масштабирование интерфейса игры");
            this.eMainTreshhold.TextChanged += new System.EventHandler(this.eMainTreshhold_TextChanged);
            // 
            // checkDeleteGameScreens
            // 
            this.checkDeleteGameScreens.AutoSize = true;
            this.checkDeleteGameScreens.Location = new System.Drawing.Point(6, 46);
            this.checkDeleteGameScreens.Name = "checkDeleteGameScreens";
            this.checkDeleteGameScreens.Size = new System.Drawing.Size(255, 17);
            this.checkDeleteGameScreens.TabIndex = 131;
            this.checkDeleteGameScreens.Text = "Удалять скрины игры в режиме Экспометра";
            this.toolTip1.SetToolTip(this.checkDeleteGameScreens, "Пока включена эта опция все обработанные скрины ИГРЫ будут автоматически удаляться" +
        "");
            this.checkDeleteGameScreens.UseVisualStyleBackColor = true;
            this.checkDeleteGameScreens.CheckedChanged += new System.EventHandler(this.checkDeleteGameScreens_CheckedChanged);
            // 
            // isManualPercent
            // 
            this.isManualPercent.AutoSize = true;
            this.isManualPercent.Checked = true;
            this.isManualPercent.CheckState = System.Windows.Forms.CheckState.Checked;
            this.isManualPercent.Location = new System.Drawing.Point(6, 26);
            this.isManualPercent.Name = "isManualPercent";
            this.isManualPercent.Size = new System.Drawing.Size(197, 17);
            this.isManualPercent.TabIndex = 130;
            this.isManualPercent.Text = "Ручная корректировка процентов";
            this.toolTip1.SetToolTip(this.isManualPercent, "Только для режима \"Экспометр\"");
            this.isManualPercent.UseVisualStyleBackColor = true;
            this.isManualPercent.CheckedChanged += new System.EventHandler(this.isManualPercent_CheckedChanged);
            // 
            // isPercentOCR
            // 
            this.isPercentOCR.AutoSize = true;
            this.isPercentOCR.Location = new System.Drawing.Point(6, 6);
            this.isPercentOCR.Name = "isPercentOCR";
            this.isPercentOCR.Size = new System.Drawing.Size(240, 17);
            this.isPercentOCR.TabIndex = 133;
            this.isPercentOCR.Text = "Использовать OCR для процентов уровня";
            this.toolTip1.SetToolTip(this.isPercentOCR, "Атоматически распознавать цифры процентов\\nТочность распознавания пока низкая");
            this.isPercentOCR.UseVisualStyleBackColor = true;
            this.isPercentOCR.CheckedChanged += new System.EventHandler(this.isPercentOCR_CheckedChanged);
            // 
            // lExpLine
            // 
            this.lExpLine.AutoSize = true;
            this.lExpLine.Location = new System.Drawing.Point(6, 36);
            this.lExpLine.Name = "lExpLine";
            this.lExpLine.Size = new System.Drawing.Size(13, 13);
            this.lExpLine.TabIndex = 112;
            this.lExpLine.Text = "0";
            this.toolTip1.SetToolTip(this.lExpLine, "percent_line");
            // 
            // lExp
            // 
            this.lExp.AutoSize = true;
            this.lExp.Location = new System.Drawing.Point(6, 51);
            this.lExp.Name = "lExp";
            this.lExp.Size = new System.Drawing.Size(13, 13);
            this.lExp.TabIndex = 111;
            this.lExp.Text = "0";
            this.toolTip1.SetToolTip(this.lExp, "percent");
            // 
            // pbExp
            // 
            this.pbExp.Location = new System.Drawing.Point(9, 67);
            this.pbExp.Name = "pbExp";
            this.pbExp.Size = new System.Drawing.Size(53, 17);
            this.pbExp.TabIndex = 110;
            this.pbExp.TabStop = false;
            this.toolTip1.SetToolTip(this.pbExp, "percentClear");
            // 
            // checkPercentLine
            // 
            this.checkPercentLine.AutoSize = true;
            this.checkPercentLine.Checked = true;
            this.checkPercentLine.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkPercentLine.Location = new System.Drawing.Point(241, 109);
            this.checkPercentLine.Name = "checkPercentLine";
            this.checkPercentLine.Size = new System.Drawing.Size(152, 17);
            this.checkPercentLine.TabIndex = 130;
            this.checkPercentLine.Text = "Процент уровня текстом";
            this.toolTip1.SetToolTip(this.checkPercentLine, "РАСЧИТЫВАЕТ процент уровня по верхнехнему экспобару");
            this.checkPercentLine.UseVisualStyleBackColor = true;
            this.checkPercentLine.CheckedChanged += new System.EventHandler(this.checkPercentLine_CheckedChanged);
            // 
            // isPercentAutoByLine
            // 
            this.isPercentAutoByLine.AutoSize = true;
            this.isPercentAutoByLine.Location = new System.Drawing.Point(267, 26);
            this.isPercentAutoByLine.Name = "isPercentAutoByLine";
            this.isPercentAutoByLine.Size = new System.Drawing.Size(174, 17);
            this.isPercentAutoByLine.TabIndex = 134;
            this.isPercentAutoByLine.Text = "Полоска опыта (показывать)";
            this.toolTip1.SetToolTip(this.isPercentAutoByLine, "Отображает статискику на основе полоски опыта");
            this.isPercentAutoByLine.UseVisualStyleBackColor = true;
            this.isPercentAutoByLine.CheckedChanged += new System.EventHandler(this.isPercentAutoByLine_CheckedChanged);
            // 
            // tabOptions
            // 
            this.tabOptions.Controls.Add(this.tabMainOptions);
            this.tabOptions.Controls.Add(this.tabExpOptions);
            this.tabOptions.Controls.Add(this.tabOtherOptions);
            this.tabOptions.Location = new System.Drawing.Point(12, 12);
            this.tabOptions.Name = "tabOptions";
            this.tabOptions.SelectedIndex = 0;
            this.tabOptions.Size = new System.Drawing.Size(451, 201);
            this.tabOptions.TabIndex = 115;
            // 
            // tabMainOptions
            // 
            this.tabMainOptions.BackColor = System.Drawing.SystemColors.Control;
            this.tabMainOptions.Controls.Add(this.checkPercentLine);
            this.tabMainOptions.Controls.Add(this.lTextLeft);
            this.tabMainOptions.Controls.Add(this.label4);
            this.tabMainOptions.Controls.Add(this.eText);
            this.tabMainOptions.Controls.Add(this.isHistory);
            this.tabMainOptions.Controls.Add(this.label5);
            this.tabMainOptions.Controls.Add(this.lScale);
            this.tabMainOptions.Controls.Add(this.trackScale);
            this.tabMainOptions.Controls.Add(this.label2);
            this.tabMainOptions.Controls.Add(this.label1);
            this.tabMainOptions.Controls.Add(this.eScreenshots);
            this.tabMainOptions.Controls.Add(this.button2);
            this.tabMainOptions.Controls.Add(this.ePath);
            this.tabMainOptions.Controls.Add(this.button1);
            this.tabMainOptions.Location = new System.Drawing.Point(4, 22);
            this.tabMainOptions.Name = "tabMainOptions";
            this.tabMainOptions.Padding = new System.Windows.Forms.Padding(3);
            this.tabMainOptions.Size = new System.Drawing.Size(443, 175);
            this.tabMainOptions.TabIndex = 0;
            this.tabMainOptions.Text = "Основное";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(9, 134);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(105, 13);
            this.label4.TabIndex = 128;
            this.label4.Text = "Текст под скрином";
            // 
            // eText
            // 
            this.eText.Location = new System.Drawing.Point(9, 150);
            this.eText.MaxLength = 35;
            this.eText.Name = "eText";
            this.eText.Size = new System.Drawing.Size(226, 20);
            this.eText.TabIndex = 127;
            this.eText.TextChanged += new System.EventHandler(this.eText_TextChanged);
            // 
            // isHistory
            // 
            this.isHistory.AutoSize = true;
            this.isHistory.Checked = true;
            this.isHistory.CheckState = System.Windows.Forms.CheckState.Checked;
            this.isHistory.Location = new System.Drawing.Point(241, 90);
            this.isHistory.Name = "isHistory";
            this.isHistory.Size = new System.Drawing.Size(199, 17);
            this.isHistory.TabIndex = 123;
            this.isHistory.Text = "Сохранять старые скрины эквипа";
            this.isHistory.UseVisualStyleBackColor = true;
            this.isHistory.CheckedChanged += new System.EventHandler(this.isHistory_CheckedChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(6, 90);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(152, 13);
            this.label5.TabIndex = 121;
            this.label5.Text = "Масштаб интерфейса в игре";
            // 
            // lScale
            // 
            this.lScale.AutoSize = true;
            this.lScale.Location = new System.Drawing.Point(207, 110);
            this.lScale.Name = "lScale";
            this.lScale.Size = new System.Drawing.Size(25, 13);
            this.lScale.TabIndex = 120;
            this.lScale.Text = "100";
            // 
            // trackScale
            // 
            this.trackScale.AutoSize = false;
            this.trackScale.Location = new System.Drawing.Point(9, 106);
            this.trackScale.Maximum = 120;
            this.trackScale.MaximumSize = new System.Drawing.Size(200, 25);
            this.trackScale.Minimum = 50;
            this.trackScale.MinimumSize = new System.Drawing.Size(200, 25);
            this.trackScale.Name = "trackScale";
            this.trackScale.Size = new System.Drawing.Size(200, 25);
            this.trackScale.TabIndex = 118;
            this.trackScale.Value = 100;
            this.trackScale.Scroll += new System.EventHandler(this.trackScale_Scroll);
            this.trackScale.ValueChanged += new System.EventHandler(this.trackScale_ValueChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 45);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(153, 13);
            this.label2.TabIndex = 119;
            this.label2.Text = "Каталог для скринов эквипа";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(144, 13);
            this.label1.TabIndex = 122;
            this.label1.Text = "Каталог со скринами игры";
            // 
            // eScreenshots
            // 
            this.eScreenshots.Location = new System.Drawing.Point(12, 22);
            this.eScreenshots.Name = "eScreenshots";
            this.eScreenshots.Size = new System.Drawing.Size(392, 20);
            this.eScreenshots.TabIndex = 114;
            this.eScreenshots.TextChanged += new System.EventHandler(this.eScreenshots_TextChanged);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(410, 22);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(26, 20);
            this.button2.TabIndex = 115;
            this.button2.Text = "...";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // ePath
            // 
            this.ePath.Location = new System.Drawing.Point(9, 64);
            this.ePath.Name = "ePath";
            this.ePath.Size = new System.Drawing.Size(395, 20);
            this.ePath.TabIndex = 116;
            this.ePath.TextChanged += new System.EventHandler(this.ePath_TextChanged);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(410, 63);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(26, 20);
            this.button1.TabIndex = 117;
            this.button1.Text = "...";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // tabExpOptions
            // 
            this.tabExpOptions.BackColor = System.Drawing.SystemColors.Control;
            this.tabExpOptions.Controls.Add(this.isPercentAutoByLine);
            this.tabExpOptions.Controls.Add(this.isPercentOCR);
            this.tabExpOptions.Controls.Add(this.label7);
            this.tabExpOptions.Controls.Add(this.checkDeleteGameScreens);
            this.tabExpOptions.Controls.Add(this.isManualPercent);
            this.tabExpOptions.Location = new System.Drawing.Point(4, 22);
            this.tabExpOptions.Name = "tabExpOptions";
            this.tabExpOptions.Padding = new System.Windows.Forms.Padding(3);
            this.tabExpOptions.Size = new System.Drawing.Size(443, 175);
            this.tabExpOptions.TabIndex = 2;
            this.tabExpOptions.Text = "Экспометр";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(6, 159);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(402, 13);
            this.label7.TabIndex = 132;
            this.label7.Text = "Включить экспометр можно изменив режим через значёк программы в трее";
            // 
            // tabOtherOptions
            // 
            this.tabOtherOptions.BackColor = System.Drawing.SystemColors.Control;
            this.tabOtherOptions.Controls.Add(this.bntResetFormsPosition);
            this.tabOtherOptions.Controls.Add(this.label3);
            this.tabOtherOptions.Controls.Add(this.groupDebug);
            this.tabOtherOptions.Location = new System.Drawing.Point(4, 22);
            this.tabOtherOptions.Name = "tabOtherOptions";
            this.tabOtherOptions.Padding = new System.Windows.Forms.Padding(3);
            this.tabOtherOptions.Size = new System.Drawing.Size(443, 175);
            this.tabOtherOptions.TabIndex = 1;
            this.tabOtherOptions.Text = "Дополнительно";
            // 
            // bntResetFormsPosition
            // 
            this.bntResetFormsPosition.Location = new System.Drawing.Point(6, 147);
            this.bntResetFormsPosition.Name = "bntResetFormsPosition";
            this.bntResetFormsPosition.Size = new System.Drawing.Size(143, 22);
            this.bntResetFormsPosition.TabIndex = 131;
            this.bntResetFormsPosition.Text = "Сбросить позиции окон";
            this.bntResetFormsPosition.UseVisualStyleBackColor = true;
            this.bntResetFormsPosition.Click += new System.EventHandler(this.bntResetFormsPosition_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(257, 159);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(174, 13);
            this.label3.TabIndex = 130;
            this.label3.Text = "Skype: selsalio  TeamSpeak: Rowan";
            // 
            // groupDebug
            // 
            this.groupDebug.Controls.Add(this.label6);
            this.groupDebug.Controls.Add(this.eMainTreshhold);
            this.groupDebug.Controls.Add(this.btnTestScreen);
            this.groupDebug.Controls.Add(this.isDebugModeOn);
            this.groupDebug.Controls.Add(this.lExpLine);
            this.groupDebug.Controls.Add(this.lExp);
            this.groupDebug.Controls.Add(this.pbExp);
            this.groupDebug.Location = new System.Drawing.Point(260, 6);
            this.groupDebug.Name = "groupDebug";
            this.groupDebug.Size = new System.Drawing.Size(177, 140);
            this.groupDebug.TabIndex = 112;
            this.groupDebug.TabStop = false;
            this.groupDebug.Text = "Debug";
            // 
            // btnTestScreen
            // 
            this.btnTestScreen.Location = new System.Drawing.Point(97, 14);
            this.btnTestScreen.Name = "btnTestScreen";
            this.btnTestScreen.Size = new System.Drawing.Size(74, 24);
            this.btnTestScreen.TabIndex = 130;
            this.btnTestScreen.Text = "Test";
            this.btnTestScreen.UseVisualStyleBackColor = true;
            this.btnTestScreen.Click += new System.EventHandler(this.btnTestScreen_Click);
            // 
            // isDebugModeOn
            // 
            this.isDebugModeOn.AutoSize = true;
            this.isDebugModeOn.Location = new System.Drawing.Point(6, 19);
            this.isDebugModeOn.Name = "isDebugModeOn";
            this.isDebugModeOn.Size = new System.Drawing.Size(75, 17);
            this.isDebugModeOn.TabIndex = 113;
            this.isDebugModeOn.Text = "Включить";
            this.isDebugModeOn.UseVisualStyleBackColor = true;
            this.isDebugModeOn.CheckedChanged += new System.EventHandler(this.isDebugModeOn_CheckedChanged);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(471, 245);
            this.Controls.Add(this.tabOptions);
            this.Controls.Add(this.btnSave);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Form1";
            this.ShowInTaskbar = false;
            this.Text = "drariVo Equiper";
            this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.contextMenuStrip1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbExp)).EndInit();
            this.tabOptions.ResumeLayout(false);
            this.tabMainOptions.ResumeLayout(false);
            this.tabMainOptions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackScale)).EndInit();
            this.tabExpOptions.ResumeLayout(false);
            this.tabExpOptions.PerformLayout();
            this.tabOtherOptions.ResumeLayout(false);
            this.tabOtherOptions.PerformLayout();
            this.groupDebug.ResumeLayout(false);
            this.groupDebug.PerformLayout();
            this.ResumeLayout(false);

        }

    }
}
