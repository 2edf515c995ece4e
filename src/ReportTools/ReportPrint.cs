/*
 * Builds a batch of sales reports and prints them, either on paper through a print dialog or into
 * a PDF file. In the PDF case the file is handed, with any Excel files, to a mail window.
 * StartPrint reads the batch file's report numbers and Excel flags, fetches each report's lines
 * online or from the cloud client, and fills ReportContent records with their column headers. It
 * then counts pages, resets the shared static page cursors and starts printing. pd_PrintPage runs
 * once per page: it redraws the company header, title and column headers, prints up to a page of
 * lines, and uses the static cursors to resume where the previous page stopped.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using CloudReporter.ReportBoxes;
using CloudReporter.Cloud;
using static CloudReporter.Cloud.Shops;
using CloudReporter.Language;
using CloudReporter.Tools;
using CloudReporter.Views;
using LicenseClient.Views;
using System.Windows.Forms;

namespace CloudReporter.ReportTools
{
    class ReportPrint
    {
        /// <summary>
        /// Footer page number of the page being drawn; starts at 1 and rises by one per
        /// pd_PrintPage call.
        /// </summary>
        private static int printPages = 1;
        /// <summary>
        /// Index into reportContents of the report being printed; pd_PrintPage moves it on once all
        /// of that report's lines are drawn.
        /// </summary>
        private static int reportPage = 0;
        /// <summary>
        /// Index of the next line of the current report to draw; kept across pages so a long report
        /// continues where the last page stopped.
        /// </summary>
        private static int reportLines = 0;
        /// <summary>
        /// Lines per page assumed by the page count in StartPrint; pd_PrintPage keeps its own limit
        /// of 38 rows.
        /// </summary>
        private const int MaxReportLines = 38;
        /// <summary>
        /// Total shown after the slash in the page footer, set from the page count in StartPrint.
        /// </summary>
        private static int MaxReportPage = 1;
        /// <summary>
        /// Reports to print in batch order, filled by StartPrint and read page by page in
        /// pd_PrintPage.
        /// </summary>
        private ReportContent[] reportContents = null;

        private string BatchName { get; set; }
        /// <summary>
        /// Header rows for pd_PrintPage: the company info lines, then the shop label, then a null
        /// that ends the header loop there.
        /// </summary>
        List<string> HeaderToPrint = new List<string>();
        private PrintDocument pd = new PrintDocument();

        /// <summary>
        /// Only stores the batch file name; nothing is read until StartPrint.
        /// </summary>
        public ReportPrint(String batchName)
        {
            BatchName = batchName;
        }

        /// <summary>
        /// KindOfPrinting equal to Main.PRINT_PAPER prints through a dialog; any other value prints
        /// to a PDF file and opens the mail window with it.
        /// </summary>
        public void StartPrint(String shopLabel, int KindOfPrinting)
        {
            // The batch file is looked up in a BatchReports folder under the current working
            // directory, not the program folder.
            List<string> batchContents = FileHandler.ReadBatchFile(System.IO.Directory.GetCurrentDirectory() + "\\BatchReports\\" + BatchName);

            // Both arrays hold eight slots, so a batch line with more than eight fields throws
            // IndexOutOfRangeException; slots left unset stay 0, which ends the report loop below.
            int[] batchReports = new int[8];
            int[] batchCSV = new int[8];
            if (batchContents.Count > 0)
            {
                // The first line lists report numbers separated by semicolons; each field goes
                // through int.Parse, so an empty or non-numeric field, such as one after a
                // trailing semicolon, throws FormatException. Example: "3;7;12" gives 3, 7, 12 and
                // five zeros.
                string[] pars = batchContents[0].Split(';');
                int i = 0;
                foreach (string p in pars)
                {
                    batchReports[i++] = int.Parse(p);
                }

                if (batchContents.Count > 1)
                {
                    // The second line holds one flag per report position; 1 means the report is
                    // also written as an Excel file. Without this line all flags stay 0.
                    pars = batchContents[1].Split(';');
                    i = 0;
                    foreach (string p in pars)
                    {
                        batchCSV[i++] = int.Parse(p);
                    }
                }

            }

            FileHandler.ReadConfigFile();
            List<string> compInfo = FileHandler.GetCompanyInfo();

            // HeaderToPrint is an instance list, so a second StartPrint on the same object would
            // otherwise append to the old header.
            HeaderToPrint.Clear();
            foreach (string inf in compInfo)
            {
                HeaderToPrint.Add(inf);
            }
            HeaderToPrint.Add(shopLabel);
            HeaderToPrint.Add(null);

            // Sized to the batch but filled only up to reportCount. Unused slots stay null, and
            // later loops stop at the first null.
            reportContents = new ReportContent[batchReports.Length];
            // Counts filled slots in reportContents; after the loop it is reused as the running
            // page total.
            int reportCount = 0;
            DateTime startAt = Main.GetStartTime();
            DateTime endAt = Main.GetEndTime();

            List<string> files = new List<string>();
            // Stops at the first number that is zero or negative, so a 0 in the middle of the
            // first line drops every report after it.
            for (int i = 0; i < batchReports.Length; i++)
            {
                int repNo = batchReports[i];
                if (repNo <= 0)
                    break;

                // The batch number is an index into BoxText.ReportCounter, which yields the report
                // ID used in every check below.
                int reportID = BoxText.ReportCounter[repNo];

                // Statements reports get no slot, no page and no Excel file.
                if (reportID == BoxText.BOX_Statements)
                    continue;

                // This report and the two below are never printed: they only produce a monthly
                // Excel file for the start date, and only when their Excel flag is 1.
                if (reportID == BoxText.BOX_MONTHLY_PAYEDITEMS_EUR)
                {
                    if (batchCSV[i] == 1)
                        files.Add(new ExcelHelper().CreateMonthlyExcelFile(BoxText.REP_ITEMS_PAYED_IN_EUR, startAt));
                    continue;
                }
                if (reportID == BoxText.BOX_MONTHLY_RETURNEDITEMS_EUR)
                {
                    if (batchCSV[i] == 1)
                        files.Add(new ExcelHelper().CreateMonthlyExcelFile(BoxText.REP_RETURNED_ITEMS_IN_EUR, startAt));
                    continue;
                }
                if (reportID == BoxText.BOX_MONTHLY_PAYEDITEMS_USD)
                {
                    if (batchCSV[i] == 1)
                        files.Add(new ExcelHelper().CreateMonthlyExcelFile(BoxText.REP_ITEMS_PAYED_IN_USD, startAt));
                    continue;
                }

                ClientHttp.SalesResponce response;
                // The data source depends on Main.CurDataInput: INPUT_DIRECTLY asks ClientOnline,
                // and any other mode asks ClientHttp for the cloud report.
                if (Main.CurDataInput == Main.INPUT_DIRECTLY)
                {
                    ClientOnline online = new ClientOnline();
                    response = online.GetReport(reportID);
                }
                else
                {
                    ClientHttp client = new ClientHttp();
                    response = client.GetCloudReport(reportID);
                }

                // report content
                ReportContent report = new ReportContent();
                reportContents[reportCount] = report;
                // This text becomes the bold title centred on every page of the report.
                reportContents[reportCount].ReportName = BoxText.getReportHeadDateText(reportID, startAt, endAt);
                reportContents[reportCount].ReportNo = reportID;
                // The flag is read by batch position i, while the slot index reportCount skips the
                // reports left out above.
                reportContents[reportCount].isCSVPrint = batchCSV[i] == 1;
                reportContents[reportCount].CurDate = startAt;

                // The header count chooses the layout in pd_PrintPage: four entries take the
                // four-column layout, REP_DAY_RECOVERY gets its own three-column layout, and other
                // reports the plain three-column layout. IDs not listed keep the empty list from
                // ReportContent.
                switch (reportID)
                {
                    case BoxText.BOX_DAILY_CUMULATE:
                    case BoxText.BOX_MONTHLY_CUMULATE:
                    case BoxText.BOX_MONTHLY_SALESRECEIPT:
                        reportContents[reportCount].header = new List<string> { 
                            LangHandler.GetFieldString(LangHandler.Description), 
                            LangHandler.GetFieldString(LangHandler.Quantity), 
                            LangHandler.GetFieldString(LangHandler.Amount)
                        };
                        break;
                    case BoxText.BOX_STAFF_SELLING:
                    case BoxText.BOX_SINGLE_CASHER:
                    case BoxText.BOX_MONTHLY_SINGLE_CASHER:
                    case BoxText.BOX_MONTHLY_CASHERS:
                        reportContents[reportCount].header = new List<string> { 
                            LangHandler.GetFieldString(LangHandler.FuncCode), 
                            LangHandler.GetFieldString(LangHandler.Description), 
                            LangHandler.GetFieldString(LangHandler.Quantity),
                            LangHandler.GetFieldString(LangHandler.Amount)
                        };
                        break;
                    case BoxText.BOX_HALL_PRODUCTS:
                    case BoxText.BOX_HALL_CASH:
                    case BoxText.BOX_HALL_BANK:
                    case BoxText.BOX_STAFF_SCALES:
                    case BoxText.BOX_STAFF_DISCRETE:
                    case BoxText.BOX_STAFF_PAYPAL_US:
                    case BoxText.BOX_STAFF_INVOICE:
                    case BoxText.BOX_STAFF_CREDIT_CARD:
                    case BoxText.BOX_STAFF_SCALES_EXTERN:
                    case BoxText.BOX_STAFF_DISCRETE_EXTERN:
                    case BoxText.BOX_STAFF_PAYPAL_US_EXTERN:
                    case BoxText.BOX_STAFF_INVOICE_EXTERN:
                    case BoxText.BOX_STAFF_CREDIT_CARD_EXTERN:
                    case BoxText.BOX_MONTHLY_HALLS:
                    case BoxText.BOX_MONTHLY_PAYPAL_US:
                    case BoxText.BOX_MONTHLY_INVOICE:
                    case BoxText.BOX_MONTHLY_CREDIT_CARD:
                    case BoxText.BOX_MONTHLY_SCALES:
                    case BoxText.BOX_MONTHLY_DISCRETE:
                        reportContents[reportCount].header = new List<string> { 
                            LangHandler.GetFieldString(LangHandler.PluNo), 
                            LangHandler.GetFieldString(LangHandler.Description), 
                            LangHandler.GetFieldString(LangHandler.Quantity),
                            LangHandler.GetFieldString(LangHandler.Amount)
                        };
                        break;
                    case BoxText.BOX_SINGLE_KIND_ENTRY:
                    case BoxText.BOX_SINGLE_KIND_EXIT:
                    case BoxText.BOX_MONTHLY_SINGLE_KIND_ENTRY:
                    case BoxText.BOX_MONTHLY_SINGLE_KIND_EXIT:
                        reportContents[reportCount].header = new List<string> { 
                            LangHandler.GetFieldString(LangHandler.TablePos), 
                            LangHandler.GetFieldString(LangHandler.Quantity),
                            LangHandler.GetFieldString(LangHandler.Amount)
                        };
                        break;
                    case BoxText.REP_DAY_RECOVERY:
                        reportContents[reportCount].header = new List<string> { 
                            LangHandler.GetFieldString(LangHandler.PluNo), 
                            LangHandler.GetFieldString(LangHandler.Description), 
                            LangHandler.GetFieldString(LangHandler.Quantity)
                        };
                        break;
                }

                // Each line is a semicolon-separated string whose field count chooses how
                // pd_PrintPage draws it; a null result is replaced below.
                reportContents[reportCount].lines = response.SalesData;
                reportCount++;
            }

            foreach (ReportContent rc in reportContents)
            {

                if (rc == null)
                    break;

                // A report without data still gets one line, the localized not-found text, so it
                // prints a page instead of an empty body.
                if (rc.lines == null)
                    rc.lines = new string[1] { LangHandler.GetFieldString(LangHandler.NoFound) };

                // reportCount starts as the number of reports, one page each, and gains one page
                // per full 38 lines. Example: reports of 10, 40 and 80 lines give 3 + 0 + 1 + 2 = 6
                // pages.
                reportCount += rc.lines.Length / MaxReportLines;
                // Excel files are created after the not-found default is set, so CreateExcelFile
                // always receives non-null lines.
                if(rc.isCSVPrint)
                    files.Add(new ExcelHelper().CreateExcelFile(rc));
            }

            // Stored for the footer total; the pages actually drawn can differ, since pd_PrintPage
            // counts one- and two-field lines as two rows.
            MaxReportPage = reportCount;
            // reportPage, reportLines and printPages are static and survive earlier runs, so
            // they are reset here.
            reportPage = 0;
            reportLines = 0;
            printPages = 1;
            if (KindOfPrinting == Main.PRINT_PAPER)
            {
                // This local document, not the pd field, is the one printed. Path.Combine with an
                // empty second part returns the documents folder itself.
                PrintDocument pd = new PrintDocument();
                string documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                pd.PrinterSettings = new System.Drawing.Printing.PrinterSettings()
                {
                    PrintFileName = System.IO.Path.Combine(documentsPath, "")
                };

                // Printing happens only when the dialog returns OK; on cancel nothing is printed,
                // but Excel files made above stay on disk.
                PrintDialog pDialog = new PrintDialog();
                pDialog.Document = pd;

                // The handler must be attached before Print, which raises PrintPage again for as
                // long as pd_PrintPage sets HasMorePages.
                pd.PrintPage += new PrintPageEventHandler(pd_PrintPage);
                DialogResult result = pDialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    pd.Print();

                }

            }
            else
            {
                // Taken for every KindOfPrinting other than PRINT_PAPER.
                string mailFileReport = "MailReport.pdf";
                string documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                PrintDocument pd = new PrintDocument();
                // Prints to file through the Windows PDF printer, writing MailReport.pdf in the
                // documents folder.
                pd.PrinterSettings = new System.Drawing.Printing.PrinterSettings()
                {
                    PrinterName = "Microsoft Print to PDF",
                    PrintToFile = true,
                    PrintFileName = System.IO.Path.Combine(documentsPath, mailFileReport)
                };
                // damit mehrfach nicht fragt
                if (System.IO.File.Exists(pd.PrinterSettings.PrintFileName))
                {
                    System.IO.File.Delete(pd.PrinterSettings.PrintFileName);
                }

                pd.PrintPage += new PrintPageEventHandler(pd_PrintPage);
                // pd_PrintPage runs for each page inside this call, using the static cursors reset
                // above.
                pd.Print();
                pd.Dispose();

                // The PDF path is added after any Excel files, so the mail window receives them in
                // that order.
                files.Add(System.IO.Path.Combine(documentsPath, mailFileReport));
                MailReceiver view = new MailReceiver(files);
                view.WindowState = FormWindowState.Minimized;
                view.Show();
                // alles im Hintergrund aufbauen, dann erst anzeigen weil sonst blinkt
                view.WindowState = FormWindowState.Normal;
            }
        }

        /// <summary>
        /// Handles one PrintPage event. Every page repeats the full header, the logo, user, shop
        /// and time, the report title and the column headers before the lines. The position in the
        /// batch lives in the static fields, so calls must come in page order.
        /// </summary>
        void pd_PrintPage(object sender, PrintPageEventArgs ev)
        {
            // Mono's print graphics place text without the page unit scale (1 unit = 1 point) but
            // lines with it, so the right columns fell off the page. Printing in points with the
            // hundredths-of-an-inch scale as world transform puts both in place (fonts at 72 %).
            if (Type.GetType("Mono.Runtime") != null) { ev.Graphics.PageUnit = GraphicsUnit.Point; ev.Graphics.ResetTransform(); ev.Graphics.ScaleTransform(0.72f, 0.72f); }
            // heads indexes HeaderToPrint; lines counts rows used on this page against the 38-row
            // limit; rec_len is the width of the right-hand header column and of the logo;
            // pageLinesCount is the row number that positions text vertically.
            int heads = 0;
            int lines = 0;
            int rec_len = 250;
            int pageLinesCount = 0;

            float linesPerPage;

            int x = ev.MarginBounds.Left;
            int y = ev.MarginBounds.Top;
            // The first header row is drawn in Arial 20, every following row in Arial 14.
            Font printFont = new Font("Arial", 20);
            string item;
            float yp = 0;

            // Berechnung wieviel Zeilen pro Seite gedruckt werden können
            linesPerPage = ev.MarginBounds.Height / printFont.GetHeight(ev.Graphics);

            // Draws header entries until the null terminator or until six rows (0 to 5) are drawn.
            // heads and pageLinesCount rise together, and the loop leaves pageLinesCount on the
            // terminator's row or on the last drawn row.
            while (pageLinesCount < linesPerPage)
            {
                item = HeaderToPrint[heads];
                if (item == null)
                    break;
                // From the second row on, all rows move 10 units down and use the smaller font,
                // whose height then sets the row spacing.
                if (pageLinesCount == 1)
                {
                    y += 10;
                    printFont = new Font("Arial", 14);
                }
                yp = y + pageLinesCount * printFont.GetHeight(ev.Graphics);
                ev.Graphics.DrawString(item, printFont, System.Drawing.Brushes.Black, x, yp, new StringFormat());

                // Rows 3 and 4 also draw entries 6 and 7 of HeaderToPrint on the right, rec_len
                // units left of the right margin.
                if (pageLinesCount > 2 && pageLinesCount < 5)
                {
                    ev.Graphics.DrawString(
                        HeaderToPrint[heads+3], printFont, 
                        System.Drawing.Brushes.Black, ev.MarginBounds.Right - rec_len, 
                        yp, new StringFormat()
                    );
                }
                if (pageLinesCount == 5)
                    break;
                pageLinesCount++;
                heads++;
            }

            // The logo path comes from FileHandler; a blank path skips it, and any error loading
            // or drawing the image is swallowed so the page prints without it.
            if (FileHandler.GetCompanyImage().Trim().Length > 0 )
            {
                try
                {

                    Bitmap bm = new Bitmap(FileHandler.GetCompanyImage());
                    float xPosi = ev.MarginBounds.Right - rec_len;
                    float yPosi = ev.MarginBounds.Top;
                    RectangleF destRect = new RectangleF(0, 0, rec_len, 60);
                    GraphicsUnit units = GraphicsUnit.Pixel;

                    // The image is resized to 250 by 60 pixels. The rectangle passed to DrawImage
                    // is the source part, the whole resized bitmap, drawn at the top right.
                    Bitmap bm2 = new Bitmap(bm, new System.Drawing.Size(rec_len, 60));

                    ev.Graphics.DrawImage(bm2, xPosi, yPosi, destRect, units);
                    bm2.Dispose();
                    bm.Dispose();
                }
                catch (Exception) { 
                }
            }

            // The next three rows, user name, shop and print time, are right-aligned by
            // subtracting their measured width from the right margin.
            pageLinesCount++;
            yp = y + pageLinesCount * printFont.GetHeight(ev.Graphics);
            SizeF count1 = ev.Graphics.MeasureString(SignOn.userName, printFont);
            ev.Graphics.DrawString(SignOn.userName, printFont, System.Drawing.Brushes.Black, ev.MarginBounds.Right - count1.Width, yp, new StringFormat());

            pageLinesCount++;
            yp = y + pageLinesCount * printFont.GetHeight(ev.Graphics);
            Shop shop = Main.getCurShop();
            string companyLabel = shop.Company;
            // The register number is appended only when nonzero; shop "A" with number 3 gives "A /
            // 3".
            if (shop.ECRNo != 0)
                companyLabel += " / " + shop.ECRNo.ToString();
            SizeF count2 = ev.Graphics.MeasureString(companyLabel, printFont);
            ev.Graphics.DrawString(companyLabel, printFont, System.Drawing.Brushes.Black, ev.MarginBounds.Right - count2.Width, yp, new StringFormat());

            pageLinesCount++;
            yp = y + pageLinesCount * printFont.GetHeight(ev.Graphics);
            SizeF count3 = ev.Graphics.MeasureString(System.DateTime.Now.ToString("dd-MM-yyyy HH:mm"), printFont);
            ev.Graphics.DrawString(System.DateTime.Now.ToString("dd-MM-yyyy HH:mm"), printFont, System.Drawing.Brushes.Black, ev.MarginBounds.Right - count3.Width, yp, new StringFormat());

            // Two increments leave one blank row before the title.
            pageLinesCount++;
            pageLinesCount++;
            printFont = new Font("Arial", 14, FontStyle.Bold);
            yp = y + pageLinesCount * printFont.GetHeight(ev.Graphics);
            SizeF count4 = ev.Graphics.MeasureString(reportContents[reportPage].ReportName, printFont);
            // Centres the title: half the margin width minus half the text width, plus the left
            // margin. Example: margins 100 and 750 with text 200 wide give 325 - 100 + 100 = 325.
            float mx = ((ev.MarginBounds.Right - ev.MarginBounds.Left) / 2) - (count4.Width / 2) + ev.MarginBounds.Left;
            ev.Graphics.DrawString(reportContents[reportPage].ReportName, printFont, System.Drawing.Brushes.Black, mx, yp, new StringFormat());

            pageLinesCount++;
            pageLinesCount++;
            // This y still uses the bold 14-point height; the 12-point font is set only afterwards
            // for the column headers.
            yp = y + pageLinesCount * printFont.GetHeight(ev.Graphics);
            printFont = new Font("Arial", 12);

            // Default column stops for three-column reports: text at x + 10, the numeric column
            // centred on three fifths of the margin width (integer division first, so 650 gives
            // 390), and amounts right-aligned at the right margin. The body lines reuse these
            // stops.
            int lineCol_1 = 0;
            int lineCol_2 = x + 10;
            int lineCol_3 = (ev.MarginBounds.Right - ev.MarginBounds.Left) / 5 * 3;
            int lineCol_4 = ev.MarginBounds.Right;
            // Four columns: the first header at x + 10, the second just after the first header's
            // width plus 20, the third centred on three quarters of the width (650 gives 486), and
            // the fourth right-aligned.
            if (reportContents[reportPage].header.Count == 4)
            {
                lineCol_1 = x + 10;
                SizeF dcount1 = ev.Graphics.MeasureString(reportContents[reportPage].header[0].Trim(), printFont);
                lineCol_2 = x + (int)dcount1.Width + 20;

                ev.Graphics.DrawString(reportContents[reportPage].header[0], printFont, System.Drawing.Brushes.Black, lineCol_1, yp, new StringFormat());
                ev.Graphics.DrawString(reportContents[reportPage].header[1], printFont, System.Drawing.Brushes.Black, lineCol_2, yp, new StringFormat());

                dcount1 = ev.Graphics.MeasureString(reportContents[reportPage].header[2].Trim(), printFont);
                lineCol_3 = (ev.MarginBounds.Right - ev.MarginBounds.Left) / 4 * 3;
                ev.Graphics.DrawString(reportContents[reportPage].header[2].Trim(), printFont, System.Drawing.Brushes.Black, x + lineCol_3 - (dcount1.Width / 2), yp, new StringFormat());

                dcount1 = ev.Graphics.MeasureString(reportContents[reportPage].header[3], printFont);
                ev.Graphics.DrawString(reportContents[reportPage].header[3], printFont, System.Drawing.Brushes.Black, lineCol_4 - dcount1.Width, yp, new StringFormat());
            }
            else if (reportContents[reportPage].ReportNo == BoxText.REP_DAY_RECOVERY)
            {
                lineCol_1 = x + 10;
                SizeF dcount1 = ev.Graphics.MeasureString(reportContents[reportPage].header[0].Trim(), printFont);
                lineCol_2 = x + (int)dcount1.Width + 20;

                ev.Graphics.DrawString(reportContents[reportPage].header[0], printFont, System.Drawing.Brushes.Black, lineCol_1, yp, new StringFormat());
                ev.Graphics.DrawString(reportContents[reportPage].header[1], printFont, System.Drawing.Brushes.Black, lineCol_2, yp, new StringFormat());

                dcount1 = ev.Graphics.MeasureString(reportContents[reportPage].header[2], printFont);
                lineCol_4 = (ev.MarginBounds.Right - ev.MarginBounds.Left) / 8 * 7;
                ev.Graphics.DrawString(reportContents[reportPage].header[2], printFont, System.Drawing.Brushes.Black, lineCol_4, yp, new StringFormat());
                lineCol_4 += 30;
            }
            else
            {
                // With three headers the first goes at x + 10, leaving lineCol_1 at 0.
                ev.Graphics.DrawString(reportContents[reportPage].header[0], printFont, System.Drawing.Brushes.Black, lineCol_2, yp, new StringFormat());

                SizeF dcount2 = ev.Graphics.MeasureString(reportContents[reportPage].header[1].Trim(), printFont);
                ev.Graphics.DrawString(reportContents[reportPage].header[1].Trim(), printFont, System.Drawing.Brushes.Black, x + lineCol_3 - (dcount2.Width / 2), yp, new StringFormat());

                dcount2 = ev.Graphics.MeasureString(reportContents[reportPage].header[2], printFont);
                ev.Graphics.DrawString(reportContents[reportPage].header[2], printFont, System.Drawing.Brushes.Black, lineCol_4 - dcount2.Width, yp, new StringFormat());
            }

            // A rule under the column headers, 4 units below their text.
            Pen blackPen = new Pen(Color.Black, 1);
            PointF point1 = new PointF(x, yp + printFont.GetHeight() + 4);
            PointF point2 = new PointF(ev.MarginBounds.Right, yp + printFont.GetHeight() + 4);
            ev.Graphics.DrawLine(blackPen, point1, point2);

            // yp0 is the base y of the body; each later body row sits at yp0 plus its row number
            // times the 11-point height plus 4.
            float yp0 = yp + printFont.GetHeight() + 8;

            // Body rows are counted from zero again; the header rows only set yp0.
            pageLinesCount = 0;
            yp = yp0 + (pageLinesCount * printFont.GetHeight(ev.Graphics) + 4);
            printFont = new Font("Arial", 11);
            // Iterate over the report lines, printing each line.
            while (reportLines < reportContents[reportPage].lines.Length)
            {
                // Stops once 38 rows are used; reportLines is not advanced, so the undrawn line
                // starts the next page.
                if (lines > 37)
                {
                    break;
                }
                // Every line takes one row here, and one- and two-field lines take a second row
                // below, so a page holds at most 19 one-field lines.
                pageLinesCount++;
                lines++;

                int dpos = 0;
                // The field count after splitting on semicolons picks the layout: one field is a
                // text line, two fields a group line with a bold caption, and three or more a data
                // row.
                string[] lsp = reportContents[reportPage].lines[reportLines].Split(';');
                if (lsp.Length == 1)
                {
                    lineCol_1 = x + 10;
                    ev.Graphics.DrawString(lsp[dpos++], printFont, System.Drawing.Brushes.Black, lineCol_1, yp, new StringFormat());
                    pageLinesCount++;
                    lines++;
                    yp = yp0 + (pageLinesCount * printFont.GetHeight(ev.Graphics) + 4);
                }
                else if (lsp.Length == 2)
                {
                    // A group line needs room: with more than 35 rows used it is left for the next
                    // page.
                    if (lines > 35)
                    {
                        break;
                    }
                    // From the fourth row on, a group line gets a fresh y and pushes yp0 down by
                    // 10, which shifts every following row on this page, footer included.
                    if (pageLinesCount > 3)
                    {
                        yp = yp0 + (pageLinesCount * printFont.GetHeight(ev.Graphics) + 4);
                        yp0 += 10;
                    }
                    // The first field goes at lineCol_1, which is 0 unless the header or a
                    // one-field line set it to x + 10.
                    ev.Graphics.DrawString(lsp[dpos++], printFont, System.Drawing.Brushes.Black, lineCol_1, yp, new StringFormat());

                    count2 = ev.Graphics.MeasureString(lsp[dpos].TrimStart(), printFont);
                    // Centres the bold second field between lineCol_2 and lineCol_3. Example:
                    // stops 110 and 390 give 140 - w/2 + 110, centred on 250.
                    float st = (lineCol_3 - lineCol_2) / 2 - (count2.Width / 2) + lineCol_2;
                    ev.Graphics.DrawString(lsp[dpos++], new Font("Arial", 14, FontStyle.Bold),
                        System.Drawing.Brushes.Black, st, yp, new StringFormat());

                    pageLinesCount++;
                    lines++;
                    yp = yp0 + (pageLinesCount * printFont.GetHeight(ev.Graphics) + 4);
                }
                else
                {
                    // With four or more fields the first is right-aligned to end 20 units left of
                    // lineCol_2.
                    if (lsp.Length > 3)
                    {
                        count1 = ev.Graphics.MeasureString(lsp[dpos].TrimStart(), printFont);
                        ev.Graphics.DrawString(lsp[dpos++].TrimStart(), printFont, System.Drawing.Brushes.Black, lineCol_2 - 20 - (int)count1.Width, yp, new StringFormat());
                    }

                    // Recovery rows: the next field right-aligned before lineCol_2, the following
                    // one at lineCol_2, then the quantity.
                    if (reportContents[reportPage].ReportNo == BoxText.REP_DAY_RECOVERY)
                    {
                        count1 = ev.Graphics.MeasureString(lsp[dpos].TrimStart(), printFont);
                        ev.Graphics.DrawString(lsp[dpos++], printFont, System.Drawing.Brushes.Black, lineCol_2 - 20 - (int)count1.Width, yp, new StringFormat());
                        ev.Graphics.DrawString(lsp[dpos++], printFont, System.Drawing.Brushes.Black, lineCol_2, yp, new StringFormat());

                        // The quantity must contain a '.' with integers on both sides, otherwise
                        // splitt[1] or int.Parse throws. Zero on both sides draws nothing, a zero
                        // fraction draws only the integer part, and the text is placed by the
                        // integer part's width so the point lines up at lineCol_4. Example:
                        // "12.50" prints with "12" ending at lineCol_4, "3.00" prints "3", and
                        // "0.00" stays blank.
                        string[] splitt = lsp[dpos++].Trim().Split('.');
                        count1 = ev.Graphics.MeasureString(splitt[0], printFont);
                        int integerPart = int.Parse(splitt[0]);
                        int fractionPart = int.Parse(splitt[1]);
                        if (integerPart != 0 || fractionPart != 0)
                        {
                            if (fractionPart > 0)
                            {
                                ev.Graphics.DrawString(splitt[0] + "." + splitt[1], printFont, System.Drawing.Brushes.Black, lineCol_4 - count1.Width, yp, new StringFormat());
                            }
                            else
                            {
                                ev.Graphics.DrawString(splitt[0], printFont, System.Drawing.Brushes.Black, lineCol_4 - count1.Width, yp, new StringFormat());
                            }
                        }
                    }
                    else
                    {
                        // Other data rows: the next field at lineCol_2, then the quantity with its
                        // point aligned at x + lineCol_3 by the same rules as above, then the last
                        // used field right-aligned at lineCol_4. Fields after it are not drawn.
                        ev.Graphics.DrawString(lsp[dpos++], printFont, System.Drawing.Brushes.Black, lineCol_2, yp, new StringFormat());

                        string[] splitt = lsp[dpos++].Trim().Split('.');
                        count1 = ev.Graphics.MeasureString(splitt[0], printFont);
                        int integerPart = int.Parse(splitt[0]);
                        int fractionPart = int.Parse(splitt[1]);
                        if (integerPart != 0 || fractionPart != 0)
                        {
                            if (fractionPart > 0)
                            {
                                ev.Graphics.DrawString(splitt[0] + "." + splitt[1], printFont, System.Drawing.Brushes.Black, x + lineCol_3 - count1.Width, yp, new StringFormat());
                            }
                            else
                            {
                                ev.Graphics.DrawString(splitt[0], printFont, System.Drawing.Brushes.Black, x + lineCol_3 - count1.Width, yp, new StringFormat());
                            }
                        }

                        count1 = ev.Graphics.MeasureString(lsp[dpos], printFont);
                        ev.Graphics.DrawString(lsp[dpos], printFont, System.Drawing.Brushes.Black, lineCol_4 - count1.Width, yp, new StringFormat());
                    }
                    yp = yp0 + (pageLinesCount * printFont.GetHeight(ev.Graphics) + 4);
                }

                // Advanced only after a line is drawn, so every break above leaves the line for
                // the next page.
                reportLines++;
            }
            // The closing rule sits at body row 38 however many lines were drawn, so its place is
            // fixed except for the group-line shifts of yp0.
            yp = yp0 + (38 * printFont.GetHeight(ev.Graphics) + 4);

            blackPen = new Pen(Color.Black, 1);
            point1 = new PointF(x, yp + 4);
            point2 = new PointF(ev.MarginBounds.Right, yp + 4);
            ev.Graphics.DrawLine(blackPen, point1, point2);

            // The footer shows this page's number over the precomputed total, right-aligned at
            // lineCol_4, which for recovery reports is the shifted stop.
            yp = yp0 + (39 * printFont.GetHeight(ev.Graphics) + 4);
            printFont = new Font("Arial", 12);
            count4 = ev.Graphics.MeasureString("Seite " + printPages.ToString() + " / " + MaxReportPage.ToString(), printFont);
            ev.Graphics.DrawString("Seite " + printPages.ToString() + " / " + MaxReportPage.ToString(), printFont, System.Drawing.Brushes.Black, lineCol_4 - count4.Width, yp, new StringFormat());

            // A report whose lines are all printed ends here and the next page starts the next
            // report. Otherwise the same report continues from reportLines.
            if (reportLines >= reportContents[reportPage].lines.Length)
            {
                reportLines = 0;
                reportPage++;
            }
            // Another page is requested only while a filled slot follows; the first null slot or
            // the end of the eight-slot array ends the job.
            if (reportPage < reportContents.Length && reportContents[reportPage] != null)
            {
                ev.HasMorePages = true;
            }
            // Counted after the page is drawn, so the next call shows the following number.
            printPages++;
        }

        /// <summary>
        /// Carries one report from StartPrint to pd_PrintPage and the Excel helper: the column
        /// headers, the report ID, the page title, the semicolon-separated lines, the Excel flag
        /// and the start date.
        /// </summary>
        public class ReportContent
        {
            public List<string> header = new List<string>();
            public int ReportNo { get; set; }
            public string ReportName { get; set; }
            public string[] lines { get; set; }
            public Boolean isCSVPrint { get; set; }
            public DateTime CurDate { get; set; }

        }
    }
}
