/*
 * Fills the list view inside a report group box with an item-style report. Create fetches the
 * report, but only when automatic retrieval is on, then sets up owner drawing and four columns,
 * and turns each semicolon-separated line into rows. Refresh fetches again and rebuilds only the
 * rows. A data line gives one main row, plus up to two extra rows for the values in fields 4 and
 * 5. The third column is formatted with a sign and leading zero added by hand. The draw and resize
 * handlers stay bound to the Create instance and read its FinForm field.
 */
namespace CloudReporter.ReportBoxes
{
    using CloudReporter.Cloud;
    using CloudReporter.Language;
    using CloudReporter.Reporter.Tools;
    using CloudReporter.Tools;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.Text;
    using System.Windows.Forms;

    internal class ItemWin
    {
        /// <summary>
        /// The group box whose first control is the list view. Create and Refresh set it, and
        /// SizeLastColumn reads its width on each resize.
        /// </summary>
        private GroupBox FinForm;
        // One font for every heading row, so refreshes do not leave a new font per row behind.
        private static readonly Font TitleFont = new Font("Arial", 13, FontStyle.Bold);

        /// <summary>
        /// Create must run once per list view, because each call adds four more columns and
        /// subscribes the four handlers again. When Main.isAutoRetrivial is not 1, no client is
        /// called and only the not-found row appears.
        /// </summary>
        public void Create(GroupBox finForm, int ReportNum)
        {
            this.FinForm = finForm;
            ClientHttp.SalesResponce aktReport;

            if (Main.isAutoRetrivial == 1)
            {
                // Main.CurDataInput chooses between the direct client and the cloud HTTP client;
                // both return a SalesResponce.
                aktReport = Main.CurDataInput == Main.INPUT_DIRECTLY ? new ClientOnline().GetReport(ReportNum) : new ClientHttp().GetCloudReport(ReportNum);
            }
            else
            {
                aktReport = new ClientHttp.SalesResponce();
                aktReport.Success = false;
            }

            // The headings are the same for every report number; ReportNum only decides what is
            // fetched.
            List<string> ListViewHead = new List<string>();
            ListViewHead.Add(LangHandler.GetFieldString(LangHandler.PluNo));
            ListViewHead.Add(LangHandler.GetFieldString(LangHandler.Description));
            ListViewHead.Add(LangHandler.GetFieldString(LangHandler.Quantity));
            ListViewHead.Add(LangHandler.GetFieldString(LangHandler.Amount));

            // The cast assumes the list view is the group box's first control, as ReportBox.Create
            // adds it just before calling here.
            ListView lView = (ListView)this.FinForm.Controls[0];
            lView.DrawColumnHeader += new DrawListViewColumnHeaderEventHandler(this.listView_DrawColumnHeader);
            lView.DrawSubItem += new DrawListViewSubItemEventHandler(this.listView_DrawSubItem);
            lView.DrawItem += new DrawListViewItemEventHandler(this.listView_DrawItem);
            lView.Resize += new EventHandler(this.listView_Resize);
            lView.OwnerDraw = true;
            ListViewHead.ForEach(delegate (string x)
            {
                lView.Columns.Add(x);
            });
            lView.Columns[0].TextAlign = HorizontalAlignment.Right;
            lView.Columns[1].TextAlign = HorizontalAlignment.Left;
            lView.Columns[2].TextAlign = HorizontalAlignment.Right;
            lView.Columns[3].TextAlign = HorizontalAlignment.Right;
            // This uses the same width split as a resize. For a box 800 wide the columns are 200,
            // 300 and 133, and the last column takes the rest.
            this.SizeLastColumn(lView);            
            // After a failed or skipped fetch, a single row holds the not-found text and a blank
            // second cell, and no lines are read.
            if (aktReport.Success == false)
            {
                ListViewItem lWItem = new ListViewItem(LangHandler.GetFieldString(LangHandler.NoFound)); ;
                lWItem.SubItems.Add(" ");
                lView.Items.Add(lWItem);
                return;
            }

            foreach (string line in aktReport.SalesData)
            {
                // Lines with more than three fields are data rows. Shorter lines become heading
                // rows in the else branch.
                string[] split = line.Split(';');
                if (split.Length > 3)
                {
                    EBCD summeEBCD = new EBCD();
                    EBCD steuerEBCD = new EBCD();
                    EBCD nachlassEBCD = new EBCD();
                    EBCD hbonEBCD = new EBCD();
                    // Fields 4 and 5 are read only when the line has more than five fields;
                    // otherwise those two values stay as constructed.
                    summeEBCD.fromFormatedString(Encoding.ASCII.GetBytes(split[2]));
                    steuerEBCD.fromFormatedString(Encoding.ASCII.GetBytes(split[3]));
                    if (split.Length > 5)
                    {
                        nachlassEBCD.fromFormatedString(Encoding.ASCII.GetBytes(split[4]));
                        hbonEBCD.fromFormatedString(Encoding.ASCII.GetBytes(split[5]));
                    }
                    // Only the values from fields 2 and 3 decide whether a line is shown. A line
                    // where both are zero is dropped together with its extra rows, whatever fields
                    // 4 and 5 hold.
                    if (!steuerEBCD.IsZero() || !summeEBCD.IsZero())
                    {
                        ListViewItem listWinItem = new ListViewItem(split[0]);
                        listWinItem.SubItems.Add(split[1]);
                        decimal sum = 0;
                        try
                        {
                            // Invariant culture means a dot separator is expected. If parsing
                            // fails, the error is logged with the full line and sum stays 0, and
                            // the row is still added.
                            sum = decimal.Parse(split[2], NumberFormatInfo.InvariantInfo);
                        }
                        catch (Exception ex) { WriteException.ErrorLogging(ex, line); }
                        // The pad width is -(n - 2 + 10) when GetDecimalPlaces returns n > 0, and
                        // -(n + 10) otherwise. For n = 2 that is -10: the value is left-aligned in
                        // ten characters.
                        int decimalPlaces = Library.GetDecimalPlaces(sum);
                        if (decimalPlaces > 0) {
                            decimalPlaces = decimalPlaces - 2;
                        }

                        decimalPlaces = decimalPlaces + 10;
                        decimalPlaces = decimalPlaces * -1;
                        // The sign is written by hand in front of the positive value, with a "0"
                        // below one. The width shrinks by one so the total length stays the same:
                        // -12 becomes -11, plus one for the "-".
                        if (sum < 0)
                        {
                            // The value is made positive so the sign can be written in front by
                            // hand. For example, with width -10, -12.5 becomes 12.5 with width -9,
                            // and the cell reads -12.5 padded to ten characters in all.
                            sum *= -1;
                            decimalPlaces = decimalPlaces + 1;
                            if (sum >= 1)
                            {
                                listWinItem.SubItems.Add("-" + String.Format("{0," + decimalPlaces + ":#.####}", sum));
                            }
                            else
                            {
                                // Between -1 and 0, #.#### would drop the zero, so the -0 prefix
                                // restores it: -0.25 reads -0.25.
                                listWinItem.SubItems.Add("-0" + String.Format("{0," + decimalPlaces + ":#.####}", sum));
                            }
                        }
                        else if (sum < 1)
                        {
                            // Zero and values below one get a leading 0 for the same reason. A sum
                            // of 0 formats to nothing, so the cell shows just 0 followed by
                            // padding.
                            decimalPlaces = decimalPlaces + 1;
                            listWinItem.SubItems.Add("0" + String.Format("{0," + decimalPlaces + ":#.####}", sum));
                        }
                        else
                        {
                            // Values of one or more need no prefix and use the computed width
                            // unchanged.
                            listWinItem.SubItems.Add(String.Format("{0," + decimalPlaces + ":#.####}", sum));
                        }
                        // Field 3 goes into the last column as received.
                        listWinItem.SubItems.Add(split[3]);
                        lView.Items.Add(listWinItem);
                        // The extra rows sit directly under their main row. Each has a blank first
                        // and third cell, a fixed label, and the raw field 4 or 5 in the last
                        // column.
                        if (!nachlassEBCD.IsZero())
                        {
                            ListViewItem ListComponent = new ListViewItem(" ");
                            ListComponent.SubItems.Add("Nachlass");
                            ListComponent.SubItems.Add(" ");
                            ListComponent.SubItems.Add(split[4]); lView.Items.Add(ListComponent);
                        }
                        // The Hausbon row follows the Nachlass row when both values are non-zero.
                        if (!hbonEBCD.IsZero())
                        {
                            ListViewItem ListComponent = new ListViewItem(" ");
                            ListComponent.SubItems.Add("Hausbon");
                            ListComponent.SubItems.Add(" ");
                            ListComponent.SubItems.Add(split[5]);
                            lView.Items.Add(ListComponent);
                        }
                    }
                }
                else
                {
                    ListViewItem listWinItem = new ListViewItem(split[0]);
                    // A heading line's second field, if present, goes into the description column
                    // in bold. Any third field is ignored, and an empty line gives an empty row.
                    if (split.Length>1)
                    {
                        listWinItem.SubItems.Add(split[1], Color.Black, Color.White, TitleFont);
                    }
                    lView.Items.Add(listWinItem);
                }
            }
        }

