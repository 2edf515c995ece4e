namespace CloudReporter.Views
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using CloudReporter.Tools;

    /// <summary>
    /// Einstellungen: input mode (0 cloud, 1 cloud with report files, 2 registers, 3 fiscal), auto
    /// sign-on and auto retrieval. Loads config lines 14-16; on OK the statics hold the choice as
    /// ints and MainWin saves them.
    /// </summary>
    public class DataInput : Form
    {
        public static int DataInputSelect;
        public static int IsAutoCheckIn;
        public static int IsAutoRetrivial;

        private readonly RadioButton[] inputButtons = new RadioButton[4];
        private readonly CheckBox autoCheckInBox = new CheckBox();
        private readonly CheckBox autoRetrivialBox = new CheckBox();

        public DataInput()
        {
            Text = "Einstellungen";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(320, 270);

            GroupBox inputGroup = new GroupBox { Text = "Datenquelle", Location = new Point(10, 10), Size = new Size(300, 140) };
            string[] names = { "Cloud", "Cloud mit Berichtsdateien", "Kassen direkt", "Fiskal" };
            for (int i = 0; i < inputButtons.Length; i++)
            {
                inputButtons[i] = new RadioButton { Text = names[i], Location = new Point(15, 25 + i * 27), AutoSize = true };
                inputGroup.Controls.Add(inputButtons[i]);
            }
            autoCheckInBox.Text = "Automatisch anmelden";
            autoCheckInBox.Location = new Point(25, 160);
            autoCheckInBox.AutoSize = true;
            autoRetrivialBox.Text = "Automatischer Abruf";
            autoRetrivialBox.Location = new Point(25, 190);
            autoRetrivialBox.AutoSize = true;
            Button okButton = new Button { Text = "OK", Location = new Point(130, 228), Size = new Size(85, 28) };
            okButton.Click += okButton_Click;
            Button cancelButton = new Button { Text = "Abbrechen", Location = new Point(225, 228), Size = new Size(85, 28), DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { inputGroup, autoCheckInBox, autoRetrivialBox, okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;

            // Unreadable values count as 0, as MainWin reads them.
            List<string> cfg = FileHandler.ReadConfigFile();
            int.TryParse(cfg[14], out int input);
            int.TryParse(cfg[15], out int autoCheckIn);
            int.TryParse(cfg[16], out int autoRetrivial);
            inputButtons[input >= 0 && input < inputButtons.Length ? input : 0].Checked = true;
            autoCheckInBox.Checked = autoCheckIn == 1;
            autoRetrivialBox.Checked = autoRetrivial == 1;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            DataInputSelect = Array.FindIndex(inputButtons, b => b.Checked);
            IsAutoCheckIn = autoCheckInBox.Checked ? 1 : 0;
            IsAutoRetrivial = autoRetrivialBox.Checked ? 1 : 0;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
