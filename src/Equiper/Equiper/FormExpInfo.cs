/*
 * Small always-on-top window showing the current experience percentage and the gain over the last
 * interval and over the whole session, each with an hourly rate. The caller creates it once and
 * then pushes new figures through UpdateUI. Each move while visible is saved to settings.
 * Point.Empty is stored when the window sits at the top-right corner of the primary screen's
 * working area, so a window left there follows that corner.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Equiper
{
    public class FormExpInfo : Form
    {
        private Label lPercent;
        private Label lLast;
        private Label lAll;

        public FormExpInfo(double percent, double expPerHour, int elapsed, double exps, double expPerHourAll, int totalSeconds, double expsAll)
        {
            InitializeComponent();

            Point location = Properties.Settings.Default.FormExpInfoLocation;
            // DefaultPlace uses Width, so this line must come after InitializeComponent has set
            // the size.
            this.Location = location != Point.Empty ? location : DefaultPlace();

            UpdateUI(percent, expPerHour, elapsed, exps, expPerHourAll, totalSeconds, expsAll);
        }

        public void UpdateUI(double percent, double expPerHour, int elapsed, double exps, double expPerHourAll, int totalSeconds, double expsAll)
        {
            this.lPercent.Text = "Опыт: " + Percent(percent) + "%";
            // Example: elapsed 90 and exps 0.5 give "За 00:01:30: +0.500%" followed by the hourly
            // rate.
            this.lLast.Text = "За " + TimeSpan.FromSeconds(elapsed).ToString() + ": +" + Percent(exps) + "% (" + Percent(expPerHour) + "% в час)";
            this.lAll.Text = "Всего за " + TimeSpan.FromSeconds(totalSeconds).ToString() + ": +" + Percent(expsAll) + "% (" + Percent(expPerHourAll) + "% в час)";
        }

        public void ResetPosition()
        {
            if (this.Visible)
            {
                this.Location = DefaultPlace();
            }
            Properties.Settings.Default.FormExpInfoLocation = Point.Empty;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Three decimals in the invariant culture, so 1.23456 becomes "1.235".
        /// </summary>
        private static string Percent(double value)
        {
            return value.ToString("F3", CultureInfo.InvariantCulture);
        }

        // правый верхний угол экрана
        private Point DefaultPlace()
        {
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            return new Point(area.Right - this.Width, area.Top);
        }

        private void FormExpInfo_LocationChanged(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                // Storing Empty instead of the corner's coordinates means a later change of screen
                // size still places the window at the new corner.
                Properties.Settings.Default.FormExpInfoLocation = this.Location == DefaultPlace() ? Point.Empty : this.Location;
                Properties.Settings.Default.Save();
            }
        }

        private void InitializeComponent()
        {
            this.lPercent = new System.Windows.Forms.Label();
            this.lLast = new System.Windows.Forms.Label();
            this.lAll = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lPercent
            // 
            this.lPercent.AutoSize = true;
            this.lPercent.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.lPercent.Location = new System.Drawing.Point(8, 6);
            this.lPercent.Name = "lPercent";
            this.lPercent.TabIndex = 0;
            // 
            // lLast
            // 
            this.lLast.AutoSize = true;
            this.lLast.Location = new System.Drawing.Point(8, 32);
            this.lLast.Name = "lLast";
            this.lLast.TabIndex = 1;
            // 
            // lAll
            // 
            this.lAll.AutoSize = true;
            this.lAll.Location = new System.Drawing.Point(8, 52);
            this.lAll.Name = "lAll";
            this.lAll.TabIndex = 2;
            // 
            // FormExpInfo
            // 
            this.ClientSize = new System.Drawing.Size(290, 74);
            this.Controls.Add(this.lPercent);
            this.Controls.Add(this.lLast);
            this.Controls.Add(this.lAll);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "FormExpInfo";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Экспометр";
            this.TopMost = true;
            this.LocationChanged += new System.EventHandler(this.FormExpInfo_LocationChanged);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
