/*
 * Drives the program's batch report features end to end through its own forms. Each test works in
 * a fresh ProgramFolder, opens Main by way of SignOn, and uses the Ui helpers to set private
 * fields and call private click handlers. A batch is a BatchReports/<name>.REP file of two lines,
 * report positions and workbook flags, written either by the BatchConfig form or directly by
 * WriteBatch. Tests that need figures first start CloudStandIn over one till's sales of today,
 * then run the batch's Mail item and inspect the print output, the workbooks or what a local SMTP
 * server received.
 */
namespace CloudReporter.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Text.Json;
    using System.Windows.Forms;
    using CloudReporter.Cloud;
    using CloudReporter.Tools;
    using CloudReporter.Views;
    using LicenseClient;
    using MiniExcelLibs;
    using Xunit;

    /// <summary>
    /// Batch reports: batch setup, report layout, printing, spreadsheets and mail. Printing under
    /// Mono needs a CUPS queue "Microsoft Print to PDF" (.ci/printers.sh); the SMTP sink is
    /// Debian's python3-aiosmtpd.
    /// </summary>
    [Collection("Program")]
    public class BatchTests
    {
        /// <summary>
        /// StartCloud puts this into the static ClientHttp.ApiKey, so the program's requests to the
        /// service carry it; nothing in this class resets it afterwards.
        /// </summary>
        private const string ApiKey = "demo-7f3c21a9e4b6";

        /// <summary>
        /// Shows SignOn and fires its breakLabel_Click handler, after which exactly one Main must
        /// be open; Single() fails the test on none or several. SignOn comes back through the out
        /// parameter because each caller disposes both forms in its finally block.
        /// </summary>
        private static Main StartMain(out SignOn signOn)
        {
            signOn = new SignOn();
            signOn.Show();
            Ui.Call(signOn, "breakLabel_Click");
            return Application.OpenForms.OfType<Main>().Single();
        }

        /// <summary>
        /// Cloud stand-in with the demo account and today's sales of till 1-1: a weighed item with
        /// quantity 1.05 and a returned item.
        /// </summary>
        private static CloudStandIn StartCloud(ProgramFolder folder)
        {
            // Builds the layout the service reads: accounts.json at the top and one file per till
            // and day under sales/<till>/yyyyMMdd.txt.
            string data = Path.Combine(folder.Path, "clouddata");
            Directory.CreateDirectory(Path.Combine(data, "sales", "demo-till-1-1"));
            File.Copy(Path.Combine(CloudStandIn.RepoRoot(), "stubs", "CloudService", "data", "accounts.json"), Path.Combine(data, "accounts.json"));
            // The file is named for the current date so that day reports pick these sales up. The
            // workbook test reads 1.05 and 12.05 back as columns C and D of the weighed item's
            // row, and -1 as column C of the returned item's row.
            File.WriteAllLines(Path.Combine(data, "sales", "demo-till-1-1", DateTime.Now.ToString("yyyyMMdd") + ".txt"), new[]
            {
                "10:15;1;1;Anna;4711;Kaese lose;2;Speisen;1;Kalt;1.05;12.05;0;0;Bar",
                "10:20;2;1;Anna;4712;Kuchen;2;Speisen;1;Kalt;-1;-3.50;0;0;Bar"
            });
            // Set before the service starts, and kept in a static field, so every request of the
            // program under test uses this key.
            ClientHttp.ApiKey = ApiKey;
            return new CloudStandIn(folder.Path, data);
        }

        /// <summary>
        /// Writes the batch file by hand: the first line lists report positions separated by ';',
        /// the second one workbook flag per position, the format BatchConfig saves (for example
        /// "1;7" and "0;1"). The path is relative to the current directory.
        /// </summary>
        private static void WriteBatch(string name, string reports, string flags)
        {
            Directory.CreateDirectory("BatchReports");
            File.WriteAllLines(Path.Combine("BatchReports", name + ".REP"), new[] { reports, flags });
        }

        /// <summary>
        /// Dashboard click rebuilds the Reports menu; then the batch's Mail item runs.
        /// </summary>
        private static MailReceiver RunMailItem(Main main, string name)
        {
            // Rebuilds the Reports menu so it lists the batch file written just before.
            Ui.Call(main, "Auswahl_Click");
            ToolStripMenuItem reports = Ui.Field<ToolStripMenuItem>(main, "reportsToolStripMenuItem");
            // Batch items are keyed by file name including the .REP extension, while their text is
            // the bare batch name.
            ToolStripMenuItem batch = (ToolStripMenuItem)reports.DropDownItems[name + ".REP"];
            // The handler finds the batch through the open drop-down, as after a user's clicks.
            ((ToolStripMenuItem)reports.OwnerItem).ShowDropDown();
            reports.ShowDropDown();
            batch.ShowDropDown();
            // Clicking Mail produces the output and must leave exactly one MailReceiver open,
            // which the caller disposes.
            batch.DropDownItems["Mail"].PerformClick();
            return Application.OpenForms.OfType<MailReceiver>().Single();
        }

        private static string Run(string file, string args)
        {
            using (Process p = Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                // Standard output is read to its end before WaitForExit; waiting first could hang
                // once the child fills the pipe buffer. The returned text is everything the child
                // wrote to stdout.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }

        [Fact]
        public void BatchConfigSavesBatchFileListedInReportsMenuAndDeletesIt()
        {
            using (new ProgramFolder())
            {
                // This test starts no CloudStandIn; configuring and deleting a batch works on
                // local files only.
                Main main = StartMain(out SignOn signOn);
                try
                {
                    // The callback is registered before the menu click that opens the form,
                    // because it has to act on the form while the form is shown.
                    Ui.WhenShown<BatchConfig>(bc =>
                    {
                        Ui.Field<ComboBox>(bc, "nameBox").Text = "Tag";
                        // Report 1 goes into the first box and report 7 into the third, leaving
                        // the second empty; the saved file holds only the two chosen entries in
                        // order, "1;7", and the third box's checked flag becomes the second flag,
                        // giving "0;1".
                        Ui.Field<ComboBox[]>(bc, "reportBoxes")[0].SelectedIndex = 1;
                        Ui.Field<ComboBox[]>(bc, "reportBoxes")[2].SelectedIndex = 7;
                        Ui.Field<CheckBox[]>(bc, "excelBoxes")[2].Checked = true;
                        Ui.Call(bc, "saveButton_Click");
                        bc.Close();
                    });
                    Ui.Call(main, "batchConfigToolStripMenuItem_Click");
                    Assert.Equal(new[] { "1;7", "0;1" }, File.ReadAllLines(Path.Combine("BatchReports", "Tag.REP")));

                    Ui.Call(main, "Auswahl_Click");
                    ToolStripMenuItem reports = Ui.Field<ToolStripMenuItem>(main, "reportsToolStripMenuItem");
                    // The menu entry's key is the file name, its text the batch name.
                    Assert.Equal("Tag", reports.DropDownItems["Tag.REP"].Text);

                    // Opening it again shows the saved batch; Löschen removes the file.
                    Ui.WhenShown<BatchConfig>(bc =>
                    {
                        // Selecting the name loads the file back into consecutive boxes, so report
                        // 7 and its checked flag now sit at index 1, not 2.
                        Ui.Field<ComboBox>(bc, "nameBox").SelectedItem = "Tag";
                        Assert.Equal(7, Ui.Field<ComboBox[]>(bc, "reportBoxes")[1].SelectedIndex);
                        Assert.True(Ui.Field<CheckBox[]>(bc, "excelBoxes")[1].Checked);
                        Ui.Call(bc, "deleteButton_Click");
                        bc.Close();
                    });
                    Ui.Call(main, "batchConfigToolStripMenuItem_Click");
                    Assert.False(File.Exists(Path.Combine("BatchReports", "Tag.REP")));
                }
                finally
                {
                    // Disposed in finally so a failed assertion leaves no form open for the next
                    // test in the collection.
                    main.Dispose();
                    signOn.Dispose();
                }
            }
        }

        [Fact]
        public void ReportLayoutSavesHeaderLinesAndLogoWhereThePrintReadsThem()
        {
            using (new ProgramFolder())
            {
                Main main = StartMain(out SignOn signOn);
                try
                {
                    Ui.WhenShown<ReportLayout>(rl =>
                    {
                        TextBox[] lines = Ui.Field<TextBox[]>(rl, "lineBoxes");
                        lines[0].Text = "Tagesabschluss";
                        lines[1].Text = "Cafe am Markt";
                        lines[2].Text = "Hauptstr. 10";
                        Ui.Field<TextBox>(rl, "imageBox").Text = "/tmp/logo.png";
                        Ui.Call(rl, "saveButton_Click");
                    });
                    Ui.Call(main, "reportLayoutToolStripMenuItem_Click");
                    // GetCompanyInfo returns six header lines; the three boxes left blank come
                    // back as empty strings.
                    Assert.Equal(new[] { "Tagesabschluss", "Cafe am Markt", "Hauptstr. 10", "", "", "" }, FileHandler.GetCompanyInfo());
                    Assert.Equal("/tmp/logo.png", FileHandler.GetCompanyImage());
                    Assert.Equal("6", FileHandler.ReadConfigFile()[13]);
                }
                finally
                {
                    main.Dispose();
                    signOn.Dispose();
                }
            }
        }

        [Fact]
        public void BatchPrintsItsReportsWithHeaderAndDecimalsAsSent()
        {
            using (ProgramFolder folder = new ProgramFolder())
            using (StartCloud(folder))
            {
                List<string> config = FileHandler.ReadConfigFile();
                // Index 3 of the main config holds the name the test then expects in the printed
                // header.
                config[3] = "Demo Gastro GmbH";
                FileHandler.WriteConfigFile(config);
                // Reports at positions 1 and 7 with both workbook flags off, so the mail's file
                // list holds only the print file.
                WriteBatch("Tag", "1;7", "0;0");
                Main main = StartMain(out SignOn signOn);
                MailReceiver mail = null;
                try
                {
                    mail = RunMailItem(main, "Tag");
                    // Mono writes PostScript into the print-to-file target MailReport.pdf.
                    string ps = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "MailReport.pdf");
                    string pdf = Path.Combine(folder.Path, "report.pdf");
                    // Needs ps2pdf and pdftotext on the PATH; -layout keeps each table row on one
                    // text line, and "-" sends the text to stdout, which Run returns.
                    Run("ps2pdf", "\"" + ps + "\" \"" + pdf + "\"");
                    string text = Run("pdftotext", "-layout \"" + pdf + "\" -");
                    Assert.Contains("Demo Gastro GmbH", text);
                    Assert.Contains("Financial day report", text);
                    Assert.Contains("Item sales day report", text);
                    Assert.Contains("Kaese lose", text);
                    // Sold quantity 1.05 - 1 keeps its leading zero decimal (was printed as 0.500).
                    Assert.Contains("0.0500", text);
                    // The right-hand amount column stays on the page.
                    Assert.Contains("12.05", text);
                    Assert.Equal(new[] { "MailReport.pdf" }, Ui.Field<ListBox>(mail, "fileList").Items.Cast<string>());
                }
                finally
                {
                    mail?.Dispose();
                    main.Dispose();
                    signOn.Dispose();
                }
            }
        }

        [Fact]
        public void FlaggedReportsGiveWorkbooksWithTheFigures()
        {
            using (ProgramFolder folder = new ProgramFolder())
            using (StartCloud(folder))
            {
                // Item sales day (position 7) and the monthly returned items (position 28 = 216).
                WriteBatch("Excel", "7;28", "1;1");
                Main main = StartMain(out SignOn signOn);
                MailReceiver mail = null;
                try
                {
                    mail = RunMailItem(main, "Excel");
                    // Sorting by name fixes which workbook lands at each index, since GetFiles
                    // guarantees no order.
                    string[] files = Directory.GetFiles(Path.Combine(folder.Path, "Excel")).OrderBy(f => f).ToArray();
                    Assert.Equal(2, files.Length);

                    // Without a header row MiniExcel keys each row's cells by column letter, so
                    // "B" is the second column; the third of the three rows is the returned Kuchen
                    // with quantity -1.
                    List<IDictionary<string, object>> returns = MiniExcel.Query(files[0]).Cast<IDictionary<string, object>>().ToList();
                    Assert.Equal(3, returns.Count);
                    Assert.Equal("Kuchen", returns[2]["B"]);
                    Assert.Equal(-1m, Convert.ToDecimal(returns[2]["C"]));

                    List<IDictionary<string, object>> items = MiniExcel.Query(files[1]).Cast<IDictionary<string, object>>().ToList();
                    // Single() also checks that the weighed item appears in exactly one row.
                    IDictionary<string, object> kaese = items.Single(r => "Kaese lose".Equals(r["B"]));
                    Assert.Equal(4711m, Convert.ToDecimal(kaese["A"]));
                    Assert.Equal(1.05m, Convert.ToDecimal(kaese["C"]));
                    Assert.Equal(12.05m, Convert.ToDecimal(kaese["D"]));
                    // Two workbooks plus the print file, which the print test shows alone when all
                    // flags are off.
                    Assert.Equal(2 + 1, Ui.Field<ListBox>(mail, "fileList").Items.Count);
                }
                finally
                {
                    mail?.Dispose();
                    main.Dispose();
                    signOn.Dispose();
                }
            }
        }

        [Fact]
        public void MailSettingSavesEncryptedAndOpensWithTheSavedData()
        {
            using (new ProgramFolder())
            {
                Main main = StartMain(out SignOn signOn);
                try
                {
                    // Removing any saved account file makes the form open empty, which the host
                    // assertion checks.
                    File.Delete(MailSetting.AccountPath);
                    Ui.WhenShown<MailSetting>(ms =>
                    {
                        Assert.Equal("", Ui.Field<TextBox>(ms, "hostBox").Text);
                        Ui.Field<TextBox>(ms, "hostBox").Text = "127.0.0.1";
                        Ui.Field<TextBox>(ms, "portBox").Text = "2525";
                        Ui.Field<TextBox>(ms, "passwordBox").Text = "geheim";
                        Ui.Field<TextBox>(ms, "senderBox").Text = "kasse@example.com";
                        Ui.Call(ms, "saveButton_Click");
                    });
                    Ui.Call(main, "eMailClientToolStripMenuItem_Click");
                    // The password must not appear as plain text in the saved file.
                    Assert.DoesNotContain("geheim", File.ReadAllText(MailSetting.AccountPath));

                    string port = null;
                    // The second opening must read the saved values back; the port is copied out
                    // so the assertion can run after the form is closed.
                    Ui.WhenShown<MailSetting>(ms =>
                    {
                        port = Ui.Field<TextBox>(ms, "portBox").Text;
                        ms.Close();
                    });
                    Ui.Call(main, "eMailClientToolStripMenuItem_Click");
                    Assert.Equal("2525", port);
                    // ReadData returns the password in clear, so saving and loading use matching
                    // encryption.
                    Assert.Equal("geheim", MailSetting.ReadData().Password);
                }
                finally
                {
                    // Deleted again so later tests do not start with these SMTP settings.
                    File.Delete(MailSetting.AccountPath);
                    main.Dispose();
                    signOn.Dispose();
                }
            }
        }

        [Fact]
        public void MailItemSendsPdfAndWorkbookToTheSmtpServer()
        {
            // Picked before the server starts so the server's listen address and the saved
            // settings use the same port.
            int port = CloudStandIn.FreePort();
            using (ProgramFolder folder = new ProgramFolder())
            using (StartCloud(folder))
            using (Process smtp = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-u -m aiosmtpd -n -l 127.0.0.1:" + port) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                WriteBatch("Mail", "7", "1");
                // The settings go straight to AccountPath as encrypted JSON without a password,
                // rather than through the MailSetting form.
                string json = JsonSerializer.Serialize(new MailSetting.SMTPData { Host = "127.0.0.1", Port = port, Sender = "kasse@example.com" });
                File.WriteAllBytes(MailSetting.AccountPath, Encoding.Default.GetBytes(new AESConverter().Encrypt(json)));
                Main main = StartMain(out SignOn signOn);
                MailReceiver mail = null;
                try
                {
                    // Gives the SMTP server time to start listening, since nothing here waits for
                    // it to report ready.
                    System.Threading.Thread.Sleep(1500);
                    // The second mail writes the workbook again, so the first must have let go of it.
                    for (int round = 0; round < 2; round++)
                    {
                        mail = RunMailItem(main, "Mail");
                        Ui.Field<TextBox>(mail, "toBox").Text = "chef@example.com";
                        // Sending is expected to close and dispose the receiver form.
                        Ui.Call(mail, "sendButton_Click");
                        Assert.True(mail.IsDisposed);

                        StringBuilder received = new StringBuilder();
                        string line;
                        // The server runs with -u so its output is unbuffered; each ReadLine
                        // blocks until it prints, and the loop stops at the END MESSAGE line that
                        // closes one received mail, or at end of stream.
                        while ((line = smtp.StandardOutput.ReadLine()) != null && !line.Contains("END MESSAGE"))
                        {
                            received.AppendLine(line);
                        }
                        Assert.Contains("To: chef@example.com", received.ToString());
                        Assert.Contains("MailReport.pdf", received.ToString());
                        // The workbook name carries today's date, so the expected name is built
                        // the same way here.
                        Assert.Contains("Report_14_" + DateTime.Now.ToString("yyyyMMdd") + ".xlsx", received.ToString());
                    }
                }
                finally
                {
                    File.Delete(MailSetting.AccountPath);
                    mail?.Dispose();
                    main.Dispose();
                    signOn.Dispose();
                    // Kill ends the server, which would otherwise keep listening; WaitForExit lets
                    // it finish before the Process is disposed.
                    smtp.Kill();
                    smtp.WaitForExit();
                }
            }
        }
    }
}
