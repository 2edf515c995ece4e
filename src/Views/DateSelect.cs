using CloudReporter.Language;
using System;
using System.Windows.Forms;

namespace CloudReporter.Views
{
    /// <summary>
    /// selection of date
    /// </summary>
    public partial class DateSelect : System.Windows.Forms.Form
    {
        public DateTime startdt;
        public DateTime enddt;
        public DateTime time;

        public DateSelect()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // The picker shows only HH:mm, so the default start is 05:00 and the date part is
            // never seen.
            timePicker.Value = new DateTime(2001, 10, 20, 5, 0, 0);
            // Monatskalender auf max 31 Tage begrenzen
            monthCalendar.MaxSelectionCount = 31;

            this.Text = LangHandler.GetFieldString(64);
        }

        /// <summary>
        /// OK button action
        /// </summary>
        private void OKButton_Click(object sender, EventArgs e)
        {
            // The range is at most 31 days, inclusive. A single click gives equal start and end.
            startdt = monthCalendar.SelectionStart;
            enddt = monthCalendar.SelectionEnd;
            time = timePicker.Value;

            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
