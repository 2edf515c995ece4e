namespace CloudReporter.Views
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Text.Json;
    using System.Windows.Forms;
    using CloudReporter.Cloud;

    /// <summary>
    /// Dashboard → DSFinV-K → Übersicht: the fiscal day records of a month per shop and register,
    /// as the cloud holds them.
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
            Button closeButton = new Button { Text = "Schließen", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(678, 380, 90, 28), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            Controls.AddRange(new Control[] { monthPicker, recordList, closeButton });
            CancelButton = closeButton;
            Load += MonthPicker_ValueChanged;
        }

        private async void MonthPicker_ValueChanged(object sender, EventArgs e)
        {
            // The service answers "" when it has no answer for the month; the list then stays empty.
            string responce = await new ClientHttp().GetDsFinVKFileInfo(monthPicker.Value.ToString("yyyyMM"));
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
                recordList.Items.Add(item);
            }
        }
    }
}
