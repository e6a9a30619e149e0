using System.Drawing;

namespace Zentatro
{
    public partial class PostConversionPopUp
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelConversionsLeft = new System.Windows.Forms.Label();
            this.labelFileName = new System.Windows.Forms.Label();
            this.labelFileNameNonClickable = new System.Windows.Forms.Label();
            this.pictureBoxOcrHelp = new System.Windows.Forms.PictureBox();
            this.pictureBoxClose = new System.Windows.Forms.PictureBox();
            this.pictureBoxUpgrade = new System.Windows.Forms.PictureBox();
            this.pictureBoxLimit = new System.Windows.Forms.PictureBox();
            this.pictureBoxMulti = new System.Windows.Forms.PictureBox();
            this.pictureBoxConversionOver = new System.Windows.Forms.PictureBox();
            this.pictureBoxOCR = new System.Windows.Forms.PictureBox();
            this.pictureBoxQueue = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOcrHelp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxUpgrade)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLimit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMulti)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxConversionOver)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOCR)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxQueue)).BeginInit();
            this.SuspendLayout();
            // 
            // labelConversionsLeft
            // 
            this.labelConversionsLeft.BackColor = System.Drawing.Color.FromArgb(242,243,244);
            this.labelConversionsLeft.Font = new System.Drawing.Font("Arial", 18F, ((System.Drawing.FontStyle) (System.Drawing.FontStyle.Bold)), System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.labelConversionsLeft.ForeColor = System.Drawing.Color.FromArgb(237,100,53);
            this.labelConversionsLeft.Location = new System.Drawing.Point(242, 204);
            this.labelConversionsLeft.Name = "labelConversionsLeft";
            this.labelConversionsLeft.Size = new System.Drawing.Size(317, 38);
            this.labelConversionsLeft.TabIndex = 1;
            this.labelConversionsLeft.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelConversionsLeft.Visible = false;
            // 
            // labelFileName
            // 
            this.labelFileName.BackColor = System.Drawing.Color.FromArgb(242, 243, 244);
            this.labelFileName.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, ((System.Drawing.FontStyle) (System.Drawing.FontStyle.Underline)), System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.labelFileName.ForeColor = System.Drawing.Color.Black;
            this.labelFileName.Location = new System.Drawing.Point(19, 125);
            this.labelFileName.Name = "labelFileName";
            this.labelFileName.Size = new System.Drawing.Size(762, 38);
            this.labelFileName.TabIndex = 2;
            this.labelFileName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelFileName.Visible = false;
            this.labelFileName.Click += new System.EventHandler(this.labelFileName_Click);
            this.labelFileName.MouseEnter += new System.EventHandler(this.labelFileName_MouseEnter);
            this.labelFileName.MouseLeave += new System.EventHandler(this.labelFileName_MouseLeave);
            // 
            // labelFileNameNonClickable
            // 
            this.labelFileNameNonClickable.BackColor = System.Drawing.Color.FromArgb(242, 243, 244);
            this.labelFileNameNonClickable.Font = new System.Drawing.Font("Arial", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelFileNameNonClickable.ForeColor = System.Drawing.Color.FromArgb(238, 64, 55);
            this.labelFileNameNonClickable.Location = new System.Drawing.Point(19, 154);
            this.labelFileNameNonClickable.Name = "labelFileNameNonClickable";
            this.labelFileNameNonClickable.Size = new System.Drawing.Size(762, 38);
            this.labelFileNameNonClickable.TabIndex = 4;
            this.labelFileNameNonClickable.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelFileNameNonClickable.Visible = false;
            // 
            // pictureBoxOcrHelp
            // 
            this.pictureBoxOcrHelp.Image = global::Zentatro.Properties.Resources.whatsthis;
            this.pictureBoxOcrHelp.Location = new System.Drawing.Point(600, 214);
            this.pictureBoxOcrHelp.Name = "pictureBoxOcrHelp";
            this.pictureBoxOcrHelp.Size = new System.Drawing.Size(24, 24);
            this.pictureBoxOcrHelp.TabIndex = 10;
            this.pictureBoxOcrHelp.TabStop = false;
            this.pictureBoxOcrHelp.Visible = false;
            this.pictureBoxOcrHelp.Click += new System.EventHandler(this.pictureBoxOcrHelp_Click);
            this.pictureBoxOcrHelp.MouseEnter += new System.EventHandler(this.pictureBoxOcrHelp_MouseEnter);
            this.pictureBoxOcrHelp.MouseLeave += new System.EventHandler(this.pictureBoxOcrHelp_MouseLeave);
            // 
            // pictureBoxClose
            // 
            this.pictureBoxClose.Image = global::Zentatro.Properties.Resources.close1;
            this.pictureBoxClose.Location = new System.Drawing.Point(768, 8);
            this.pictureBoxClose.Name = "pictureBoxClose";
            this.pictureBoxClose.Size = new System.Drawing.Size(24, 24);
            this.pictureBoxClose.TabIndex = 6;
            this.pictureBoxClose.TabStop = false;
            this.pictureBoxClose.Click += new System.EventHandler(this.pictureBoxClose_Click);
            this.pictureBoxClose.MouseEnter += new System.EventHandler(this.pictureBoxClose_MouseEnter);
            this.pictureBoxClose.MouseLeave += new System.EventHandler(this.pictureBoxClose_MouseLeave);
            // 
            // pictureBoxUpgrade
            // 
            this.pictureBoxUpgrade.Image = global::Zentatro.Properties.Resources.upgrade1;
            this.pictureBoxUpgrade.Location = new System.Drawing.Point(295, 346);
            this.pictureBoxUpgrade.Name = "pictureBoxUpgrade";
            this.pictureBoxUpgrade.Size = new System.Drawing.Size(210, 59);
            this.pictureBoxUpgrade.TabIndex = 5;
            this.pictureBoxUpgrade.TabStop = false;
            this.pictureBoxUpgrade.Click += new System.EventHandler(this.pictureBoxUpgrade_Click);
            this.pictureBoxUpgrade.MouseEnter += new System.EventHandler(this.pictureBoxUpgrade_MouseEnter);
            this.pictureBoxUpgrade.MouseLeave += new System.EventHandler(this.pictureBoxUpgrade_MouseLeave);
            // 
            // pictureBoxLimit
            // 
            this.pictureBoxLimit.Image = global::Zentatro.Properties.Resources.limit1;
            this.pictureBoxLimit.Location = new System.Drawing.Point(0,0);
            this.pictureBoxLimit.Name = "pictureBoxLimit";
            this.pictureBoxLimit.Size = new System.Drawing.Size(800, 440);
            this.pictureBoxLimit.TabIndex = 8;
            this.pictureBoxLimit.TabStop = false;
            this.pictureBoxLimit.Visible = false;
            // 
            // pictureBoxMulti
            // 
            this.pictureBoxMulti.Image = global::Zentatro.Properties.Resources.multi_convert1;
            this.pictureBoxMulti.Location = new System.Drawing.Point(0, 0);
            this.pictureBoxMulti.Name = "pictureBoxMulti";
            this.pictureBoxMulti.Size = new System.Drawing.Size(800, 440);
            this.pictureBoxMulti.TabIndex = 7;
            this.pictureBoxMulti.TabStop = false;
            this.pictureBoxMulti.Visible = false;
            // 
            // pictureBoxConversionOver
            // 
            this.pictureBoxConversionOver.Image = global::Zentatro.Properties.Resources.success1;
            this.pictureBoxConversionOver.Location = new System.Drawing.Point(0, 0);
            this.pictureBoxConversionOver.Name = "pictureBoxConversionOver";
            this.pictureBoxConversionOver.Size = new System.Drawing.Size(800, 440);
            this.pictureBoxConversionOver.TabIndex = 0;
            this.pictureBoxConversionOver.TabStop = false;
            this.pictureBoxConversionOver.Visible = false;
            // 
            // pictureBoxOCR
            // 
            this.pictureBoxOCR.Image = global::Zentatro.Properties.Resources.ocr1;
            this.pictureBoxOCR.Location = new System.Drawing.Point(0, 0);
            this.pictureBoxOCR.Name = "pictureBoxOCR";
            this.pictureBoxOCR.Size = new System.Drawing.Size(800, 440);
            this.pictureBoxOCR.TabIndex = 3;
            this.pictureBoxOCR.TabStop = false;
            this.pictureBoxOCR.Visible = false;
            // 
            // pictureBoxQueue
            // 
            this.pictureBoxQueue.Image = global::Zentatro.Properties.Resources.queue1;
            this.pictureBoxQueue.Location = new System.Drawing.Point(0, 0);
            this.pictureBoxQueue.Name = "pictureBoxQueue";
            this.pictureBoxQueue.Size = new System.Drawing.Size(800, 440);
            this.pictureBoxQueue.TabIndex = 9;
            this.pictureBoxQueue.TabStop = false;
            this.pictureBoxQueue.Visible = false;
            // 
            // PostConversionPopUp
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 440);
            this.ControlBox = false;
            this.Controls.Add(this.pictureBoxOcrHelp);
            this.Controls.Add(this.pictureBoxClose);
            this.Controls.Add(this.pictureBoxUpgrade);
            this.Controls.Add(this.labelFileNameNonClickable);
            this.Controls.Add(this.labelFileName);
            this.Controls.Add(this.labelConversionsLeft);
            this.Controls.Add(this.pictureBoxLimit);
            this.Controls.Add(this.pictureBoxMulti);
            this.Controls.Add(this.pictureBoxConversionOver);
            this.Controls.Add(this.pictureBoxOCR);
            this.Controls.Add(this.pictureBoxQueue);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PostConversionPopUp";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "PostConversionPopUp";
            this.Shown += new System.EventHandler(this.PostConversionPopUp_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOcrHelp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxClose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxUpgrade)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLimit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMulti)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxConversionOver)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOCR)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxQueue)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.PictureBox pictureBoxConversionOver;
        private System.Windows.Forms.Label labelConversionsLeft;
        private System.Windows.Forms.Label labelFileName;
        private System.Windows.Forms.PictureBox pictureBoxOCR;
        private System.Windows.Forms.Label labelFileNameNonClickable;
        private System.Windows.Forms.PictureBox pictureBoxUpgrade;
        private System.Windows.Forms.PictureBox pictureBoxClose;
        private System.Windows.Forms.PictureBox pictureBoxMulti;
        private System.Windows.Forms.PictureBox pictureBoxLimit;
        private System.Windows.Forms.PictureBox pictureBoxQueue;
        private System.Windows.Forms.PictureBox pictureBoxOcrHelp;
    }
    
}
