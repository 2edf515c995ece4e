namespace CloudReporter.Views
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using CloudReporter.Tools;

    /// <summary>
    /// Shows the DATEV log that DatevLogFile writes, newest line last.
    /// </summary>
    public class DatevLogView : Form
    {
        private readonly TextBox logBox = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill };

        public DatevLogView()
        {
            Text = "DATEV Log Datei";
            ClientSize = new Size(760, 400);
            Button closeButton = new Button { Text = "Schließen", Dock = DockStyle.Bottom };
            closeButton.Click += (s, e) => Close();
            Controls.Add(logBox);
            Controls.Add(closeButton);
            ActiveControl = closeButton;
            logBox.Text = File.Exists(DatevLogFile.LogFilePath) ? File.ReadAllText(DatevLogFile.LogFilePath) : string.Empty;
        }
    }
}
