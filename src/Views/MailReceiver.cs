namespace CloudReporter.Views
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Net.Mail;
    using System.Windows.Forms;

    /// <summary>
    /// Asks for recipients, subject and text and sends the report files as attachments over SMTP
    /// with the account saved in the E-Mail Client settings.
    /// </summary>
    public class MailReceiver : Form
    {
        private List<string> files;
        private TextBox toBox = new TextBox();
        private TextBox subjectBox = new TextBox();
        private TextBox bodyBox = new TextBox();
        private ListBox fileList = new ListBox();
        private Button sendButton = new Button();
        private Button cancelButton = new Button();

        public MailReceiver(List<string> files)
        {
            this.files = files;
            Text = "Mail";
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new System.Drawing.Size(520, 420);
            Controls.Add(new Label { Text = "An (mit ; getrennt)", Location = new System.Drawing.Point(12, 15), AutoSize = true });
            toBox.SetBounds(140, 12, 360, 24);
            Controls.Add(new Label { Text = "Betreff", Location = new System.Drawing.Point(12, 47), AutoSize = true });
            subjectBox.SetBounds(140, 44, 360, 24);
            subjectBox.Text = "Reports";
            Controls.Add(new Label { Text = "Text", Location = new System.Drawing.Point(12, 79), AutoSize = true });
            bodyBox.Multiline = true;
            bodyBox.ScrollBars = ScrollBars.Vertical;
            bodyBox.SetBounds(140, 76, 360, 150);
            Controls.Add(new Label { Text = "Anhänge", Location = new System.Drawing.Point(12, 239), AutoSize = true });
            fileList.SetBounds(140, 236, 360, 120);
            foreach (string file in files)
            {
                fileList.Items.Add(Path.GetFileName(file));
            }
            sendButton.SetBounds(140, 372, 110, 30);
            sendButton.Text = "Senden";
            sendButton.Click += sendButton_Click;
            cancelButton.SetBounds(260, 372, 110, 30);
            cancelButton.Text = "Abbrechen";
            cancelButton.Click += (s, e) => Close();
            Controls.AddRange(new Control[] { toBox, subjectBox, bodyBox, fileList, sendButton, cancelButton });
            // Opened from the menu of the maximized main window, it would stay behind it.
            Shown += (s, e) => Activate();
        }

        private void sendButton_Click(object sender, EventArgs e)
        {
            try
            {
                MailSetting.SMTPData data = MailSetting.ReadData();
                if (data == null)
                {
                    MessageBox.Show("Bitte zuerst Konfiguration → E-Mail Client einrichten.", Text);
                    return;
                }
                using (MailMessage message = new MailMessage { From = new MailAddress(data.Sender), Subject = subjectBox.Text, Body = bodyBox.Text })
                using (SmtpClient client = new SmtpClient(data.Host, data.Port) { EnableSsl = data.SSL })
                {
                    foreach (string to in toBox.Text.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        message.To.Add(to.Trim());
                    }
                    foreach (string file in files)
                    {
                        message.Attachments.Add(new Attachment(file));
                    }
                    if (!string.IsNullOrEmpty(data.User))
                    {
                        client.Credentials = new NetworkCredential(data.User, data.Password);
                    }
                    try
                    {
                        client.Send(message);
                    }
                    finally
                    {
                        // Mono's MailMessage.Dispose leaves the attachment files open
                        foreach (Attachment attachment in message.Attachments) attachment.Dispose();
                    }
                }
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Mail nicht gesendet: " + ex.Message, Text);
            }
        }
    }
}
