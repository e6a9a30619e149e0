/*
 * Shows a borderless, always-on-top 800x440 pop-up promoting an upgrade, with one of three
 * full-size images picked at random when the form is built. The close and upgrade buttons are
 * added to Controls before the images, so they sit in front of whichever image is visible. The
 * form slides in on load and out on closing, in the opposite directions to PostConversionPopUp.
 * The upgrade click always closes the form after trying to open the link.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Zentatro.Properties;
using Controllers;
namespace Zentatro
{
    public class PreConversionPopUp : Form
    {
        private System.ComponentModel.IContainer components = null;
        private PictureBox pictureBoxMulti;
        private PictureBox pictureBoxOCR;
        private PictureBox pictureBoxSpeed;
        private PictureBox pictureBoxUpgrade;
        private PictureBox pictureBoxClose;

        public PreConversionPopUp()
        {
            InitializeComponent();
            TopMost = true;
            // A second generator is seeded from the first. Next(1, 11) returns 1 to 10, so 1–4
            // show the OCR image (4 in 10), 5–7 the speed image and 8–10 the multi image (3 in 10
            // each).
            Random seed = new Random();
            Random random = new Random(seed.Next());
            int draw = random.Next(1, 11);
            if (draw < 5) // 40%
            {
                pictureBoxOCR.Visible = true;
            }
            else if (draw < 8) // 30%
            {
                pictureBoxSpeed.Visible = true;
            }
            else // 30%
            {
                pictureBoxMulti.Visible = true;
            }
        }

        private void pictureBoxUpgrade_MouseEnter(object sender, EventArgs e)
        {
            Cursor = Cursors.Hand;
        }

        private void pictureBoxUpgrade_MouseLeave(object sender, EventArgs e)
        {
            Cursor = Cursors.Default;
        }

        private void pictureBoxUpgrade_Click(object sender, EventArgs e)
        {
            try
            {
                // Same fallback chain as the post-conversion pop-up: the shell, then IExplore.exe,
                // then a message box with the link built without a token.
                TopMost = false;
                Process.Start(SettingsController.GetUpgradeUrl(AuthenticationController.GetUserToken()));
            }
            catch (Exception)
            {
                try
                {
                    Process.Start("IExplore.exe", SettingsController.GetUpgradeUrl(AuthenticationController.GetUserToken()));
                }
                catch (Exception)
                {
                    MessageBox.Show(@"Please copy this link in your browser: " +
                                    SettingsController.GetUpgradeUrl(null), @"Unable to start your browser");
                }
            }
            // Reached whichever branch ran, so every upgrade click closes the pop-up, even when no
            // browser started.
            Close();
        }

        private void pictureBoxClose_MouseEnter(object sender, EventArgs e)
        {
            Cursor = Cursors.Hand;
        }

        private void pictureBoxClose_MouseLeave(object sender, EventArgs e)
        {
            Cursor = Cursors.Default;
        }

        private void pictureBoxClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void OnLoad(EventArgs e)
        {
            const int Activate = 0x00020000;
            const int Slide = 0x00040000;
            const int SlideInHorPositive = 0x00000001;
            // 0x20000 | 0x40000 | 0x1 = 0x60001, which is the post-conversion slide-in mask with
            // the direction bit reversed.
            WinApi.AnimateWindow(Handle, 100, Slide | Activate | SlideInHorPositive);
            base.OnLoad(e);
        }


        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {

            const int Activate = 0x00020000;
            const int Hide = 0x00010000;
            const int SlideOutHorNegative = 0x00000002;

            // 0x20000 | 0x10000 | 0x2 = 0x30002, so the form slides out to the opposite side from
            // the one it came in on.
            WinApi.AnimateWindow(Handle, 100, Activate | Hide | SlideOutHorNegative);

            base.OnClosing(e);

        }

        private void PreConversionPopUp_Shown(object sender, EventArgs e)
        {
            // Forces an immediate repaint of the form and its visible image once it is first
            // shown.
            Refresh();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pictureBoxClose = new PictureBox();
            this.pictureBoxUpgrade = new PictureBox();
            this.pictureBoxSpeed = new PictureBox();
            this.pictureBoxOCR = new PictureBox();
            this.pictureBoxMulti = new PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxUpgrade)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSpeed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOCR)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMulti)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBoxClose
            // 
            this.pictureBoxClose.Image = global::Zentatro.Properties.Resources.close1;
            this.pictureBoxClose.Location = new System.Drawing.Point(768, 8);
            this.pictureBoxClose.Name = "pictureBoxClose";
            this.pictureBoxClose.Size = new System.Drawing.Size(24, 24);
            this.pictureBoxClose.TabIndex = 4;
            this.pictureBoxClose.TabStop = false;
            this.pictureBoxClose.Click += new EventHandler(this.pictureBoxClose_Click);
            this.pictureBoxClose.MouseEnter += new EventHandler(this.pictureBoxClose_MouseEnter);
            this.pictureBoxClose.MouseLeave += new EventHandler(this.pictureBoxClose_MouseLeave);
            // 
            // pictureBoxUpgrade
            // 
            this.pictureBoxUpgrade.Image = global::Zentatro.Properties.Resources.upgrade1;
            this.pictureBoxUpgrade.Location = new System.Drawing.Point(495, 316);
            this.pictureBoxUpgrade.Name = "pictureBoxUpgrade";
            this.pictureBoxUpgrade.Size = new System.Drawing.Size(210, 60);
            this.pictureBoxUpgrade.TabIndex = 3;
            this.pictureBoxUpgrade.TabStop = false;
            this.pictureBoxUpgrade.Click += new EventHandler(this.pictureBoxUpgrade_Click);
            this.pictureBoxUpgrade.MouseEnter += new EventHandler(this.pictureBoxUpgrade_MouseEnter);
            this.pictureBoxUpgrade.MouseLeave += new EventHandler(this.pictureBoxUpgrade_MouseLeave);
            // 
            // pictureBoxSpeed
            // 
            this.pictureBoxSpeed.Image = global::Zentatro.Properties.Resources.pop_up_speed1;
            this.pictureBoxSpeed.Location = new System.Drawing.Point(0, 0);
            this.pictureBoxSpeed.Name = "pictureBoxSpeed";
            this.pictureBoxSpeed.Size = new System.Drawing.Size(800, 440);
            this.pictureBoxSpeed.TabIndex = 2;
            this.pictureBoxSpeed.TabStop = false;
            this.pictureBoxSpeed.Visible = false;
            // 
            // pictureBoxOCR
            // 
            this.pictureBoxOCR.Image = global::Zentatro.Properties.Resources.pop_up_ocr1;
            this.pictureBoxOCR.Location = new System.Drawing.Point(0, 0);
            this.pictureBoxOCR.Name = "pictureBoxOCR";
            this.pictureBoxOCR.Size = new System.Drawing.Size(800, 440);
            this.pictureBoxOCR.TabIndex = 1;
            this.pictureBoxOCR.TabStop = false;
            this.pictureBoxOCR.Visible = false;
            // 
            // pictureBoxMulti
            // 
            this.pictureBoxMulti.Image = global::Zentatro.Properties.Resources.pop_up_multi_convert1;
            this.pictureBoxMulti.Location = new System.Drawing.Point(0, 0);
            this.pictureBoxMulti.Name = "pictureBoxMulti";
            this.pictureBoxMulti.Size = new System.Drawing.Size(800, 440);
            this.pictureBoxMulti.TabIndex = 0;
            this.pictureBoxMulti.TabStop = false;
            this.pictureBoxMulti.Visible = false;
            // 
            // PreConversionPopUp
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 440);
            this.ControlBox = false;
            this.Controls.Add(this.pictureBoxClose);
            this.Controls.Add(this.pictureBoxUpgrade);
            this.Controls.Add(this.pictureBoxSpeed);
            this.Controls.Add(this.pictureBoxOCR);
            this.Controls.Add(this.pictureBoxMulti);
            this.FormBorderStyle = FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PreConversionPopUp";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "ConversionRequestedPopUp";
            this.Shown += new EventHandler(this.PreConversionPopUp_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxClose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxUpgrade)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSpeed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOCR)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMulti)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
