/*
 * Signs the user on through ClientHttp and, if the account has shops, stores the e-mail and a
 * password hash in Cloud.CFG before opening the main window. Enter in the e-mail box moves focus
 * on, and Enter in the password box runs the same sign-on as the button. userName is static, so
 * its value outlives this form. Password reset and the cancel label each open another window and
 * hide this one instead of closing it.
 */
using System;
using System.Collections.Generic;
using CloudReporter.Cloud;
using System.Windows.Forms;
using System.Text;
using System.Security.Cryptography;

namespace CloudReporter.Views
{
    public partial class SignOn : Form
    {
        /// <summary>
        /// Held in a static field, so one account record is shared across forms for the life of the
        /// process.
        /// </summary>
        public class UserAccount
        {
            public string ApiKey { get; set; }
            public int MainCustNo { get; set; }
            public int CustomerNo { get; set; }
            public string Company { get; set; }
            public int CanOrder { get; set; }
            public bool Activ { get; set; }
        }

        public static UserAccount userAccount = new UserAccount();
        public static string userName = string.Empty;

        public SignOn()
        {
            InitializeComponent();
        }

        private void SignOn_Load(object sender, EventArgs e)
        {
        }

        private void MailBoxLeave(object sender, EventArgs e)
        {
        }

        private void PasswordLeave(object sender, EventArgs e)
        {
        }

        private void SignOnButton_Click(object sender, EventArgs e)
        {
            // With either box empty the click does nothing and shows no message.
            if (MailBox.Text.Length != 0 && Password.Text.Length != 0)
            {
                ClientHttp cloudHandler = new ClientHttp();

                if (cloudHandler.ClientSignOn(MailBox.Text, Password.Text))
                {

                    userName = MailBox.Text;

                    // The shop count comes from a second, new ClientHttp and must be above zero
                    // before anything is saved.
                    if (new ClientHttp().GetShops()>0)
                    {
                        Tools.FileHandler.ReadConfigFile();
                        Tools.FileHandler fileHandler = new Tools.FileHandler();

                        List<String> list = fileHandler.GetConfigFile("Cloud.CFG");
                        string passwordHash = string.Empty;

                        using (SHA256 shA256 = SHA256.Create())
                        {
                            // Pads the list with single spaces until it has at least seven entries
                            // so slots 4 and 5 exist; e.g. a three-entry file gains four blanks.
                            for (int i = list.Count; i <= 6; i++)
                            {
                                list.Add(" ");
                            }
                            // Slot 4 gets the e-mail in Base64, slot 5 the Base64 of the SHA-256
                            // of the password's ASCII bytes; all other slots keep what the file
                            // had.
                            list[4] = Convert.ToBase64String(Encoding.ASCII.GetBytes(MailBox.Text));
                            passwordHash = Convert.ToBase64String(shA256.ComputeHash(Encoding.ASCII.GetBytes(Password.Text)));
                            list[5] = passwordHash;

                            new Tools.FileHandler().SetConfigFile("Cloud.CFG", list);
                        }

                        Main main = new Main();
                        main.Show();
                        // Hide instead of Close keeps this form alive while Main runs.
                        Hide();
                    }
                    else
                    {
                        // Sign-on stays shown, so the user can try another account or choose Abbruch.
                        MessageBox.Show("No Shops Selected", "Configuration Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
                else
                {
                    MessageBox.Show("Invalid E-Mail or Password", "Error during Sign On", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }

        private void PasswordReset_Click(object sender, EventArgs e)
        {
            PasswordReset form = new PasswordReset();
            form.Show();
            this.Hide();
        }

        private void Password_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                SignOnButton_Click(sender, e);
            }
        }

        private void MailBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Moves focus forward in tab order, into nested controls and wrapping at the end.
                this.SelectNextControl((Control)sender, true, true, true, true);
            }
        }

        private void SignOn_FormClosed(object sender, FormClosedEventArgs e)
        {

        }

        private void breakLabel_Click(object sender, EventArgs e)
        {
            // Opens Main without signing on, so userName is not set on this path.
            Main form = new Main();
            form.Show();
            this.Hide();
        }
    }
}
