namespace CloudReporter.Views
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using CloudReporter.Tools;

    /// <summary>
    /// Edits the printed header: main config lines 3 to 10 (line 3 the heading, the others the
    /// company lines; lines 9 and 10 print at the right) and line 11, the logo path. These are the
    /// lines FileHandler.GetCompanyInfo and GetCompanyImage read.
    /// </summary>
    public class ReportLayout : Form
    {
        private const int FirstLine = 3;
        private const int ImageLine = 11;
        private TextBox[] lineBoxes = new TextBox[8];
        private TextBox imageBox = new TextBox();
        private Button imageButton = new Button();
        private Button saveButton = new Button();
        private Button cancelButton = new Button();

        public ReportLayout()
        {
            Text = "Report Layout";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(520, 380);
            List<string> config = FileHandler.ReadConfigFile();
            for (int i = 0; i < lineBoxes.Length; i++)
            {
                string caption = i == 0 ? "Überschrift" : (i < 6 ? "Firmenzeile " + i : "Rechts " + (i - 5));
                Controls.Add(new Label { Text = caption, Location = new System.Drawing.Point(12, 15 + i * 32), AutoSize = true });
                lineBoxes[i] = new TextBox { Text = config[FirstLine + i] };
                lineBoxes[i].SetBounds(130, 12 + i * 32, 370, 24);
                Controls.Add(lineBoxes[i]);
            }
            Controls.Add(new Label { Text = "Logo", Location = new System.Drawing.Point(12, 15 + 8 * 32), AutoSize = true });
            imageBox.Text = config[ImageLine];
            imageBox.SetBounds(130, 12 + 8 * 32, 330, 24);
            imageButton.SetBounds(465, 11 + 8 * 32, 35, 26);
            imageButton.Text = "...";
            imageButton.Click += imageButton_Click;
            saveButton.SetBounds(130, 330, 110, 30);
            saveButton.Text = "Speichern";
            saveButton.Click += saveButton_Click;
            cancelButton.SetBounds(250, 330, 110, 30);
            cancelButton.Text = "Abbrechen";
            cancelButton.Click += (s, e) => Close();
            Controls.AddRange(new Control[] { imageBox, imageButton, saveButton, cancelButton });
        }

        private void imageButton_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = "Bilder|*.png;*.jpg;*.jpeg;*.bmp;*.gif|Alle Dateien|*.*" })
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    imageBox.Text = dialog.FileName;
                }
            }
        }

        private void saveButton_Click(object sender, EventArgs e)
        {
            List<string> config = FileHandler.ReadConfigFile();
            for (int i = 0; i < lineBoxes.Length; i++)
            {
                config[FirstLine + i] = lineBoxes[i].Text.Trim();
            }
            config[ImageLine] = imageBox.Text.Trim();
            FileHandler.WriteConfigFile(config);
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