        /// <summary>
        /// Refresh always fetches, regardless of Main.isAutoRetrivial, and leaves the columns and
        /// handlers as Create set them.
        /// </summary>
        public void Refresh(GroupBox finForm, int ReportNum)
        {
            this.FinForm = finForm;
            ClientHttp.SalesResponce aktReport = Main.CurDataInput == Main.INPUT_DIRECTLY ? new ClientOnline().GetReport(ReportNum) : new ClientHttp().GetCloudReport(ReportNum);
            ListView lView = (ListView)this.FinForm.Controls[0];



            // The rows are cleared first, so a failed fetch leaves only the not-found row.
            lView.Items.Clear();
            if (aktReport.Success == false)
            {
                ListViewItem lWItem = new ListViewItem(LangHandler.GetFieldString(LangHandler.NoFound)); ;
                lWItem.SubItems.Add(" ");
                lView.Items.Add(lWItem);
                return;
            }


            foreach (string line in aktReport.SalesData)
            {
                // The parsing and formatting repeat Create's loop step for step; a change to one
                // loop needs the same change in the other.
                string[] split = line.Split(';');
                if (split.Length > 3)
                {
                    EBCD summeEBCD = new EBCD();
                    EBCD steuerEBCD = new EBCD();
                    EBCD nachlassEBCD = new EBCD();
                    EBCD hbonEBCD = new EBCD();
                    summeEBCD.fromFormatedString(Encoding.ASCII.GetBytes(split[2]));
                    steuerEBCD.fromFormatedString(Encoding.ASCII.GetBytes(split[3]));
                    if (split.Length > 5)
                    {
                        nachlassEBCD.fromFormatedString(Encoding.ASCII.GetBytes(split[4]));
                        hbonEBCD.fromFormatedString(Encoding.ASCII.GetBytes(split[5]));
                    }
                    if (!steuerEBCD.IsZero() || !summeEBCD.IsZero())
                    {
                        ListViewItem listWinItem = new ListViewItem(split[0]);
                        listWinItem.SubItems.Add(split[1]);
                        decimal sum = 0;
                        try
                        {
                            sum = decimal.Parse(split[2], NumberFormatInfo.InvariantInfo);
                        }
                        catch (Exception ex) { WriteException.ErrorLogging(ex, line); }
                        int decimalPlaces = Library.GetDecimalPlaces(sum);
                        if (decimalPlaces > 0) {
                            decimalPlaces = decimalPlaces - 2;
                        }

                        decimalPlaces = decimalPlaces + 10;
                        decimalPlaces = decimalPlaces * -1;
                        if (sum < 0)
                        {
                            sum *= -1;
                            decimalPlaces = decimalPlaces + 1;
                            if (sum >= 1)
                            {
                                listWinItem.SubItems.Add("-" + String.Format("{0," + decimalPlaces + ":#.####}", sum));
                            }
                            else
                            {
                                listWinItem.SubItems.Add("-0" + String.Format("{0," + decimalPlaces + ":#.####}", sum));
                            }
                        }
                        else if (sum < 1)
                        {
                            decimalPlaces = decimalPlaces + 1;
                            listWinItem.SubItems.Add("0" + String.Format("{0," + decimalPlaces + ":#.####}", sum));
                        }
                        else
                        {
                            listWinItem.SubItems.Add(String.Format("{0," + decimalPlaces + ":#.####}", sum));
                        }
                        listWinItem.SubItems.Add(split[3]);
                        lView.Items.Add(listWinItem);
                        if (!nachlassEBCD.IsZero())
                        {
                            ListViewItem ListComponent = new ListViewItem(" ");
                            ListComponent.SubItems.Add("Nachlass");
                            ListComponent.SubItems.Add(" ");
                            ListComponent.SubItems.Add(split[4]); lView.Items.Add(ListComponent);
                        }
                        if (!hbonEBCD.IsZero())
                        {
                            ListViewItem ListComponent = new ListViewItem(" ");
                            ListComponent.SubItems.Add("Hausbon");
                            ListComponent.SubItems.Add(" ");
                            ListComponent.SubItems.Add(split[5]);
                            lView.Items.Add(ListComponent);
                        }
                    }
                }
                else
                {
                    ListViewItem listWinItem = new ListViewItem(split[0]);
                    if (split.Length > 1)
                    {
                        listWinItem.SubItems.Add(split[1], Color.Black, Color.White, TitleFont);
                    }
                    lView.Items.Add(listWinItem);
                }

            }
        }

