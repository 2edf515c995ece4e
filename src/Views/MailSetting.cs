namespace CloudReporter.Views
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Text.Json;
    using System.Windows.Forms;
    using LicenseClient;

    /// <summary>
    /// The SMTP account the reports are mailed with. Saved as AES-encrypted JSON in
    /// Config\MailAccount.TXT under the application folder, the file MainWin reads back.
    /// </summary>
    public class MailSetting : Form
    {
        private TextBox hostBox = new TextBox();
        private TextBox portBox = new TextBox();
        private CheckBox sslBox = new CheckBox();
        private TextBox userBox = new TextBox();
        private TextBox passwordBox = new TextBox();
        private TextBox senderBox = new TextBox();
        private Button saveButton = new Button();
        private Button cancelButton = new Button();

        public static string AccountPath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "MailAccount.TXT"); }
        }

        public MailSetting()
        {
            Text = "E-Mail Client";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(420, 260);
            passwordBox.UseSystemPasswordChar = true;
            sslBox.Text = "SSL/TLS";
            sslBox.AutoSize = true;
            string[] captions = { "SMTP-Server", "Port", "", "Benutzer", "Passwort", "Absender" };
            Control[] fields = { hostBox, portBox, sslBox, userBox, passwordBox, senderBox };
            for (int i = 0; i < fields.Length; i++)
            {
                Controls.Add(new Label { Text = captions[i], Location = new System.Drawing.Point(12, 15 + i * 32), AutoSize = true });
                fields[i].SetBounds(130, 12 + i * 32, 270, 24);
                Controls.Add(fields[i]);
            }
            saveButton.SetBounds(130, 210, 110, 30);
            saveButton.Text = "Speichern";
            saveButton.Click += saveButton_Click;
            cancelButton.SetBounds(250, 210, 110, 30);
            cancelButton.Text = "Abbrechen";
            cancelButton.Click += (s, e) => Close();
            Controls.Add(saveButton);
            Controls.Add(cancelButton);
        }

        public MailSetting(SMTPData data) : this()
        {
            hostBox.Text = data.Host;
            portBox.Text = data.Port.ToString();
            sslBox.Checked = data.SSL;
            userBox.Text = data.User;
            passwordBox.Text = data.Password;
            senderBox.Text = data.Sender;
        }

        /// <summary>
        /// The saved account, or null when none is saved.
        /// </summary>
        public static SMTPData ReadData()
        {
            if (!File.Exists(AccountPath))
            {
                return null;
            }
            string json = new AESConverter().Decrypt(Encoding.Default.GetString(File.ReadAllBytes(AccountPath)));
            return JsonSerializer.Deserialize<SMTPData>(json);
        }

        private void saveButton_Click(object sender, EventArgs e)
        {
            if (hostBox.Text.Trim().Length == 0 || !int.TryParse(portBox.Text.Trim(), out int port))
            {
                MessageBox.Show("Bitte SMTP-Server und Port angeben.", Text);
                return;
            }
            SMTPData data = new SMTPData
            {
                Host = hostBox.Text.Trim(),
                Port = port,
                SSL = sslBox.Checked,
                User = userBox.Text.Trim(),
                Password = passwordBox.Text,
                Sender = senderBox.Text.Trim()
            };
            byte[] bytes = Encoding.Default.GetBytes(new AESConverter().Encrypt(JsonSerializer.Serialize(data)));
            Directory.CreateDirectory(Path.GetDirectoryName(AccountPath));
            if (File.Exists(AccountPath))
            {
                File.Delete(AccountPath);
            }
            File.WriteAllBytes(AccountPath, bytes);
            DialogResult = DialogResult.OK;
            Close();
        }

        public class SMTPData
        {
            public string Host { get; set; }
            public int Port { get; set; }
            public bool SSL { get; set; }
            public string User { get; set; }
            public string Password { get; set; }
            public string Sender { get; set; }
        }
    }
}
