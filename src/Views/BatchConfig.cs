namespace CloudReporter.Views
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using CloudReporter.ReportBoxes;
    using CloudReporter.Tools;

    /// <summary>
    /// Creates, edits and deletes the batch files BatchReports\&lt;Name&gt;.REP that ReportPrint reads:
    /// line 1 up to eight positions in BoxText.ReportCounter, line 2 the matching 0/1 spreadsheet
    /// flags, both ';'-separated without a trailing ';'.
    /// </summary>
    public class BatchConfig : Form
    {
        private const int Slots = 8;
        private ComboBox nameBox = new ComboBox();
        private ComboBox[] reportBoxes = new ComboBox[Slots];
        private CheckBox[] excelBoxes = new CheckBox[Slots];
        private Button saveButton = new Button();
        private Button deleteButton = new Button();
        private Button closeButton = new Button();

        public BatchConfig()
        {
            Text = "Batch Report";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(520, 110 + Slots * 30);
            Controls.Add(new Label { Text = "Name", Location = new System.Drawing.Point(12, 15), AutoSize = true });
            nameBox.SetBounds(90, 12, 300, 24);
            nameBox.SelectedIndexChanged += nameBox_SelectedIndexChanged;
            Controls.Add(nameBox);
            // Entry 0 of each list means "no report"; entry i is position i in BoxText.ReportCounter.
            List<string> names = new List<string> { "-" };
            for (int i = 1; i < BoxText.ReportCounter.Length; i++)
            {
                names.Add(BoxText.getHeadText(BoxText.ReportCounter[i]));
            }
            for (int i = 0; i < Slots; i++)
            {
                Controls.Add(new Label { Text = "Report " + (i + 1), Location = new System.Drawing.Point(12, 53 + i * 30), AutoSize = true });
                reportBoxes[i] = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
                reportBoxes[i].SetBounds(90, 50 + i * 30, 300, 24);
                reportBoxes[i].Items.AddRange(names.ToArray());
                reportBoxes[i].SelectedIndex = 0;
                excelBoxes[i] = new CheckBox { Text = "Excel", Location = new System.Drawing.Point(405, 50 + i * 30), AutoSize = true };
                Controls.Add(reportBoxes[i]);
                Controls.Add(excelBoxes[i]);
            }
            int y = 60 + Slots * 30;
            saveButton.SetBounds(90, y, 100, 30);
            saveButton.Text = "Speichern";
            saveButton.Click += saveButton_Click;
            deleteButton.SetBounds(200, y, 100, 30);
            deleteButton.Text = "Löschen";
            deleteButton.Click += deleteButton_Click;
            closeButton.SetBounds(310, y, 100, 30);
            closeButton.Text = "Schließen";
            closeButton.Click += (s, e) => Close();
            Controls.AddRange(new Control[] { saveButton, deleteButton, closeButton });
            LoadNames();
        }

        private static string BatchPath(string name)
        {
            return Path.Combine(Directory.GetCurrentDirectory(), "BatchReports", name + ".REP");
        }

        private void LoadNames()
        {
            nameBox.Items.Clear();
            foreach (string file in FileHandler.GetBatchFiles() ?? new string[0])
            {
                string name = FileHandler.GetFileName(file);
                if (name.EndsWith(".REP"))
                {
                    nameBox.Items.Add(name.Substring(0, name.Length - 4));
                }
            }
        }

        private void nameBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            List<string> lines = FileHandler.ReadBatchFile(BatchPath(nameBox.Text));
            string[] reports = lines.Count > 0 ? lines[0].Split(';') : new string[0];
            string[] flags = lines.Count > 1 ? lines[1].Split(';') : new string[0];
            for (int i = 0; i < Slots; i++)
            {
                int.TryParse(i < reports.Length ? reports[i] : "0", out int position);
                reportBoxes[i].SelectedIndex = position > 0 && position < BoxText.ReportCounter.Length ? position : 0;
                excelBoxes[i].Checked = i < flags.Length && flags[i].Trim() == "1";
            }
        }

        private void saveButton_Click(object sender, EventArgs e)
        {
            string name = nameBox.Text.Trim();
            // Empty slots are left out, so the positions follow each other and line 2 stays in step.
            List<int> slots = Enumerable.Range(0, Slots).Where(i => reportBoxes[i].SelectedIndex > 0).ToList();
            if (name.Length == 0 || slots.Count == 0)
            {
                MessageBox.Show("Bitte einen Namen und mindestens einen Report wählen.", Text);
                return;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(BatchPath(name)));
            File.WriteAllLines(BatchPath(name), new[]
            {
                string.Join(";", slots.Select(i => reportBoxes[i].SelectedIndex)),
                string.Join(";", slots.Select(i => excelBoxes[i].Checked ? 1 : 0))
            });
            LoadNames();
            nameBox.Text = name;
        }

        private void deleteButton_Click(object sender, EventArgs e)
        {
            if (File.Exists(BatchPath(nameBox.Text.Trim())))
            {
                File.Delete(BatchPath(nameBox.Text.Trim()));
            }
            LoadNames();
            nameBox.Text = string.Empty;
            for (int i = 0; i < Slots; i++)
            {
                reportBoxes[i].SelectedIndex = 0;
                excelBoxes[i].Checked = false;
            }
        }
    }
}
