/*
 * Fills an owner-drawn three-column ListView with a report fetched by number and shows it as text
 * rows; the ListView is the first control of a group box. Create picks a data source, hooks the
 * drawing and resize handlers, adds the Description, Quantity and Amount columns and fills the
 * rows. Refresh fetches again, clears the items and refills them, reusing those columns and
 * handlers. Each semicolon-separated line becomes a value row, a title row or, in the hourly
 * report, an hour row followed by its value rows. A failed fetch leaves one localized not-found
 * row, and the drawing handlers shade alternate rows and render indented labels as centered
 * headings.
 */
namespace CloudReporter.FinancialReport
{
    using CloudReporter.Cloud;
    using CloudReporter.Language;
    using CloudReporter.Tools;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    internal class FinancialWin
    {
        /// <summary>
        /// The group box whose first control is the ListView. It is set on every Create and Refresh
        /// and read by SizeLastColumn, so column widths follow the box's width, not the list's.
        /// </summary>
        private GroupBox FinForm;
        // One font for every title row, so refreshes do not leave a new font per row behind.
        private static readonly Font TitleFont = new Font("Arial", 14F, FontStyle.Bold);

        /// <summary>
        /// Meant for the first fill: every call subscribes the four handlers again and appends
        /// three more columns, while Refresh only replaces the items.
        /// </summary>
        public void Create(GroupBox finForm, int ReportNum)
        {
            ClientHttp.SalesResponce result;
            FinForm = finForm;
            // Create fetches only when auto retrieval is on; otherwise the response is marked
            // failed, so the list shows only the not-found row.
            if (Main.isAutoRetrivial == 1)
            {
                // The source depends on the input mode: direct input asks ClientOnline, input 1
                // with the hourly report asks for report files, and every other case asks the
                // cloud for the report by its number.
                if (Main.CurDataInput == Main.INPUT_DIRECTLY)
                {
                    result = new ClientOnline().GetReport(ReportNum);
                }
                else if (Main.CurDataInput == 1 && ReportNum == ReportBoxes.BoxText.HourlyFin)
                {
                    result = new ClientHttp().GetCloudReportFiles(10019);
                }
                else
                {
                    result = new ClientHttp().GetCloudReport(ReportNum);
                }
            }
            else
            {
                result = new ClientHttp.SalesResponce(); //retrivialdataerror
                result.Success = false;
            }
            List<string> headers = new List<string>();
            headers.Add(LangHandler.GetFieldString(LangHandler.Description));
            headers.Add(LangHandler.GetFieldString(LangHandler.Quantity));
            headers.Add(LangHandler.GetFieldString(LangHandler.Amount));
            // The cast throws if the box's first control is not a ListView.
            ListView listView = (ListView) this.FinForm.Controls[0];
            listView.DrawColumnHeader += new DrawListViewColumnHeaderEventHandler(this.listView_DrawColumnHeader);
            listView.DrawSubItem += new DrawListViewSubItemEventHandler(this.listView_DrawSubItem);
            listView.DrawItem += new DrawListViewItemEventHandler(this.listView_DrawItem);
            listView.Resize += new EventHandler(this.listView_Resize);
            // With OwnerDraw on, headers, items and sub-items are painted by the three handlers
            // hooked above.
            listView.OwnerDraw = true;
            headers.ForEach(delegate (string x) {
                listView.Columns.Add(x);
            });
            // Column 0 holds the description; columns 1 and 2 hold numbers and are right-aligned.
            listView.Columns[1].TextAlign = HorizontalAlignment.Right;
            listView.Columns[2].TextAlign = HorizontalAlignment.Right;
            // Sizes the columns once now; after this the Resize handler keeps them sized.
            this.SizeLastColumn(listView);
            if (result.Success)
            {
                // Starting at "0:00" means a first hourly line timed 0:00 gets no hour row of its
                // own, while a first line at 1:00 does.
                string currentHour = "0:00";
                string[] salesData = result.SalesData;
                for (int i = 0; i < salesData.Length; i++)
                {
                    ListViewItem item;
                    int decimalPlaces;
                    string line = salesData[i];
                    // Split keeps empty fields, so "Total;;" gives three fields and is handled as
                    // a value row whose quantity fails to parse.
                    string[] fields = line.Split(new char[] { ';' });
                    // 311 is the hourly report. Every other report uses label;amount;text
                    // lines. In Create, hourly lines are shown only for input 1 and are skipped
                    // for any other input.
                    if (ReportNum != ReportBoxes.BoxText.HourlyFin)
                    {
                        // Three or more fields make a value row. The first field is the label, the
                        // second is parsed and formatted into the Quantity column, and the third
                        // is copied unchanged into the Amount column; any further fields are
                        // ignored.
                        if (fields.Length > 2) {
                            item = new ListViewItem(fields[0]);
                            decimal Number = 0M;
                            try
                            {
                                // InvariantCulture makes '.' the decimal separator whatever the
                                // machine's culture. A parse failure is logged with the whole line
                                // and leaves the number at 0.
                                Number = decimal.Parse(fields[1], System.Globalization.CultureInfo.InvariantCulture);
                            }
                            catch (Exception ex)
                            {
                                WriteException.ErrorLogging(ex, line);
                            }

                            // The column width comes from the count that Library.GetDecimalPlaces
                            // returns: a positive count loses 2, then 10 is added and the sign is
                            // flipped. A count of 0 gives -10, a count of 4 gives 4-2+10 = 12 and
                            // so -12, and a count of 1 gives -9.
                            decimalPlaces = Library.GetDecimalPlaces(Number);

                            if (decimalPlaces > 0)
                            {
                                decimalPlaces -= 2;
                            }
                            decimalPlaces += 10;
                            decimalPlaces *= -1;

                            // A negative alignment left-justifies the text and pads it with spaces
                            // to that width. "#.####" shows at most four decimals, drops a leading
                            // zero (0.5 becomes ".5") and renders 0 as an empty string, so an
                            // unparsable quantity shows as blanks.
                            item.SubItems.Add(String.Format("{0," + decimalPlaces + ":#.####}", Number));
                            item.SubItems.Add(fields[2]);
                            listView.Items.Add(item);
                        }
                        else
                        {
                            // One or two fields make a title row: either the label alone, or the
                            // label plus the second field as a sub-item in the bold title font,
                            // black on white.
                            ListViewItem titleItem = new ListViewItem(fields[0]);
                            if (fields.Length > 1)
                            {
                                titleItem.SubItems.Add(fields[1], Color.Black, Color.White, TitleFont);
                            }
                            listView.Items.Add(titleItem);
                        }
                    }
                    else if (Main.CurDataInput == 1)
                    {
                        // Hourly lines need at least four fields. The first groups rows by hour,
                        // and a new hour adds a row with an empty first column and the hour in the
                        // second.
                        if (currentHour.CompareTo(fields[0]) != 0)
                        {
                            // Lines must arrive grouped by time; if a time comes back after a
                            // different one, it starts a second hour row.
                            currentHour = fields[0];
                            ListViewItem hourItem = new ListViewItem();
                            hourItem.SubItems.Add(currentHour);
                            listView.Items.Add(hourItem);
                        }
                        CloudReporter.Reporter.Tools.EBCD ebcdEx = new CloudReporter.Reporter.Tools.EBCD();
                        CloudReporter.Reporter.Tools.EBCD ebcd = new CloudReporter.Reporter.Tools.EBCD();
                        // The third and fourth fields are read as ASCII bytes into EBCD values.
                        // The row is dropped only when both are zero, so a line where either one
                        // is nonzero is kept.
                        ebcdEx.fromFormatedString(System.Text.ASCIIEncoding.ASCII.GetBytes(fields[2]));
                        ebcd.fromFormatedString(System.Text.ASCIIEncoding.ASCII.GetBytes(fields[3]));
                        if (!(ebcd.IsZero() && ebcdEx.IsZero()))
                        {
                            // The second field is the label; the quantity gets the same width and
                            // format as the value rows above.
                            item = new ListViewItem(fields[1]);
                            decimal amount = 0M;
                            try
                            {
                                // On hourly lines (time;name;qty;amount) the quantity is the third field.
                                amount = decimal.Parse(fields[2], System.Globalization.CultureInfo.InvariantCulture);
                            }
                            catch (Exception ex)
                            {
                                WriteException.ErrorLogging(ex, line);
                            }
                            decimalPlaces = Library.GetDecimalPlaces(amount);
                            if (decimalPlaces > 0)
                            {
                                decimalPlaces -= 2;
                            }
                            decimalPlaces += 10;
                            decimalPlaces *= -1;

                            item.SubItems.Add(String.Format("{0," + decimalPlaces + ":#.####}", amount));
                            item.SubItems.Add(fields[3]);
                            listView.Items.Add(item);
                        }
                    }
                }
            }
            else
            {
                // A failed fetch, or auto retrieval turned off, shows the localized not-found text
                // with a blank second cell.
                ListViewItem errorItem = new ListViewItem(LangHandler.GetFieldString(LangHandler.NoFound));
                errorItem.SubItems.Add(" ");
                listView.Items.Add(errorItem);
            }
        }

        /// <summary>
        /// Keeps the column widths in step with the group box whenever the list is resized.
        /// </summary>
        private void listView_Resize(object sender, EventArgs e)
        {
            this.SizeLastColumn((ListView) sender);
        }

        /// <summary>
        /// Unlike Create, this fetches whatever the auto retrieval flag says, and it relies on the
        /// columns and handlers that Create set up.
        /// </summary>
        public void Refresh(GroupBox finForm, int ReportNum)
        {
            ClientHttp.SalesResponce result;
            this.FinForm = finForm;
            if (Main.CurDataInput == Main.INPUT_DIRECTLY)
            {
                result = new ClientOnline().GetReport(ReportNum);
            }
            else if (Main.CurDataInput == 1 && ReportNum == ReportBoxes.BoxText.HourlyFin)
            {
                result = new ClientHttp().GetCloudReportFiles(10019);
            }
            else
            {
                result = new ClientHttp().GetCloudReport(ReportNum);
            }
            ListView listView = (ListView) this.FinForm.Controls[0];
            // Existing rows are cleared before the fetch result is checked, so a failed refresh
            // leaves only the not-found row.
            listView.Items.Clear();
            if (result.Success)
            {
                string currentHour = "0:00";
                string[] salesData = result.SalesData;
                for (int i = 0; i < salesData.Length; i++)
                {
                    ListViewItem item;
                    int decimalPlaces;
                    string line = salesData[i];
                    string[] fields = line.Split(new char[] { ';' });
                    // Non-hourly reports, and the hourly report for input 1, are handled as in
                    // Create.
                    if (ReportNum != ReportBoxes.BoxText.HourlyFin)
                    {
                        if (fields.Length > 2)
                        {
                            item = new ListViewItem(fields[0]);
                            decimal amount = 0M;
                            try
                            {
                                amount = decimal.Parse(fields[1], System.Globalization.CultureInfo.InvariantCulture);
                            }
                            catch (Exception ex)
                            {
                                WriteException.ErrorLogging(ex, line);
                            }
                            decimalPlaces = Library.GetDecimalPlaces(amount);
                            if (decimalPlaces > 0)
                            {
                                decimalPlaces -= 2;
                            }
                            decimalPlaces += 10;
                            decimalPlaces *= -1;

                            item.SubItems.Add(String.Format("{0," + decimalPlaces + ":#.####}", amount));
                            item.SubItems.Add(fields[2]);
                            listView.Items.Add(item);
                        }
                        else
                        {
                            ListViewItem titleItem = new ListViewItem(fields[0]);
                            if (fields.Length > 1)
                            {
                                titleItem.SubItems.Add(fields[1], Color.Black, Color.White, TitleFont);
                            }
                            listView.Items.Add(titleItem);
                        }
                    }
                    else if (Main.CurDataInput == 1)
                    {
                        if (currentHour.CompareTo(fields[0]) != 0)
                        {
                            currentHour = fields[0];
                            ListViewItem hourItem = new ListViewItem();
                            hourItem.SubItems.Add(currentHour);
                            listView.Items.Add(hourItem);
                        }
                        CloudReporter.Reporter.Tools.EBCD ebcdEx = new CloudReporter.Reporter.Tools.EBCD();
                        CloudReporter.Reporter.Tools.EBCD ebcd = new CloudReporter.Reporter.Tools.EBCD();
                        ebcdEx.fromFormatedString(System.Text.ASCIIEncoding.ASCII.GetBytes(fields[2]));
                        ebcd.fromFormatedString(System.Text.ASCIIEncoding.ASCII.GetBytes(fields[3]));
                        if (!(ebcd.IsZero() && ebcdEx.IsZero()))
                        {
                            item = new ListViewItem(fields[1]);
                            decimal amount = 0M;
                            try
                            {
                                amount = decimal.Parse(fields[2], System.Globalization.CultureInfo.InvariantCulture);
                            }
                            catch (Exception ex)
                            {
                                WriteException.ErrorLogging(ex, line);
                            }
                            decimalPlaces = Library.GetDecimalPlaces(amount);
                            if (decimalPlaces > 0)
                            {
                                decimalPlaces -= 2;
                            }
                            decimalPlaces += 10;
                            decimalPlaces *= -1;

                            item.SubItems.Add(String.Format("{0," + decimalPlaces + ":#.####}", amount));
                            item.SubItems.Add(fields[3]);
                            listView.Items.Add(item);
                        }
                    }
                    else if (fields.Length > 2)
                    {
                        CloudReporter.Reporter.Tools.EBCD ebcdEx = new CloudReporter.Reporter.Tools.EBCD();
                        CloudReporter.Reporter.Tools.EBCD ebcd = new CloudReporter.Reporter.Tools.EBCD();
                        ebcdEx.fromFormatedString(System.Text.ASCIIEncoding.ASCII.GetBytes(fields[1]));
                        ebcd.fromFormatedString(System.Text.ASCIIEncoding.ASCII.GetBytes(fields[2]));
                        if (!(ebcd.IsZero() && ebcdEx.IsZero()))
                        {
                            item = new ListViewItem(fields[0]);
                            decimal amount = 0M;
                            try
                            {
                                amount = decimal.Parse(fields[1], System.Globalization.CultureInfo.InvariantCulture);
                            }
                            catch (Exception ex)
                            {
                                WriteException.ErrorLogging(ex, line);
                            }
                            decimalPlaces = Library.GetDecimalPlaces(amount);
                            if (decimalPlaces > 0)
                            {
                                decimalPlaces -= 2;
                            }
                            decimalPlaces += 10;
                            decimalPlaces *= -1;

                            item.SubItems.Add(String.Format("{0," + decimalPlaces + ":#.####}", amount));
                            item.SubItems.Add(fields[2]);
                            listView.Items.Add(item);
                        }
                    }
                    else
                    {
                        // The leading spaces make listView_DrawSubItem, which looks for four
                        // leading spaces, draw this label trimmed, bold and centered instead of as
                        // plain text.
                        ListViewItem titleItem = new ListViewItem("             " + fields[0]);
                        if (fields.Length > 1)
                        {
                            titleItem.SubItems.Add(fields[1], Color.Black, Color.White, TitleFont);
                        }
                        listView.Items.Add(titleItem);
                    }
                }
            }
            else
            {
                ListViewItem errorItem = new ListViewItem(LangHandler.GetFieldString(LangHandler.NoFound));
                errorItem.SubItems.Add(" ");
                listView.Items.Add(errorItem);
            }
        }

        private void SizeLastColumn(ListView lv)
        {
            // The arithmetic is integer: for a 600-pixel box the description column gets (600/4)*2
            // = 300 and the quantity column 600/6 = 100. A width of -2 tells the ListView to
            // stretch the last column over the remaining width, at least as wide as its header.
            lv.Columns[0].Width = (this.FinForm.Width / 4) * 2;
            lv.Columns[1].Width = this.FinForm.Width / 6;
            lv.Columns[2].Width = -2;
        }

        private void listView_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            // Header text is centered on a light gray band in a 12-point monospace font; the font
            // and format are created and disposed on each paint.
            using (StringFormat format = new StringFormat())
            {
                format.Alignment = StringAlignment.Center;
                using (Font font = new Font(FontFamily.GenericMonospace, 12F))
                {
                    e.Graphics.FillRectangle(Brushes.LightGray, e.Bounds);
                    e.Graphics.DrawString(e.Header.Text, font, Brushes.Black, e.Bounds, format);
                }
            }
        }

