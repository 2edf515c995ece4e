/*
 * Fills an owner-drawn ListView inside a GroupBox with a three-column stock report (item number,
 * description, quantity) built from semicolon-separated lines. Create takes the GroupBox's first
 * control as the ListView, adds the columns, hooks the draw and resize handlers and fills the
 * rows. Refresh only clears and refills the rows, so it relies on Create having already run on the
 * same list. Both methods store the GroupBox in FinForm, which the resize handler later reads to
 * size the columns. Lines with three or more fields become data rows, shorter lines become bold
 * heading rows, and a failed fetch shows a single not-found row.
 */
using CloudReporter.Tools;
using CloudReporter.Cloud;
using CloudReporter.Language;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using CloudReporter.Reporter.Tools;
using static CloudReporter.Cloud.ClientHttp;

namespace CloudReporter.ReportBoxes
{
    class StockWin
    {
        /// <summary>
        /// GroupBox from the latest Create or Refresh call; SizeLastColumn takes its column widths
        /// from this box's width rather than from the list's.
        /// </summary>
        GroupBox FinForm;
        // One font for every heading row, so refreshes do not leave a new font per row behind.
        static readonly Font TitleFont = new Font("Arial", 13, FontStyle.Bold);
        /// <summary>
        /// Sets up the list and fills it for report ReportNum. Each call adds three more columns
        /// and another set of handlers to the same ListView, so later updates go through Refresh
        /// instead.
        /// </summary>
        public void Create(GroupBox finForm, int ReportNum)
        {
            FinForm = finForm;
            SalesResponce sd;
            // In onlineCloud input mode no request is made and a freshly constructed SalesResponce
            // is used; in any other mode the report is fetched through ClientHttp.
            if (Main.CurDataInput == (int)ClientOnline.DataInputType.onlineCloud)
                sd = new SalesResponce();
            else
            {
                ClientHttp ch = new ClientHttp();
                sd = ch.GetCloudReport(ReportNum);
            }
            List<string> hdr = new List<string>();
            hdr.Add(LangHandler.GetFieldString(LangHandler.PluNo));
            hdr.Add(LangHandler.GetFieldString(LangHandler.Description));
            hdr.Add(LangHandler.GetFieldString(LangHandler.Quantity));

            // The GroupBox's first child must be a ListView; any other control makes this cast
            // throw.
            var lv = (ListView)FinForm.Controls[0];
            lv.DrawColumnHeader += new DrawListViewColumnHeaderEventHandler(listView_DrawColumnHeader);
            lv.DrawSubItem += new DrawListViewSubItemEventHandler(listView_DrawSubItem);
            lv.DrawItem += new DrawListViewItemEventHandler(listView_DrawItem);
            lv.Resize += new EventHandler(listView_Resize);
            // With OwnerDraw on, painting goes through the three draw handlers hooked above.
            lv.OwnerDraw = true;
            hdr.ForEach(x => lv.Columns.Add(x));
            lv.Columns[0].TextAlign = HorizontalAlignment.Right;
            lv.Columns[1].TextAlign = HorizontalAlignment.Right;
            lv.Columns[2].TextAlign = HorizontalAlignment.Right;
            // Sizes the columns once here; after this, listView_Resize repeats the sizing whenever
            // the list changes size.
            SizeLastColumn(lv);
            // A failed fetch leaves one row holding the not-found text and returns before
            // SalesData is read.
            if (!sd.Success)
            {
                ListViewItem lvi = new ListViewItem(LangHandler.GetFieldString(LangHandler.NoFound));
                lvi.SubItems.Add(" ");
                lv.Items.Add(lvi);
                return;
            }
            foreach (string s in sd.SalesData)
            {
                string[] data = s.Split(';');
                // Three or more fields make a data row; any fields after the third are ignored.
                if (data.Length > 2)
                {
                    ListViewItem lvi = new ListViewItem(data[0]);
                    lvi.SubItems.Add(data[1]);
                    decimal Val;
                    Val = 0;
                    // An unparsable quantity is logged together with its whole line, and the row
                    // then shows 0.
                    try
                    {
                        Val = decimal.Parse(data[2], CultureInfo.InvariantCulture);
                    }
                    catch (Exception ex)
                    {
                        WriteException.ErrorLogging(ex, s);
                    }

                    // Pad width: if GetDecimalPlaces returns 4, pls becomes 4-2+10 = 12 and then
                    // -12; a result of 0 skips the subtraction and gives -10. The negative
                    // alignment left-aligns the text and pads it with spaces to that many
                    // characters.
                    int pls = CloudReporter.Tools.Library.GetDecimalPlaces(Val);
                    if (pls > 0)
                        pls -= 2;
                    pls += 10;
                    pls *= -1;
                    // The #.#### pattern drops the leading zero of a fraction (0.25 gives ".25"),
                    // so a literal "0" is prefixed and pls++ narrows the field by one, for example
                    // from -12 to -11.
                    if (Val < 1 && Val > 0)
                    {
                        pls++;
                        lvi.SubItems.Add(String.Format("0{0," + pls.ToString() + ":#.####}", Val));
                    }
                    else if (Val < 0 && Val > -1)
                    {
                        // A fraction such as -0.25 is made positive so the pattern yields ".25",
                        // and the "-0" prefix then gives "-0.25".
                        Val *= -1;
                        lvi.SubItems.Add(String.Format("-0{0," + pls.ToString() + ":#.####}", Val));
                    }
                    else
                    {
                        // Larger magnitudes format directly, for example 12.5 as "12.5", with up
                        // to four decimals kept. Zero also lands here and, because # prints
                        // nothing for a zero digit, appears only as padding.
                        lvi.SubItems.Add(String.Format("{0," + pls.ToString() + ":#.####}", Val));
                    }

                    lv.Items.Add(lvi);
                }
                else
                {
                    // Fewer than three fields make a heading row: the first field is the item text
                    // and the second, when present, is drawn in the shared bold font.
                    ListViewItem lvi = new ListViewItem(data[0]);
                    if (data.Length > 1)
                        lvi.SubItems.Add(data[1], Color.Black, Color.White, TitleFont);
                    lv.Items.Add(lvi);
                }
            }
        }
        /// <summary>
        /// Re-fetches and rebuilds only the rows; the columns, handlers and initial sizing come
        /// from an earlier Create on the same ListView. Each line is handled exactly as in Create.
        /// </summary>
        public void Refresh(GroupBox finForm, int ReportNum)
        {
            FinForm = finForm;
            SalesResponce sd;
            if (Main.CurDataInput == (int)ClientOnline.DataInputType.onlineCloud)
                sd = new SalesResponce();
            else
            {
                ClientHttp ch = new ClientHttp();
                sd = ch.GetCloudReport(ReportNum);
            }

            var lv = (ListView)FinForm.Controls[0];
            // The old rows are removed before the success check, so a failed fetch replaces the
            // previous report with the single not-found row.
            lv.Items.Clear();
            if (!sd.Success)
            {
                ListViewItem lvi = new ListViewItem(LangHandler.GetFieldString(LangHandler.NoFound));
                lvi.SubItems.Add(" ");
                lv.Items.Add(lvi);
                return;
            }
            foreach (string s in sd.SalesData)
            {
                string[] data = s.Split(';');
                if (data.Length > 2)
                {
                    ListViewItem lvi = new ListViewItem(data[0]);
                    lvi.SubItems.Add(data[1]);
                    decimal Val;
                    Val = 0;
                    try
                    {
                        Val = decimal.Parse(data[2], CultureInfo.InvariantCulture);
                    }
                    catch (Exception ex)
                    {
                        WriteException.ErrorLogging(ex, s);
                    }

                    int pls = CloudReporter.Tools.Library.GetDecimalPlaces(Val);
                    if (pls > 0)
                        pls -= 2;
                    pls += 10;
                    pls *= -1;
                    if (Val < 1 && Val > 0)
                    {
                        pls++;
                        lvi.SubItems.Add(String.Format("0{0," + pls.ToString() + ":#.####}", Val));
                    }
                    else if (Val < 0 && Val > -1)
                    {
                        Val *= -1;
                        lvi.SubItems.Add(String.Format("-0{0," + pls.ToString() + ":#.####}", Val));
                    }
                    else
                    {
                        lvi.SubItems.Add(String.Format("{0," + pls.ToString() + ":#.####}", Val));
                    }

                    lv.Items.Add(lvi);
                }
                else
                {
                    ListViewItem lvi = new ListViewItem(data[0]);
                    if (data.Length > 1)
                        lvi.SubItems.Add(data[1], Color.Black, Color.White, TitleFont);
                    lv.Items.Add(lvi);
                }
            }
        }
        /// <summary>
        /// Paints each header cell as a light gray block with its text centred in a 12-point
        /// monospace font, so the header text is centred whatever the column's TextAlign is. The
        /// font and StringFormat are created and disposed on every call.
        /// </summary>
        private void listView_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            using (StringFormat sf = new StringFormat())
            {
                sf.Alignment = StringAlignment.Center;

                // Draw the header text.
                using (Font headerFont =
                   new Font(System.Drawing.FontFamily.GenericMonospace, 12))
                {
                    e.Graphics.FillRectangle(Brushes.LightGray, e.Bounds);
                    e.Graphics.DrawString(e.Header.Text, headerFont,
                        Brushes.Black, e.Bounds, sf);
                }
            }
        }
        /// <summary>
        /// First-column cells are drawn right-aligned; all other cells use DrawText's default
        /// flags.
        /// </summary>
        private void listView_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            TextFormatFlags flags = TextFormatFlags.Default ;
            if (e.ColumnIndex == 0)
            {
                flags = TextFormatFlags.Right;
                e.DrawText(flags);
            }
            else
            {
                e.DrawText();
            }
        }
        /// <summary>
        /// Lets the list draw the item itself and only sets its back colour, so even-indexed rows
        /// are white and odd-indexed rows are light gray (245,245,245).
        /// </summary>
        private void listView_DrawItem(object sender, DrawListViewItemEventArgs e)
        {
            // Draw the background and focus rectangle for a selected item.
            e.DrawDefault = true;
            // The colour is set only when it changes: Mono redraws the item on every assignment.

            if ((e.ItemIndex % 2) == 1)
            {
                if (e.Item.BackColor != Color.FromArgb(245, 245, 245)) e.Item.BackColor = Color.FromArgb(245, 245, 245);
            }
            else
            {
                if (e.Item.BackColor != Color.FromArgb(255, 255, 255)) e.Item.BackColor = Color.FromArgb(255, 255, 255);
            }

            // Sub-items take the item's style, so the stripe colour covers every cell of the row.
            e.Item.UseItemStyleForSubItems = true;
        }
        /// <summary>
        /// Keeps the column widths in step with the GroupBox whenever the list is resized.
        /// </summary>
        private void listView_Resize(object sender, EventArgs e)
        {
            // Get a reference to the sending ListView.
            ListView lv = (ListView)sender;
            // Call the routine that resizes the last column to fill the 
            // lv's client area.
            SizeLastColumn(lv);
        }
        /// <summary>
        /// The first two columns each get a third of FinForm's width, so a 600-pixel box gives 200
        /// and 200. The width of -2 makes the ListView auto-size the last column.
        /// </summary>
        private void SizeLastColumn(ListView lv)
        {
            // Set the width of the last column to the width of the 
            // lv control's client area. This will cause the control
            // to automatically create a horizontal scrollbar when
            // the column header exceeds the width of lv.
            lv.Columns[0].Width = FinForm.Width / 3;
            lv.Columns[1].Width = FinForm.Width / 3;
            lv.Columns[2].Width = -2;
        }
    }
}
