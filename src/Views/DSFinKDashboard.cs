namespace CloudReporter.Views
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Text.Json;
    using System.Windows.Forms;
    using CloudReporter.Cloud;

    /// <summary>
    /// Dashboard → DSFinV-K → Übersicht: the fiscal day records of a month per shop and register,
    /// as the cloud holds them, and the download of a chosen day's DSFinV-K and TAR files.
    /// </summary>
    public class DSFinKDashboard : Form
    {
        public class dsfinprotocol
        {
            public long CurTime { get; set; }
            public int ShopNo { get; set; }
            public int ECRNo { get; set; }
            public string DSFinFileName { get; set; }
            public string TarFileName { get; set; }
        }

        public class DsfinResponce
        {
            public List<dsfinprotocol> InfoData { get; set; }
        }

        private readonly DateTimePicker monthPicker = new DateTimePicker();
        private readonly ListView recordList = new ListView();

        public DSFinKDashboard()
        {
            Text = "DSFinV-K Übersicht";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(780, 420);

            Controls.Add(new Label { Text = "Monat", Location = new Point(12, 16), AutoSize = true });
            monthPicker.Format = DateTimePickerFormat.Custom;
            monthPicker.CustomFormat = "MM.yyyy";
            monthPicker.ShowUpDown = true;
            monthPicker.SetBounds(70, 12, 110, 24);
            monthPicker.ValueChanged += MonthPicker_ValueChanged;
            recordList.View = View.Details;
            recordList.FullRowSelect = true;
            recordList.MultiSelect = false;
            recordList.HideSelection = false;
            recordList.SetBounds(12, 46, 756, 324);
            recordList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            recordList.Columns.Add("Tag", 90);
            recordList.Columns.Add("Filiale", 60);
            recordList.Columns.Add("Kasse", 60);
            recordList.Columns.Add("DSFinV-K Datei", 270);
            recordList.Columns.Add("TAR Datei", 270);
            Button downloadButton = new Button { Text = "Herunterladen", Bounds = new Rectangle(560, 380, 110, 28), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            downloadButton.Click += DownloadButton_Click;
            Button closeButton = new Button { Text = "Schließen", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(678, 380, 90, 28), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            Controls.AddRange(new Control[] { monthPicker, recordList, downloadButton, closeButton });
            CancelButton = closeButton;
            Load += MonthPicker_ValueChanged;
        }

        private async void MonthPicker_ValueChanged(object sender, EventArgs e)
        {
            // The service answers "" when it has no answer for the month; the list then stays empty.
            // An answer for a month that is no longer chosen is dropped.
            string month = monthPicker.Value.ToString("yyyyMM");
            string responce = await new ClientHttp().GetDsFinVKFileInfo(month);
            if (month != monthPicker.Value.ToString("yyyyMM"))
            {
                return;
            }
            recordList.Items.Clear();
            if (String.IsNullOrEmpty(responce))
            {
                return;
            }
            foreach (dsfinprotocol info in JsonSerializer.Deserialize<DsfinResponce>(responce).InfoData ?? new List<dsfinprotocol>())
            {
                ListViewItem item = new ListViewItem(DateTime.FromFileTime(info.CurTime).ToString("dd.MM.yyyy"));
                item.SubItems.Add(info.ShopNo.ToString());
                item.SubItems.Add(info.ECRNo.ToString());
                item.SubItems.Add(info.DSFinFileName);
                item.SubItems.Add(info.TarFileName);
                item.Tag = info;
                recordList.Items.Add(item);
            }
        }

        private async void DownloadButton_Click(object sender, EventArgs e)
        {
            if (recordList.SelectedItems.Count == 0)
            {
                return;
            }
            dsfinprotocol info = (dsfinprotocol)recordList.SelectedItems[0].Tag;
            using (FolderBrowserDialog folderDialog = new FolderBrowserDialog())
            {
                if (folderDialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                // The cloud keeps a day's files under ShopNo\ECRNo\Fiscal\yyyyMMdd, as MainWin fetches them.
                string loadPath = Path.Combine(info.ShopNo.ToString(), info.ECRNo.ToString(), "Fiscal", DateTime.FromFileTime(info.CurTime).ToString("yyyyMMdd"));
                bool saved = true;
                foreach (string name in new[] { info.DSFinFileName, info.TarFileName })
                {
                    if (!String.IsNullOrEmpty(name))
                    {
                        saved &= await new ClientHttp().DownloadFile(name, loadPath, folderDialog.SelectedPath) != null;
                    }
                }
                if (saved)
                {
                    MessageBox.Show("Die Daten wurden erfolgreich gesichert!", "DSFinV-K", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show("Die Daten konnten nicht geladen werden!", "DSFinV-K", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
    }
}
