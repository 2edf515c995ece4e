/*
 * Fills the list view inside a report group box with a function or clerk report. Create fetches
 * the report, but only when automatic retrieval is on, then sets up owner drawing, four columns
 * and their widths, and turns each semicolon-separated report line into a row. Refresh fetches
 * again and rebuilds only the rows, on a list view that Create has already set up. Data goes from
 * the client chosen by Main.CurDataInput, through SalesData, into ListViewItems. The draw and
 * resize handlers stay bound to the instance that ran Create and read its FinForm field.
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

    internal class FunctionWin
    {
        /// <summary>
        /// The group box whose first control is the list view. Create and Refresh set it, and
        /// SizeLastColumn reads it when the list view resizes.
        /// </summary>
        private GroupBox FinForm;
        // One font for every heading row, so refreshes do not leave a new font per row behind.
        private static readonly Font TitleFont = new Font("Arial", 13, FontStyle.Bold);

        /// <summary>
        /// Create must run once per list view, because each call adds four more columns and
        /// subscribes the handlers again. When Main.isAutoRetrivial is not 1, neither client is
        /// called and the view shows only the not-found row.
        /// </summary>
        public void Create(GroupBox finForm, int ReportNum)
        {
            this.FinForm = finForm;
            ClientHttp.SalesResponce aktReport;

            if (Main.isAutoRetrivial == 1)
            {
                // Main.CurDataInput picks the source: the direct client when it equals
                // INPUT_DIRECTLY, otherwise the cloud HTTP client. Both return a SalesResponce.
                aktReport = Main.CurDataInput == Main.INPUT_DIRECTLY ? new ClientOnline().GetReport(ReportNum) : new ClientHttp().GetCloudReport(ReportNum);
            }
            else
            {
                // A blank response with Success false sends Create into the not-found branch
                // below.
                aktReport = new ClientHttp.SalesResponce();
                aktReport.Success = false;
            }

            List<string> ListViewHead = new List<string> {
                LangHandler.GetFieldString(LangHandler.FuncCode),
                LangHandler.GetFieldString(LangHandler.Description),
                LangHandler.GetFieldString(LangHandler.Quantity),
                LangHandler.GetFieldString(LangHandler.Amount)
            };
            // Reports 17 and 117 get a different first heading; the other three headings are
            // shared.
            if ((ReportNum == BoxText.DailyClerk) || (ReportNum == BoxText.MonthlyClerk))
            {
                ListViewHead = new List<string> {
                    LangHandler.GetFieldString(LangHandler.PluNo),
                    LangHandler.GetFieldString(LangHandler.Description),
                    LangHandler.GetFieldString(LangHandler.Quantity),
                    LangHandler.GetFieldString(LangHandler.Amount)
                };
            }
            // The cast assumes the list view is the box's first control, as ReportBox.Create adds
            // it just before calling here.
            ListView lView = (ListView)this.FinForm.Controls[0];
            lView.DrawColumnHeader += new DrawListViewColumnHeaderEventHandler(this.listView_DrawColumnHeader);
            lView.DrawSubItem += new DrawListViewSubItemEventHandler(this.listView_DrawSubItem);
            lView.DrawItem += new DrawListViewItemEventHandler(this.listView_DrawItem);
            lView.Resize += new EventHandler(this.listView_Resize);
            // With OwnerDraw on, the three Draw handlers above paint the header, rows and cells.
            lView.OwnerDraw = true;
            ListViewHead.ForEach(delegate (string x)
            {
                lView.Columns.Add(x);
            });
            // Only the description column is left-aligned; the code and the two number columns are
            // right-aligned.
            lView.Columns[0].TextAlign = HorizontalAlignment.Right;
            lView.Columns[1].TextAlign = HorizontalAlignment.Left;
            lView.Columns[2].TextAlign = HorizontalAlignment.Right;
            lView.Columns[3].TextAlign = HorizontalAlignment.Right;
            // Each width is a share of the group box width: a quarter, three eighths and a sixth,
            // with integer division done first. The value -2 makes the last column take the rest.
            // For a box 800 wide this gives 200, 300 and 133.
            lView.Columns[0].Width = FinForm.Width / 4;
            lView.Columns[1].Width = (FinForm.Width / 8) * 3;
            lView.Columns[2].Width = FinForm.Width / 6;
            lView.Columns[3].Width = -2;
            // After a failed or skipped fetch, the view gets one row with the not-found text and a
            // blank second cell, and no lines are read.
            if (aktReport.Success == false)
            {
                ListViewItem lWItem = new ListViewItem(LangHandler.GetFieldString(LangHandler.NoFound)); ;
                lWItem.SubItems.Add(" ");
                lView.Items.Add(lWItem);
                return;
            }

            foreach (string line in aktReport.SalesData)
            {
                // Lines are split on semicolons. Lines with more than three fields are data rows
                // whose fields 0 to 3 fill the four columns; shorter lines are headings.
                string[] split = line.Split(';');
                if (split.Length > 3)
                {
                    EBCD summeEBCD = new EBCD();
                    EBCD steuerEBCD = new EBCD();
                    summeEBCD.fromFormatedString(Encoding.ASCII.GetBytes(split[2]));
                    steuerEBCD.fromFormatedString(Encoding.ASCII.GetBytes(split[3]));
                    // A data row is kept when either parsed value is non-zero, or when its
                    // description contains the literal Differenz even though both values are zero.
                    // All other data rows are dropped.
                    if ((!steuerEBCD.IsZero() || !summeEBCD.IsZero()) || split[1].Contains("Differenz"))
                    {
                        ListViewItem listWinItem = new ListViewItem(split[0]);
                        listWinItem.SubItems.Add(split[1]);
                        decimal sum = 0;
                        try
                        {
                            // Field 2 is parsed again as a decimal with the invariant culture, so
                            // it needs a dot as separator. If parsing fails, the error is logged
                            // with the whole line and the row still appears with a sum of 0.
                            sum = decimal.Parse(split[2], NumberFormatInfo.InvariantInfo);
                        }
                        catch (Exception ex) { WriteException.ErrorLogging(ex, line); }
                        // The pad width is -(n - 2 + 10) when GetDecimalPlaces returns n > 0, and
                        // -(n + 10) otherwise. For n = 3 that is -11, so the value is left-aligned
                        // and padded to 11 characters.
                        int decimalPlaces = Library.GetDecimalPlaces(sum);
                        if (decimalPlaces > 0) {
                            decimalPlaces = decimalPlaces - 2;
                        }

                        decimalPlaces = decimalPlaces + 10;
                        decimalPlaces = decimalPlaces * -1;
                        // The #.#### pattern shows at most four decimals and no leading zero. For
                        // example, 0.5 shows as .5, and 0 becomes an empty string before padding.
                        listWinItem.SubItems.Add(String.Format("{0," + decimalPlaces + ":#.####}", sum));
                        // Field 3 goes into the last column exactly as received, without
                        // reformatting.
                        listWinItem.SubItems.Add(split[3]);
                        lView.Items.Add(listWinItem);
                    }
                }
                else
                {
                    // This is a heading row; its second field, if any, is drawn in bold Arial 13,
                    // black on white.
                    ListViewItem listWinItem = new ListViewItem(split[0]);
                    // A third field on a heading line is ignored. A line without semicolons gives
                    // a row with only its first cell, and an empty line gives an empty row.
                    if (split.Length > 1) listWinItem.SubItems.Add(split[1], Color.Black, Color.White, TitleFont);
                    lView.Items.Add(listWinItem);
                }

            }
        }

        /// <summary>
        /// Refresh fetches regardless of Main.isAutoRetrivial and leaves the columns and handlers
        /// as Create set them.
        /// </summary>
        public void Refresh(GroupBox finForm, int ReportNum)
        {
            this.FinForm = finForm;
            ClientHttp.SalesResponce aktReport = Main.CurDataInput == Main.INPUT_DIRECTLY ? new ClientOnline().GetReport(ReportNum) : new ClientHttp().GetCloudReport(ReportNum);
            ListView lView = (ListView)this.FinForm.Controls[0];



            // The rows are cleared before the result is checked, so a failed fetch leaves just the
            // not-found row.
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
                // Rows are built the same way as in Create, so any change to one parsing loop
                // needs the same change in the other.
                string[] split = line.Split(';');
                if (split.Length > 3)
                {
                    EBCD summeEBCD = new EBCD();
                    EBCD steuerEBCD = new EBCD();
                    summeEBCD.fromFormatedString(Encoding.ASCII.GetBytes(split[2]));
                    steuerEBCD.fromFormatedString(Encoding.ASCII.GetBytes(split[3]));
                    if ((!steuerEBCD.IsZero() || !summeEBCD.IsZero()) || split[1].Contains("Differenz"))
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
                        listWinItem.SubItems.Add(String.Format("{0," + decimalPlaces + ":#.####}", sum));
                        listWinItem.SubItems.Add(split[3]);
                        lView.Items.Add(listWinItem);
                    }
                }
                else
                {
                    ListViewItem listWinItem = new ListViewItem(split[0]);
                    if (split.Length > 1) listWinItem.SubItems.Add(split[1], Color.Black, Color.White, TitleFont);
                    lView.Items.Add(listWinItem);
                }

            }
        }

        /// <summary>
        /// The header is filled light grey and its text is centred in a 12-point monospace font,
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

        private void listView_DrawItem(object sender, DrawListViewItemEventArgs e)
        {
            // DrawDefault lets the control paint the row. This handler only picks the alternating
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

        private void listView_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {            
            e.DrawText();
        }

        private void listView_Resize(object sender, EventArgs e)
        {
            ListView ListViewFin = (ListView)sender;
            // The widths are recomputed from FinForm, the group box, not from the list view that
            // raised the event.
            this.SizeLastColumn(ListViewFin);
        }

        private void SizeLastColumn(ListView lv)
        {
            // This is the same split as in Create, applied again on each resize.
            lv.Columns[0].Width = FinForm.Width / 4;
            lv.Columns[1].Width = (FinForm.Width / 8) * 3;
            lv.Columns[2].Width = FinForm.Width / 6;
            lv.Columns[3].Width = -2;
        }
    }
}
