// Stand-in for the licence client's licence entry window (LicenseClient.Views.LicenseInput), part of the
// licence client stand-in. It only passes the code to the program's own Lizenz.ActivateLicense, or the stored
// licence to Lizenz.DeActivateLicense, and shows the licence server's answer. It grants nothing itself.
namespace LicenseClient.Views
{
    using System;
    using System.Drawing;
    using System.Net;
    using System.Windows.Forms;
    using CloudReporter.Cloud;
    using CloudReporter.Tools;

    public class LicenseInput : Form
    {
        private TextBox codeTextBox = new TextBox { Location = new Point(12, 32), Width = 360 };
        private Label answerLabel = new Label { Location = new Point(12, 100), Size = new Size(360, 48) };

        public LicenseInput()
        {
            Text = "Lizenz";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(384, 190);
            Button activateButton = new Button { Text = "Aktivieren", Location = new Point(12, 64), Width = 110 };
            Button deactivateButton = new Button { Text = "Deaktivieren", Location = new Point(132, 64), Width = 110 };
            Button closeButton = new Button { Text = "Schließen", Location = new Point(262, 152), Width = 110, DialogResult = DialogResult.Cancel };
            activateButton.Click += activateButton_Click;
            deactivateButton.Click += deactivateButton_Click;
            Controls.Add(new Label { Text = "Lizenzcode:", Location = new Point(12, 12), AutoSize = true });
            Controls.AddRange(new Control[] { codeTextBox, activateButton, deactivateButton, answerLabel, closeButton });
            CancelButton = closeButton;
        }

        private void activateButton_Click(object sender, EventArgs e)
        {
            HttpStatusCode status = new Lizenz().ActivateLicense(codeTextBox.Text.Trim());
            if (status == HttpStatusCode.OK)
                answerLabel.Text = "Lizenz aktiviert. Sie gilt ab dem nächsten Start.";
            else
                answerLabel.Text = "Aktivierung abgelehnt: " + Answer(status);
        }

        private void deactivateButton_Click(object sender, EventArgs e)
        {
            HttpStatusCode status = new Lizenz().DeActivateLicense(FileHandler.GetLicenseFromFile());
            if (status == HttpStatusCode.OK)
                answerLabel.Text = "Lizenz deaktiviert.";
            else
                answerLabel.Text = "Deaktivierung abgelehnt: " + Answer(status);
        }

        private static string Answer(HttpStatusCode status)
        {
            return "Status " + (int)status + " " + status + ", Fehlercode " + Lizenz.lastErrorCode;
        }
    }
}