        /// <summary>
        /// The header is painted light grey, with text centred in a 12-point monospace font
        /// whatever TextAlign the column has. The font and string format are disposed after each
        /// paint.
        /// </summary>
        private void listView_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            using (StringFormat GridHeaderSF = new StringFormat())
            {
                GridHeaderSF.Alignment = StringAlignment.Center;
                using (Font fnt = new Font(FontFamily.GenericMonospace, 12.0f))
                {
                    e.Graphics.FillRectangle(Brushes.LightGray, e.Bounds);
                    e.Graphics.DrawString(e.Header.Text, fnt, Brushes.Black, e.Bounds, GridHeaderSF);
                }
            }
        }

        private void listView_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            // Cells in column 0 are drawn with the Right flag; all other cells use DrawText's
            // default formatting.
            TextFormatFlags Flags = TextFormatFlags.Default;
            if (e.ColumnIndex == 0)
            {
                Flags = TextFormatFlags.Right;
                e.DrawText(Flags);
            }
            else
            {
                e.DrawText();
            }
        }
        private void listView_DrawItem(object sender, DrawListViewItemEventArgs e)
        {
            // DrawDefault lets the control paint the row. This handler only sets the alternating
            // shade: odd indexes get 245 grey and even indexes get white.
            e.DrawDefault = true;
            // The colour is set only when it changes: Mono redraws the item on every assignment.
            if (e.ItemIndex % 2 == 1)
            {
                if (e.Item.BackColor != Color.FromArgb(245, 245, 245)) e.Item.BackColor = Color.FromArgb(245, 245, 245);
            }
            else
            {
                if (e.Item.BackColor != Color.FromArgb(255, 255, 255)) e.Item.BackColor = Color.FromArgb(255, 255, 255);
            }
            // Sub-items take the item's style, so the shade covers every cell of the row.
            e.Item.UseItemStyleForSubItems = true;
        }

        private void listView_Resize(object sender, EventArgs e)
        {
            ListView ListViewFin = (ListView)sender;
            // The widths come from FinForm, the group box, rather than from the list view that
            // raised the event.
            this.SizeLastColumn(ListViewFin);
        }

        private void SizeLastColumn(ListView lv)
        {
            // This is the split Create applies, recomputed whenever the list view resizes.
            lv.Columns[0].Width = FinForm.Width / 4;
            lv.Columns[1].Width = (FinForm.Width / 8) * 3;
            lv.Columns[2].Width = FinForm.Width / 6;
            lv.Columns[3].Width = -2;
        }
    }
}
