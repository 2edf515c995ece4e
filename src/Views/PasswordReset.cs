namespace CloudReporter.Views
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using CloudReporter.Cloud;

    /// <summary>
    /// Opened from SignOn: changes the cloud password with mail, old and new password. SignOn
    /// stores the new hash on the next sign-on. Closing the form shows SignOn again.
    /// </summary>
    public class PasswordReset : Form
    {
        private TextBox MailBox;
        private TextBox OldPassword;
        private TextBox NewPassword;
        private Button ResetButton;

        public PasswordReset()
        {
            Text = "EltaRo Cloud Password Reset";
            Name = "PasswordReset";
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ClientSize = new Size(420, 250);
            Font = new Font("Arial", 11F);
            MailBox = AddBox("E-Mail", 10, false);
            OldPassword = AddBox("Altes Passwort", 65, true);
            NewPassword = AddBox("Neues Passwort", 120, true);
            ResetButton = new Button { Text = "Password Reset", Location = new Point(10, 185), Size = new Size(400, 40), BackColor = SystemColors.MenuHighlight };
            ResetButton.Click += ResetButton_Click;
            Controls.Add(ResetButton);
            AcceptButton = ResetButton;
            FormClosed += PasswordReset_FormClosed;
        }

        private TextBox AddBox(string title, int top, bool masked)
        {
            Label label = new Label { Text = title, Location = new Point(10, top), AutoSize = true };
            TextBox box = new TextBox { Location = new Point(10, top + 22), Size = new Size(400, 25), UseSystemPasswordChar = masked };
            Controls.Add(label);
            Controls.Add(box);
            return box;
        }

        private void ResetButton_Click(object sender, EventArgs e)
        {
            // As on SignOn, an empty field does nothing.
            if (MailBox.Text.Length == 0 || OldPassword.Text.Length == 0 || NewPassword.Text.Length == 0)
            {
                return;
            }
            if (!new ClientHttp().ClientPasswordReset(MailBox.Text, OldPassword.Text, NewPassword.Text))
            {
                MessageBox.Show("Invalid E-Mail or Password", "Error during Password Reset", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            Close();
        }

        private void PasswordReset_FormClosed(object sender, FormClosedEventArgs e)
        {
            Form signOn = Application.OpenForms["SignOn"];
            if (signOn != null)
            {
                signOn.Show();
            }
        }
    }
}
