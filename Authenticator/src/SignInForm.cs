/*
 * Shows a username and password window whose button, which Enter also presses, passes both texts
 * to AuthenticationController.Authenticate. Usernames saved earlier feed the username box's
 * suggestions, and a username is saved only when those suggestions don't already hold it, so this
 * window adds no duplicates.
 */
using System;
using System.Windows.Forms;
using Controllers;

namespace Authenticator
{
    /// <summary>
    /// A good sign-in stores the account, remembers a new username and closes the window; any other
    /// answer is shown and the window stays open.
    /// </summary>
    public class SignInForm : Form
    {
        private TextBox textBoxUsername;
        private TextBox textBoxPassword;
        private Button buttonSignIn;
        private Label labelMessage;

        public SignInForm()
        {
            // InitializeComponent has to run first, because it creates textBoxUsername, which the
            // next lines fill.
            InitializeComponent();
            var usernames = AuthenticationController.LoadAutoCompleteCollection();
            // A null collection leaves the suggestions empty and does not stop the constructor.
            if (usernames != null)
                textBoxUsername.AutoCompleteCustomSource.AddRange(usernames.ToArray());
        }

        private void buttonSignIn_Click(object sender, EventArgs e)
        {
            string message = AuthenticationController.Authenticate(textBoxUsername.Text, textBoxPassword.Text);
            if (message == Messages.OK)
            {
                if (!textBoxUsername.AutoCompleteCustomSource.Contains(textBoxUsername.Text))
                    AuthenticationController.StoreToAutoCompleteCollection(textBoxUsername.Text);
                Close();
            }
            else
            {
                labelMessage.Text = message;
            }
        }

        private void InitializeComponent()
        {
            this.textBoxUsername = new TextBox();
            this.textBoxPassword = new TextBox();
            this.buttonSignIn = new Button();
            this.labelMessage = new Label();
            this.SuspendLayout();
            // 
            // textBoxUsername
            // 
            this.textBoxUsername.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            this.textBoxUsername.AutoCompleteSource = AutoCompleteSource.CustomSource;
            this.textBoxUsername.Location = new System.Drawing.Point(12, 12);
            this.textBoxUsername.Name = "textBoxUsername";
            this.textBoxUsername.Size = new System.Drawing.Size(260, 20);
            this.textBoxUsername.TabIndex = 0;
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Location = new System.Drawing.Point(12, 38);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.PasswordChar = '*';
            this.textBoxPassword.Size = new System.Drawing.Size(260, 20);
            this.textBoxPassword.TabIndex = 1;
            // 
            // buttonSignIn
            // 
            this.buttonSignIn.Location = new System.Drawing.Point(197, 64);
            this.buttonSignIn.Name = "buttonSignIn";
            this.buttonSignIn.Size = new System.Drawing.Size(75, 23);
            this.buttonSignIn.TabIndex = 2;
            this.buttonSignIn.Text = "Sign in";
            this.buttonSignIn.Click += new EventHandler(this.buttonSignIn_Click);
            // 
            // labelMessage
            // 
            this.labelMessage.Location = new System.Drawing.Point(12, 94);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new System.Drawing.Size(260, 20);
            // 
            // SignInForm
            // 
            this.AcceptButton = this.buttonSignIn;
            this.ClientSize = new System.Drawing.Size(284, 122);
            this.Controls.Add(this.textBoxUsername);
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.buttonSignIn);
            this.Controls.Add(this.labelMessage);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "SignInForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Sign in to Zentatro";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
