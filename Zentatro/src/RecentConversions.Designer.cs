namespace Zentatro
{
    partial class RecentConversions
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
                ZentatroNotifyIcon.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RecentConversions));
            this.ZentatroNotifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.conversionsUiList = new System.Windows.Forms.ListView();
            this.pictureBoxLogo = new System.Windows.Forms.PictureBox();
            this.buttonClear = new System.Windows.Forms.Button();
            this.labelUpgradeAccount = new System.Windows.Forms.LinkLabel();
            this.labelContactSupport = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // ZentatroNotifyIcon
            // 
            this.ZentatroNotifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("ZentatroNotifyIcon.Icon")));
            this.ZentatroNotifyIcon.Text = "Zentatro";
            this.ZentatroNotifyIcon.Visible = true;
            this.ZentatroNotifyIcon.BalloonTipClicked += new System.EventHandler(this.ZentatroNotifyIcon_BalloonTipClicked);
            this.ZentatroNotifyIcon.BalloonTipClosed += new System.EventHandler(this.ZentatroNotifyIcon_BalloonTipClosed);
            this.ZentatroNotifyIcon.BalloonTipShown += new System.EventHandler(this.ZentatroNotifyIcon_BalloonTipShown);
            this.ZentatroNotifyIcon.Click += new System.EventHandler(this.ZentatroNotifyIcon_Click);
            this.ZentatroNotifyIcon.DoubleClick += new System.EventHandler(this.ZentatroNotifyIcon_DoubleClick);
            this.ZentatroNotifyIcon.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ZentatroNotifyIcon_MouseClick);
            this.ZentatroNotifyIcon.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.ZentatroNotifyIcon_MouseDoubleClick);
            this.ZentatroNotifyIcon.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ZentatroNotifyIcon_MouseDown);
            this.ZentatroNotifyIcon.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ZentatroNotifyIcon_MouseMove);
            this.ZentatroNotifyIcon.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ZentatroNotifyIcon_MouseUp);
            // 
            // conversionsUiList
            // 
            this.conversionsUiList.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.conversionsUiList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.conversionsUiList.GridLines = true;
            this.conversionsUiList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.conversionsUiList.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.conversionsUiList.LabelWrap = false;
            this.conversionsUiList.Location = new System.Drawing.Point(22, 88);
            this.conversionsUiList.MultiSelect = false;
            this.conversionsUiList.Name = "conversionsUiList";
            this.conversionsUiList.Size = new System.Drawing.Size(573, 208);
            this.conversionsUiList.TabIndex = 0;
            this.conversionsUiList.UseCompatibleStateImageBehavior = false;
            this.conversionsUiList.View = System.Windows.Forms.View.Details;
            this.conversionsUiList.ColumnWidthChanging += new System.Windows.Forms.ColumnWidthChangingEventHandler(this.conversionsUiList_ColumnWidthChanging);
            this.conversionsUiList.SelectedIndexChanged += new System.EventHandler(this.conversionsUiList_SelectedIndexChanged);
            this.conversionsUiList.SizeChanged += new System.EventHandler(this.conversionsUiList_SizeChanged);
            this.conversionsUiList.Click += new System.EventHandler(this.conversionsUiList_Click);
            this.conversionsUiList.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.conversionsUiList_KeyPress);
            this.conversionsUiList.MouseClick += new System.Windows.Forms.MouseEventHandler(this.conversionsUiList_MouseClick);
            this.conversionsUiList.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.conversionsUiList_MouseDoubleClick);
            // 
            // pictureBoxLogo
            // 
            this.pictureBoxLogo.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.pictureBoxLogo.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxLogo.Image")));
            this.pictureBoxLogo.Location = new System.Drawing.Point(191, 15);
            this.pictureBoxLogo.Name = "pictureBoxLogo";
            this.pictureBoxLogo.Size = new System.Drawing.Size(240, 40);
            this.pictureBoxLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBoxLogo.TabIndex = 1;
            this.pictureBoxLogo.TabStop = false;
            // 
            // buttonClear
            // 
            this.buttonClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClear.Location = new System.Drawing.Point(519, 50);
            this.buttonClear.Name = "buttonClear";
            this.buttonClear.Size = new System.Drawing.Size(76, 23);
            this.buttonClear.TabIndex = 2;
            this.buttonClear.Text = "Clear";
            this.buttonClear.UseVisualStyleBackColor = true;
            this.buttonClear.Click += new System.EventHandler(this.buttonClear_Click);
            // 
            // labelUpgradeAccount
            // 
            this.labelUpgradeAccount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelUpgradeAccount.AutoSize = true;
            this.labelUpgradeAccount.Location = new System.Drawing.Point(12, 313);
            this.labelUpgradeAccount.Name = "labelUpgradeAccount";
            this.labelUpgradeAccount.Size = new System.Drawing.Size(90, 13);
            this.labelUpgradeAccount.TabIndex = 3;
            this.labelUpgradeAccount.TabStop = true;
            this.labelUpgradeAccount.Text = "Upgrade account";
            this.labelUpgradeAccount.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.labelUpgradeAccount_LinkClicked);
            // 
            // labelContactSupport
            // 
            this.labelContactSupport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.labelContactSupport.AutoSize = true;
            this.labelContactSupport.Location = new System.Drawing.Point(482, 313);
            this.labelContactSupport.Name = "labelContactSupport";
            this.labelContactSupport.Size = new System.Drawing.Size(128, 13);
            this.labelContactSupport.TabIndex = 4;
            this.labelContactSupport.TabStop = true;
            this.labelContactSupport.Text = "support@zentatro.example";
            this.labelContactSupport.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.labelContactSupport_LinkClicked);
            // 
            // RecentConversions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(622, 335);
            this.Controls.Add(this.labelContactSupport);
            this.Controls.Add(this.labelUpgradeAccount);
            this.Controls.Add(this.buttonClear);
            this.Controls.Add(this.pictureBoxLogo);
            this.Controls.Add(this.conversionsUiList);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "RecentConversions";
            this.ShowInTaskbar = false;
            this.Text = "Recent conversions";
            this.Deactivate += new System.EventHandler(this.RecentConversions_Deactivate);
            this.Load += new System.EventHandler(this.RecentConversions_Load);
            this.Resize += new System.EventHandler(this.RecentConversions_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.NotifyIcon ZentatroNotifyIcon;
        private System.Windows.Forms.ListView conversionsUiList;
        private System.Windows.Forms.PictureBox pictureBoxLogo;
        private System.Windows.Forms.Button buttonClear;
        private System.Windows.Forms.LinkLabel labelUpgradeAccount;
        private System.Windows.Forms.LinkLabel labelContactSupport;
    }
}
