/*
 * Shows a captured image of the experience bar with two readings, one from OCR and one from the
 * bar, and lets the user confirm or type a level percentage. The text box starts with the OCR
 * value, or with the bar value when OCR gave zero. OK parses the text into the public percent
 * field and closes the dialog. The window position is saved to settings when the form closes while
 * visible, and reused by the next instance.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Equiper
{
    public class FormExp : Form
    {
        /// <summary>
        /// Read by the caller after the dialog closes; it stays 0 after Cancel or when the text
        /// does not parse.
        /// </summary>
        public double percent = 0;

        private PictureBox pbPercent;
        private Label lOCR;
        private Label lLine;
        private Label label1;
        private TextBox ePercent;
        private Button btnOk;
        private Button btnCancel;

        public FormExp(double perc, double line, Bitmap bmp)
        {
            InitializeComponent();

            this.pbPercent.Image = bmp;
            this.lOCR.Text = "OCR: " + perc.ToString(CultureInfo.InvariantCulture);
            this.lLine.Text = "Полоска опыта: " + line.ToString(CultureInfo.InvariantCulture);
            this.ePercent.Text = (perc != 0 ? perc : line).ToString(CultureInfo.InvariantCulture);

            // Point.Empty means no position is saved, so the CenterScreen setting from
            // InitializeComponent stays in effect.
            if (Properties.Settings.Default.FormExpLocation != Point.Empty)
            {
                this.StartPosition = FormStartPosition.Manual;
                this.Location = Properties.Settings.Default.FormExpLocation;
            }
        }

        public void ResetPosition()
        {
            Properties.Settings.Default.FormExpLocation = Point.Empty;
            Properties.Settings.Default.Save();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            double value;
            // Commas become dots, so both "12,5" and "12.5" parse as 12.5 under the invariant
            // culture.
            if (double.TryParse(this.ePercent.Text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                this.percent = value;
            }
            this.Close();
        }

        private void FormExp_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.Visible)
            {
                Properties.Settings.Default.FormExpLocation = this.Location;
                Properties.Settings.Default.Save();
            }
        }

        private void InitializeComponent()
        {
            this.pbPercent = new System.Windows.Forms.PictureBox();
            this.lOCR = new System.Windows.Forms.Label();
            this.lLine = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.ePercent = new System.Windows.Forms.TextBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pbPercent)).BeginInit();
            this.SuspendLayout();
            // 
            // pbPercent
            // 
            this.pbPercent.Location = new System.Drawing.Point(12, 12);
            this.pbPercent.Name = "pbPercent";
            this.pbPercent.Size = new System.Drawing.Size(106, 34);
            this.pbPercent.TabIndex = 0;
            this.pbPercent.TabStop = false;
            // 
            // lOCR
            // 
            this.lOCR.AutoSize = true;
            this.lOCR.Location = new System.Drawing.Point(130, 12);
            this.lOCR.Name = "lOCR";
            this.lOCR.TabIndex = 1;
            // 
            // lLine
            // 
            this.lLine.AutoSize = true;
            this.lLine.Location = new System.Drawing.Point(130, 30);
            this.lLine.Name = "lLine";
            this.lLine.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 58);
            this.label1.Name = "label1";
            this.label1.TabIndex = 3;
            this.label1.Text = "Процент уровня";
            // 
            // ePercent
            // 
            this.ePercent.Location = new System.Drawing.Point(130, 55);
            this.ePercent.Name = "ePercent";
            this.ePercent.Size = new System.Drawing.Size(100, 20);
            this.ePercent.TabIndex = 4;
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(74, 85);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(74, 24);
            this.btnOk.TabIndex = 5;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(156, 85);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(74, 24);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Отмена";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // FormExp
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(244, 121);
            this.Controls.Add(this.pbPercent);
            this.Controls.Add(this.lOCR);
            this.Controls.Add(this.lLine);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.ePercent);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormExp";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Процент уровня";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormExp_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.pbPercent)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
