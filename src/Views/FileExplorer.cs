namespace CloudReporter.Views
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;
    using CloudReporter.Cloud;
    using CloudReporter.Tools;

    /// <summary>
    /// Dashboard → DSFinV-K → Unterlagen: the documents in the cloud archive ("Archiv"), to open,
    /// save into a folder or delete.
    /// </summary>
    public class FileExplorer : Form
    {
        public string[] fileNames;

        private readonly ListBox fileList = new ListBox();

        public FileExplorer()
        {
            Text = "Unterlagen";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(480, 320);

            fileList.SetBounds(12, 12, 340, 296);
            fileList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            fileList.DoubleClick += OpenButton_Click;
            Button openButton = new Button { Text = "Öffnen", Bounds = new Rectangle(364, 12, 104, 28), Anchor = AnchorStyles.Top | AnchorStyles.Right };
            openButton.Click += OpenButton_Click;
            Button saveButton = new Button { Text = "Speichern", Bounds = new Rectangle(364, 46, 104, 28), Anchor = AnchorStyles.Top | AnchorStyles.Right };
            saveButton.Click += SaveButton_Click;
            Button deleteButton = new Button { Text = "Löschen", Bounds = new Rectangle(364, 80, 104, 28), Anchor = AnchorStyles.Top | AnchorStyles.Right };
            deleteButton.Click += DeleteButton_Click;
            Button closeButton = new Button { Text = "Schließen", DialogResult = DialogResult.OK, Bounds = new Rectangle(364, 280, 104, 28), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            Controls.AddRange(new Control[] { fileList, openButton, saveButton, deleteButton, closeButton });
            CancelButton = closeButton;
            Load += FileExplorer_Load;
        }

        private void FileExplorer_Load(object sender, EventArgs e)
        {
            foreach (string name in fileNames)
            {
                fileList.Items.Add(FileHandler.GetFileName(name));
            }
        }

        private async void OpenButton_Click(object sender, EventArgs e)
        {
            string name = (string)fileList.SelectedItem;
            if (name == null)
            {
                return;
            }
            // The document lands in the temp folder and opens with the program the system has for it.
            string path = await new ClientHttp().DownloadFile(name, "Archiv");
            if (path != null)
            {
                Process.Start(path);
            }
        }

        private async void SaveButton_Click(object sender, EventArgs e)
        {
            string name = (string)fileList.SelectedItem;
            if (name == null)
            {
                return;
            }
            using (FolderBrowserDialog folderDialog = new FolderBrowserDialog())
            {
                if (folderDialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                if (await new ClientHttp().DownloadFile(name, "Archiv", folderDialog.SelectedPath) != null)
                {
                    MessageBox.Show("Das Dokument " + name + " wurde gespeichert!", "Dokument speichern", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show("Das Dokument " + name + " konnte nicht gespeichert werden!", "Dokument speichern", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private async void DeleteButton_Click(object sender, EventArgs e)
        {
            string name = (string)fileList.SelectedItem;
            if (name == null || MessageBox.Show("Soll das Dokument " + name + " gelöscht werden?", "Dokument löschen", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }
            if (await new ClientHttp().DeleteFile(name))
            {
                fileList.Items.Remove(name);
            }
            else
            {
                MessageBox.Show("Das Dokument " + name + " konnte nicht gelöscht werden!", "Dokument löschen", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