        private void listView_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            // Column 0 text that starts with four spaces is trimmed and drawn as a centered bold
            // heading; every other cell is drawn the default way.
            if ((e.ColumnIndex == 0) && e.Item.Text.StartsWith("    "))
            {
                using (StringFormat format = new StringFormat())
                using (Font font = new Font("Arial", 13F, FontStyle.Bold))
                {
                    format.Alignment = StringAlignment.Center;
                    e.Graphics.DrawString(e.Item.Text.Trim(), font, Brushes.Black, e.Bounds, format);
                }
            }
            else
            {
                e.DrawText();
            }
        }

        private void listView_DrawItem(object sender, DrawListViewItemEventArgs e)
        {
            // Rows are shaded by index, odd rows light gray and even rows white, and the item's
            // style is applied to its sub-items.
            e.DrawDefault = true;
            // The colour is set only when it changes: Mono redraws the item on every assignment.
            if ((e.ItemIndex % 2) == 1)
            {
                if (e.Item.BackColor != Color.FromArgb(0xF5, 0xF5, 0xF5)) e.Item.BackColor = Color.FromArgb(0xF5, 0xF5, 0xF5);
            }
            else
            {
                if (e.Item.BackColor != Color.FromArgb(0xff, 0xff, 0xff)) e.Item.BackColor = Color.FromArgb(0xff, 0xff, 0xff);
            }
            e.Item.UseItemStyleForSubItems = true;
        }
    }
}
