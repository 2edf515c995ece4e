/*
 * Fills an owner-drawn ListView inside a GroupBox with a three-column table report (position,
 * quantity, amount) built from semicolon-separated lines. Create adds the columns, hooks the draw
 * and resize handlers on the GroupBox's first control and fills the rows. Refresh only clears and
 * refills the rows, so it depends on an earlier Create on the same list. A line with three or more
 * fields has its second and third fields converted through EBCD and is skipped when either is
 * zero; otherwise its quantity is formatted and its amount is shown as received. Shorter lines
 * become bold heading rows, and a failed fetch shows one not-found row.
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
    class TableWin
    {
        /// <summary>
        /// GroupBox from the latest Create or Refresh call; SizeLastColumn reads its width to size
        /// the columns.
        /// </summary>
        GroupBox FinForm;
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
            hdr.Add(LangHandler.GetFieldString(LangHandler.TablePos));
            hdr.Add(LangHandler.GetFieldString(LangHandler.Quantity));
            hdr.Add(LangHandler.GetFieldString(LangHandler.Amount));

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

            // Sizes the columns once here; after this, listView_Resize repeats the sizing on every
            // resize.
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
                    EBCD VAT = new EBCD();
                    EBCD Value = new EBCD();
                    // Both fields are converted from their ASCII bytes only to test for zero; if
                    // either is zero, the whole line is dropped before any row is created.
                    VAT.fromFormatedString(Encoding.ASCII.GetBytes(data[1]));
                    Value.fromFormatedString(Encoding.ASCII.GetBytes(data[2]));
                    if (Value.IsZero() || VAT.IsZero())
                        continue;
                    ListViewItem lvi = new ListViewItem(data[0]);
                    decimal val;
                    val = 0;
                    // An unparsable quantity is logged together with its whole line, and the row
                    // then shows 0.
                    try
                    {
                        val = decimal.Parse(data[1], CultureInfo.InvariantCulture);
                    }
                    catch (Exception ex)
                    {
                        WriteException.ErrorLogging(ex, s);
                    }

                    // Pad width: if GetDecimalPlaces returns 4, pls becomes 4-2+10 = 12 and then
                    // -12; a result of 0 skips the subtraction and gives -10. The negative
                    // alignment left-aligns the text and pads it to that width.
                    int pls = CloudReporter.Tools.Library.GetDecimalPlaces(val);
                    if (pls > 0)
                        pls -= 2;
                    pls += 10;
                    pls *= -1;
                    // Every value below 1 takes this branch. The #.#### pattern turns 0.5 into
                    // ".5", so a literal "0" is prefixed to show "0.5", and pls++ narrows the
                    // field by one, for example from -12 to -11.
                    if (val < 1)
                    {
                        pls++;
                        lvi.SubItems.Add(String.Format("0{0," + pls.ToString() + ":#.####}", val));
                    }
                    else
                    {
                        // Values of 1 or more format directly, for example 3.25 as "3.25", with up
                        // to four decimals kept.
                        lvi.SubItems.Add(String.Format("{0," + pls.ToString() + ":#.####}", val));
                    }

                    // The amount column shows the third field's text unchanged, with no parsing or
                    // formatting.
                    lvi.SubItems.Add(data[2]);
                    lv.Items.Add(lvi);
                }
                else
                {
                    // Fewer than three fields make a heading row: the first field is the item text
                    // and the second, when present, is drawn in a bold Arial font created for that
                    // row.
                    ListViewItem lvi = new ListViewItem(data[0]);
                    if (data.Length > 1)
                        lvi.SubItems.Add(data[1], Color.Black, Color.White, new Font("Arial", 13, FontStyle.Bold));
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
                    EBCD VAT = new EBCD();
                    EBCD Value = new EBCD();
                    VAT.fromFormatedString(Encoding.ASCII.GetBytes(data[1]));
                    Value.fromFormatedString(Encoding.ASCII.GetBytes(data[2]));
                    if (Value.IsZero() || VAT.IsZero())
                        continue;
                    ListViewItem lvi = new ListViewItem(data[0]);
                    decimal val;
                    val = 0;
                    try
                    {
                        val = decimal.Parse(data[1], CultureInfo.InvariantCulture);
                    }
                    catch (Exception ex)
                    {
                        WriteException.ErrorLogging(ex, s);
                    }

                    int pls = CloudReporter.Tools.Library.GetDecimalPlaces(val);
                    if (pls > 0)
                        pls -= 2;
                    pls += 10;
                    pls *= -1;
                    if (val < 1)
                    {
                        pls++;
                        lvi.SubItems.Add(String.Format("0{0," + pls.ToString() + ":#.####}", val));
                    }
                    else
                    {
                        lvi.SubItems.Add(String.Format("{0," + pls.ToString() + ":#.####}", val));
                    }

                    lvi.SubItems.Add(data[2]);
                    lv.Items.Add(lvi);
                }
                else
                {
                    ListViewItem lvi = new ListViewItem(data[0]);
                    if (data.Length > 1)
                        lvi.SubItems.Add(data[1], Color.Black, Color.White, new Font("Arial", 13, FontStyle.Bold));
                    lv.Items.Add(lvi);
                }
            }
        }
        /// <summary>
        /// Paints each header cell as a light gray block with its text centred in a 12-point
        /// monospace font, whatever the column's TextAlign is. The font and StringFormat are
        /// created and disposed on every call.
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
            TextFormatFlags flags = TextFormatFlags.Default;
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
