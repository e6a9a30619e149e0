/*
 * Shows a borderless, topmost 740x150 pop-up at the top centre of the primary screen to report a
 * conversion result. The five-argument constructor uses two flags to pick one of three states:
 * converted with a weekly count, needs OCR, or weekly limit reached. Every label starts hidden,
 * and the constructor reveals only the labels for the chosen state. The upgrade image opens an
 * upgrade URL built from the user token. The underlined headline opens an OCR info link or selects
 * the converted file in Explorer.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using Zentatro.Properties;
using System.IO;
using Controllers;


namespace Zentatro
{
    public class Form2 : Form
    {

        /// <summary>
        /// ocrRelated is tested before limitRelated, so when both are true the form shows the OCR
        /// state.
        /// </summary>
        private bool ocrRelated;
        private bool limitRelated;

        /// <summary>
        /// A value of 0 shows the no-conversions label and 1 uses singular wording. Any other
        /// value, negative included, uses the plural wording.
        /// </summary>
        private int conversionsLeft;

        private IContainer components = null;
        private PictureBox pictureBoxBackground;
        private PictureBox pictureBoxUpgradeButton;
        private PictureBox pictureBoxClose;
        private Label labelYouHave;
        private Label labelConversionsLeftFor;
        private Label labelUpgradeForUnlimited;
        private Label labelConversionsLeft;
        private Label labelFileHasbennConverted;
        private Label labelNoConversionsLeft;
        private Label labelUpgradeForOCR;
        private Label labelNoMoreConversionsSuggestion;
        private Label labelNoMoreConversionsInfo;

        private string fileName = "";
        private string filePath ="";

        /// <summary>
        /// This constructor only positions the form, so no label becomes visible.
        /// </summary>
        public Form2()
        {
            InitializeComponent();

            this.Top = 0;
            // This centres the form horizontally. For example, a 740 px form on a 1920 px screen
            // gets Left = (1920 - 740) / 2 = 590.
            this.Left = (Screen.PrimaryScreen.Bounds.Width - this.Width) / 2;
        }

        public Form2(string fileName, string filePath, int conversionsLeft, bool ocrRelated, bool limitRelated)
        {
            InitializeComponent();

            this.fileName = fileName;
            this.conversionsLeft = conversionsLeft;
            this.filePath = filePath;
            this.ocrRelated = ocrRelated;
            this.limitRelated = limitRelated;

            // The file name is truncated to a shorter length (24) before the longer " needs OCR."
            // suffix than before " is converted." (26).
            if (!ocrRelated && !limitRelated)
            {
                labelFileHasbennConverted.Text = SettingsController.GetTruncatedName(fileName, 26) + " is converted.";
            }
            else if (ocrRelated)
            {
                labelFileHasbennConverted.Text = SettingsController.GetTruncatedName(fileName, 24) + " needs OCR.";
            }
            else
            {
                labelFileHasbennConverted.Text = "You have reached your weekly conversion limit.";
            }

            if (!ocrRelated && !limitRelated)
            {
                labelFileHasbennConverted.Visible = true;
                if (conversionsLeft == 0)
                {
                    labelNoConversionsLeft.Visible = true;
                }
                else if (conversionsLeft == 1)
                {
                    labelConversionsLeftFor.Visible = true;
                    labelConversionsLeftFor.Text = "conversion left for this week.";
                    labelUpgradeForUnlimited.Visible = true;
                    labelYouHave.Visible = true;
                    labelConversionsLeft.Visible = true;
                    // The count label sits at x=440 in a 30 px centred box, between "You have" and
                    // the conversions-left text.
                    labelConversionsLeft.Text = conversionsLeft.ToString();
                    
                }
                else 
                {
                    labelConversionsLeftFor.Visible = true;
                    labelConversionsLeftFor.Text = "conversions left for this week.";
                    labelUpgradeForUnlimited.Visible = true;
                    labelYouHave.Visible = true;
                    labelConversionsLeft.Visible = true;
                    labelConversionsLeft.Text = conversionsLeft.ToString();
                }
            }
            else if (ocrRelated)
            {
                labelUpgradeForOCR.Visible = true;
                labelFileHasbennConverted.Visible = true;
            }
            else
            {
                labelNoMoreConversionsInfo.Visible = true;
                labelNoMoreConversionsSuggestion.Visible = true;
            }

            // TopMost keeps the pop-up above other windows. The upgrade click clears it so the
            // browser can come to the front.
            TopMost = true;
            this.Top = 0;
            this.Left = (Screen.PrimaryScreen.Bounds.Width - this.Width) / 2;
        }

        

        private void Form2_Load(object sender, EventArgs e)
        {

        }
        private void pictureBoxBackground_Click(object sender, EventArgs e)
        {

        }

        private void pictureBoxUpgradeButton_MouseEnter(object sender, EventArgs e)
        {
            Cursor = Cursors.Hand;
        }

        private void pictureBoxUpgradeButton_MouseLeave(object sender, EventArgs e)
        {
            Cursor = Cursors.Default;
        }

        private void pictureBoxClose_Click(object sender, EventArgs e)
        {
            Hide();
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

        /// <summary>
        /// This tries three ways in turn: the default shell handler for the URL, then Internet
        /// Explorer, then a message box showing the link.
        /// </summary>
        private void pictureBoxUpgradeButton_Click(object sender, EventArgs e)
        {
            try
            {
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
                    // This fallback builds the URL with a null token instead of the user token.
                    MessageBox.Show("Please copy this link in your browser: " + SettingsController.GetUpgradeUrl(null), "Unable to start your browser");
                }
            }
        }

        private void labelFileHasbennConverted_Click(object sender, EventArgs e)
        {
            try
            {
                // In the OCR state the headline opens the info link. Otherwise, if the file still
                // exists, Explorer opens its folder with the file selected. Any exception is
                // swallowed.
                if (ocrRelated)
                {
                    Process.Start(SettingsController.GetOcrInfoLink());
                }
                else if (File.Exists(filePath))
                {
                    // The path is quoted so that a path with spaces stays a single /select
                    // argument.
                    string argument = "/select, \"" + filePath + "\"";
                    Process.Start(new ProcessStartInfo { Arguments = argument, WindowStyle = ProcessWindowStyle.Normal, FileName = "explorer.exe" });
                }
            }
            catch (Exception)
            {
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// All text labels share the dark 26,26,26 back colour. The background picture is added to
        /// Controls last, which puts it lowest in the z-order so the labels and buttons draw over
        /// it.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelYouHave = new Label();
            this.labelConversionsLeftFor = new Label();
            this.labelUpgradeForUnlimited = new Label();
            this.labelConversionsLeft = new Label();
            this.labelFileHasbennConverted = new Label();
            this.labelNoConversionsLeft = new Label();
            this.pictureBoxClose = new PictureBox();
            this.pictureBoxUpgradeButton = new PictureBox();
            this.pictureBoxBackground = new PictureBox();
            this.labelUpgradeForOCR = new Label();
            this.labelNoMoreConversionsSuggestion = new Label();
            this.labelNoMoreConversionsInfo = new Label();
            ((ISupportInitialize)(this.pictureBoxClose)).BeginInit();
            ((ISupportInitialize)(this.pictureBoxUpgradeButton)).BeginInit();
            ((ISupportInitialize)(this.pictureBoxBackground)).BeginInit();
            this.SuspendLayout();
            // 
            // labelYouHave
            // 
            this.labelYouHave.AutoSize = true;
            this.labelYouHave.BackColor = Color.FromArgb(26, 26, 26);
            this.labelYouHave.Font = new Font("Arial", 18F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
            this.labelYouHave.ForeColor = Color.White;
            this.labelYouHave.Location = new Point(361, 69);
            this.labelYouHave.Name = "labelYouHave";
            this.labelYouHave.Size = new Size(84, 21);
            this.labelYouHave.TabIndex = 4;
            this.labelYouHave.Text = "You have";
            this.labelYouHave.Visible = false;
            // 
            // labelConversionsLeftFor
            // 
            this.labelConversionsLeftFor.AutoSize = true;
            this.labelConversionsLeftFor.BackColor = Color.FromArgb(26, 26, 26);
            this.labelConversionsLeftFor.Font = new Font("Arial", 18F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
            this.labelConversionsLeftFor.ForeColor = Color.White;
            this.labelConversionsLeftFor.Location = new Point(465, 69);
            this.labelConversionsLeftFor.Name = "labelConversionsLeftFor";
            this.labelConversionsLeftFor.Size = new Size(200, 21);
            this.labelConversionsLeftFor.TabIndex = 5;
            this.labelConversionsLeftFor.Text = "weekly conversions left.";
            this.labelConversionsLeftFor.Visible = false;
            // 
            // labelUpgradeForUnlimited
            // 
            this.labelUpgradeForUnlimited.AutoSize = true;
            this.labelUpgradeForUnlimited.BackColor = Color.FromArgb(26, 26, 26);
            this.labelUpgradeForUnlimited.Font = new Font("Arial", 18F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
            this.labelUpgradeForUnlimited.ForeColor = Color.White;
            this.labelUpgradeForUnlimited.Location = new Point(361, 92);
            this.labelUpgradeForUnlimited.Name = "labelUpgradeForUnlimited";
            this.labelUpgradeForUnlimited.Size = new Size(327, 42);
            this.labelUpgradeForUnlimited.TabIndex = 6;
            this.labelUpgradeForUnlimited.Text = "Upgrade your account now for unlimited\r\nconversions and premium quality.";
            this.labelUpgradeForUnlimited.Visible = false;
            // 
            // labelConversionsLeft
            // 
            this.labelConversionsLeft.BackColor = Color.FromArgb(26, 26, 26);
            this.labelConversionsLeft.Font = new Font("Arial", 18F, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(0)));
            this.labelConversionsLeft.ForeColor = Color.FromArgb(219, 76, 51);
            this.labelConversionsLeft.Location = new Point(440, 69);
            this.labelConversionsLeft.Name = "labelConversionsLeft";
            this.labelConversionsLeft.Size = new Size(30, 21);
            this.labelConversionsLeft.TabIndex = 7;
            this.labelConversionsLeft.Text = "22";
            this.labelConversionsLeft.TextAlign = ContentAlignment.MiddleCenter;
            this.labelConversionsLeft.Visible = false;
            // 
            // labelFileHasbennConverted
            // 
            this.labelFileHasbennConverted.AutoSize = true;
            this.labelFileHasbennConverted.BackColor = Color.FromArgb(26, 26, 26);
            this.labelFileHasbennConverted.Cursor = Cursors.Hand;
            this.labelFileHasbennConverted.Font = new Font("Arial", 18F, FontStyle.Italic | FontStyle.Underline, GraphicsUnit.Pixel, ((byte)(0)));
            this.labelFileHasbennConverted.ForeColor = Color.White;
            this.labelFileHasbennConverted.Location = new Point(361, 24);
            this.labelFileHasbennConverted.Name = "labelFileHasbennConverted";
            this.labelFileHasbennConverted.Size = new Size(173, 22);
            this.labelFileHasbennConverted.TabIndex = 8;
            this.labelFileHasbennConverted.Text = "has been converted.";
            this.labelFileHasbennConverted.Visible = false;
            this.labelFileHasbennConverted.Click += new EventHandler(this.labelFileHasbennConverted_Click);
            // 
            // labelNoConversionsLeft
            // 
            this.labelNoConversionsLeft.AutoSize = true;
            this.labelNoConversionsLeft.BackColor = Color.FromArgb(26, 26, 26);
            this.labelNoConversionsLeft.Font = new Font("Arial", 18F, FontStyle.Bold, GraphicsUnit.Pixel, ((byte)(0)));
            this.labelNoConversionsLeft.ForeColor = Color.FromArgb(219, 76, 51);
            this.labelNoConversionsLeft.Location = new Point(361, 69);
            this.labelNoConversionsLeft.Name = "labelNoConversionsLeft";
            this.labelNoConversionsLeft.Size = new Size(331, 63);
            this.labelNoConversionsLeft.TabIndex = 9;
            this.labelNoConversionsLeft.Text = "You have no conversions left for this\r\nweek.  Upgrade your account to get\r\nunlimited conversions and OCR.";
            this.labelNoConversionsLeft.Visible = false;
            // 
            // pictureBoxClose
            // 
            this.pictureBoxClose.Image = Resources.close;
            this.pictureBoxClose.Location = new Point(713, 3);
            this.pictureBoxClose.Name = "pictureBoxClose";
            this.pictureBoxClose.Size = new Size(24, 24);
            this.pictureBoxClose.TabIndex = 3;
            this.pictureBoxClose.TabStop = false;
            this.pictureBoxClose.Click += new EventHandler(this.pictureBoxClose_Click);
            this.pictureBoxClose.MouseEnter += new EventHandler(this.pictureBoxClose_MouseEnter);
            this.pictureBoxClose.MouseLeave += new EventHandler(this.pictureBoxClose_MouseLeave);
            // 
            // pictureBoxUpgradeButton
            // 
            this.pictureBoxUpgradeButton.Image = Resources.upgrade;
            this.pictureBoxUpgradeButton.Location = new Point(105, 92);
            this.pictureBoxUpgradeButton.Name = "pictureBoxUpgradeButton";
            this.pictureBoxUpgradeButton.Size = new Size(140, 40);
            this.pictureBoxUpgradeButton.TabIndex = 2;
            this.pictureBoxUpgradeButton.TabStop = false;
            this.pictureBoxUpgradeButton.Click += new EventHandler(this.pictureBoxUpgradeButton_Click);
            this.pictureBoxUpgradeButton.MouseEnter += new EventHandler(this.pictureBoxUpgradeButton_MouseEnter);
            this.pictureBoxUpgradeButton.MouseLeave += new EventHandler(this.pictureBoxUpgradeButton_MouseLeave);
            // 
            // pictureBoxBackground
            // 
            this.pictureBoxBackground.Image = Resources.zentatro_pop_up2;
            this.pictureBoxBackground.Location = new Point(0, 0);
            this.pictureBoxBackground.Name = "pictureBoxBackground";
            this.pictureBoxBackground.Size = new Size(740, 150);
            this.pictureBoxBackground.SizeMode = PictureBoxSizeMode.CenterImage;
            this.pictureBoxBackground.TabIndex = 0;
            this.pictureBoxBackground.TabStop = false;
            this.pictureBoxBackground.Click += new EventHandler(this.pictureBoxBackground_Click);
            // 
            // labelUpgradeForOCR
            // 
            this.labelUpgradeForOCR.AutoSize = true;
            this.labelUpgradeForOCR.BackColor = Color.FromArgb(26, 26, 26);
            this.labelUpgradeForOCR.Font = new Font("Arial", 18F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
            this.labelUpgradeForOCR.ForeColor = Color.FromArgb(219, 76, 51);
            this.labelUpgradeForOCR.Location = new Point(361, 71);
            this.labelUpgradeForOCR.Name = "labelUpgradeForOCR";
            this.labelUpgradeForOCR.Size = new Size(309, 63);
            this.labelUpgradeForOCR.TabIndex = 10;
            this.labelUpgradeForOCR.Text = "Upgrade your account now to convert\r\ndocuments using our industry-leading\r\nOCR technology.";
            this.labelUpgradeForOCR.Visible = false;
            // 
            // labelNoMoreConversionsSuggestion
            // 
            this.labelNoMoreConversionsSuggestion.AutoSize = true;
            this.labelNoMoreConversionsSuggestion.BackColor = Color.FromArgb(26, 26, 26);
            this.labelNoMoreConversionsSuggestion.Font = new Font("Arial", 18F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
            this.labelNoMoreConversionsSuggestion.ForeColor = Color.FromArgb(219, 76, 51);
            this.labelNoMoreConversionsSuggestion.Location = new Point(361, 71);
            this.labelNoMoreConversionsSuggestion.Name = "labelNoMoreConversionsSuggestion";
            this.labelNoMoreConversionsSuggestion.Size = new Size(318, 63);
            this.labelNoMoreConversionsSuggestion.TabIndex = 11;
            this.labelNoMoreConversionsSuggestion.Text = "Upgrade your account to get unlimited\r\nconversions, high conversion priority\r\nand OCR technology for scanned files.";
            this.labelNoMoreConversionsSuggestion.Visible = false;
            // 
            // labelNoMoreConversionsInfo
            // 
            this.labelNoMoreConversionsInfo.AutoSize = true;
            this.labelNoMoreConversionsInfo.BackColor = Color.FromArgb(26, 26, 26);
            this.labelNoMoreConversionsInfo.Font = new Font("Arial", 18F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(0)));
            this.labelNoMoreConversionsInfo.ForeColor = Color.White;
            this.labelNoMoreConversionsInfo.Location = new Point(361, 24);
            this.labelNoMoreConversionsInfo.Name = "labelNoMoreConversionsInfo";
            this.labelNoMoreConversionsInfo.Size = new Size(322, 42);
            this.labelNoMoreConversionsInfo.TabIndex = 12;
            this.labelNoMoreConversionsInfo.Text = "You have reached your conversion limit\r\nfor this week.";
            this.labelNoMoreConversionsInfo.Visible = false;
            // 
            // Form2
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(740, 150);
            this.ControlBox = false;
            this.Controls.Add(this.labelNoMoreConversionsInfo);
            this.Controls.Add(this.labelNoMoreConversionsSuggestion);
            this.Controls.Add(this.labelUpgradeForOCR);
            this.Controls.Add(this.labelNoConversionsLeft);
            this.Controls.Add(this.labelFileHasbennConverted);
            this.Controls.Add(this.labelUpgradeForUnlimited);
            this.Controls.Add(this.labelConversionsLeftFor);
            this.Controls.Add(this.labelYouHave);
            this.Controls.Add(this.pictureBoxClose);
            this.Controls.Add(this.pictureBoxUpgradeButton);
            this.Controls.Add(this.labelConversionsLeft);
            this.Controls.Add(this.pictureBoxBackground);
            this.FormBorderStyle = FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form2";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "Form2";
            this.Load += new EventHandler(this.Form2_Load);
            ((ISupportInitialize)(this.pictureBoxClose)).EndInit();
            ((ISupportInitialize)(this.pictureBoxUpgradeButton)).EndInit();
            ((ISupportInitialize)(this.pictureBoxBackground)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
