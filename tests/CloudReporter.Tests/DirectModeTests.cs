namespace CloudReporter.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using CloudReporter.Cloud;
    using CloudReporter.Tools;
    using CloudReporter.Views;
    using Xunit;

    /// <summary>
    /// Input mode 2: the program reads register 192.0.2.10 through the ZalteRex stand-in.
    /// </summary>
    [Collection("Program")]
    public class DirectModeTests
    {
        private const string Ip = "192.0.2.10";
        /// <summary>
        /// Colon-separated: id, name, IP, then further fields including 4711, which the Filialen
        /// test expects to come back as the shop password.
        /// </summary>
        private const string Till = "1:Kasse 1:" + Ip + ":1:4711:0:0:0:0:0:0:0";
        /// <summary>
        /// Comma list stored in config slot 1. Two tests use other orders.
        /// </summary>
        private const string DayBoxes = "11,12,14,15,16,17,111,112";
        // HH:mm;ReceiptNo;ClerkNo;ClerkName;PLU;ItemName;DeptNo;DeptName;GroupNo;GroupName;Qty;Amount;Discount;TableNo;Payment
        private const string Anna = "09:00;1;1;Anna;1001;Kaffee;1;Heissgetraenke;1;Getraenke;2;5.00;0.00;0;Bar";
        /// <summary>
        /// Ben pays 3.80 by card. With Anna's two coffees at 2.50 each, the day has 3 items and
        /// 8.80 in sales.
        /// </summary>
        private const string Ben = "09:10;2;2;Ben;3001;Kuchen;3;Backwaren;2;Speisen;1;3.80;0.00;0;Karte";
        /// <summary>
        /// A third coffee takes the day to 4 items and 11.30 in sales, and Kaffee to 3 items and
        /// 7.50.
        /// </summary>
        private const string AnnaAgain = "10:00;3;1;Anna;1001;Kaffee;1;Heissgetraenke;1;Getraenke;1;2.50;0.00;0;Bar";

        private static Main Start(string boxes, int autoRetrivial)
        {
            List<string> cfg = FileHandler.ReadConfigFile();
            // Slot layout as the Einstellungen test checks it: 14 is the input mode, 15 auto
            // check-in, 16 auto retrieval.
            cfg[1] = boxes;
            cfg[13] = "6";
            cfg[14] = "2";
            cfg[15] = "0";
            cfg[16] = autoRetrivial.ToString();
            FileHandler.WriteConfigFile(cfg);
            // Relative to the current directory, like every report path below.
            File.WriteAllLines(Path.Combine("Config", "Tills.CFG"), new[] { Till });
            // As at a fresh start: no shops loaded yet, so the start fetch runs for all shops.
            Shops.ClientShops.Clear();
            SignOn signOn = new SignOn();
            signOn.Show();
            Ui.Call(signOn, "breakLabel_Click");
            // SignOn is disposed once Main is open; only Main stays for the test to use and
            // dispose.
            signOn.Dispose();
            return Application.OpenForms.OfType<Main>().Single();
        }

        /// <summary>
        /// What a box shows: its rows, cells joined by '|'.
        /// </summary>
        private static string Shown(Main main, string box)
        {
            // Rows from all list views of the box are joined by newlines. Cells are trimmed so the
            // asserts need no padding.
            return string.Join("\n", Views(Ui.Field<GroupBox>(main, box)).SelectMany(v => v.Items.Cast<ListViewItem>())
                .Select(i => string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text.Trim()))));
        }

        private static IEnumerable<ListView> Views(Control control)
        {
            // Depth-first through nested containers; a ListView's own children are not searched.
            return control.Controls.Cast<Control>().SelectMany(c => c is ListView ? new[] { (ListView)c } : Views(c));
        }

        private static string Day(DateTime day, string file)
        {
            return Path.Combine("Berichte", "1", "1", day.ToString("yyyyMMdd"), file);
        }

        private static void ChooseDay(Main main, DateTime day)
        {
            // Picks the day in the modal date dialog and confirms it, so the Datum handler returns
            // with that day loaded.
            Ui.WhenShown<DateSelect>(d =>
            {
                Ui.Field<MonthCalendar>(d, "monthCalendar").SetDate(day);
                Ui.Call(d, "OKButton_Click");
            });
            Ui.Call(main, "Datum_Click");
        }

        [Fact]
        public void EinstellungenLoadsAndSavesInputModeAndSwitchesAsInts()
        {
            using (ProgramFolder folder = new ProgramFolder())
            using (new RegisterStandIn(folder.Path))
            {
                Main main = Start(DayBoxes, 1);
                try
                {
                    Ui.WhenShown<DataInput>(d =>
                    {
                        RadioButton[] modes = Ui.Field<RadioButton[]>(d, "inputButtons");
                        // Index 2 is checked because Start stored "2" in slot 14; auto retrieval
                        // is on because it stored 1.
                        Assert.True(modes[2].Checked);
                        Assert.True(Ui.Field<CheckBox>(d, "autoRetrivialBox").Checked);
                        modes[3].Checked = true;
                        Ui.Field<CheckBox>(d, "autoCheckInBox").Checked = true;
                        Ui.Field<CheckBox>(d, "autoRetrivialBox").Checked = false;
                        Ui.Call(d, "okButton_Click");
                    });
                    Ui.Call(main, "einstellungenToolStripMenuItem_Click");
                    // Mode 3, auto check-in on and auto retrieval off are stored as "3", "1", "0"
                    // in slots 14 to 16.
                    Assert.Equal(new[] { "3", "1", "0" }, FileHandler.ReadConfigFile().Skip(14).Take(3));

                    // Abbrechen keeps what is stored.
                    Ui.WhenShown<DataInput>(d =>
                    {
                        Ui.Field<RadioButton[]>(d, "inputButtons")[0].Checked = true;
                        // Cancel leaves the config file untouched even though mode 0 was picked.
                        d.CancelButton.PerformClick();
                    });
                    Ui.Call(main, "einstellungenToolStripMenuItem_Click");
                    Assert.Equal("3", FileHandler.ReadConfigFile()[14]);
                }
                finally
                {
                    main.Dispose();
                }
            }
        }

        [Fact]
        public void FilialenKeepsThePasswordAndRebuildsTheMenus()
        {
            using (ProgramFolder folder = new ProgramFolder())
            using (new RegisterStandIn(folder.Path))
            {
                Main main = Start(DayBoxes, 0);
                try
                {
                    // One till, so the shops menu has exactly one item, named after the till.
                    Assert.Equal("Kasse 1", Ui.Field<ToolStripMenuItem>(main, "ShopsMenuItem").DropDownItems.Cast<ToolStripItem>().Single().Text);
                    Ui.WhenShown<ShopPGM>(f =>
                    {
                        Ui.Field<TextBox>(f, "tillNameTextBox").Text = "Theke";
                        Ui.Call(f, "okButton_Click");
                    });
                    Ui.Call(main, "filialenToolStripMenuItem_Click");
                    // Only the name field of the till line changes; IP, password and the other
                    // fields are written back as they were.
                    Assert.Equal("1:Theke:" + Ip + ":1:4711:0:0:0:0:0:0:0", File.ReadAllLines(Path.Combine("Config", "Tills.CFG")).Single());
                    Assert.Equal("Theke", Ui.Field<ToolStripMenuItem>(main, "ShopsMenuItem").DropDownItems.Cast<ToolStripItem>().Single().Text);
                    Assert.Equal("Theke", Ui.Field<ToolStripMenuItem>(main, "JournalMenuItem").DropDownItems.Cast<ToolStripItem>().Single().Text);
                    // The reloaded shop still carries the password 4711 from the till line.
                    Assert.Equal("4711", Shops.ClientShops.Single().Password);
                }
                finally
                {
                    main.Dispose();
                }
            }
        }

        [Fact]
        public void StartInModeTwoFetchesTheRegisterAndRefreshMergesRunningTotals()
        {
            using (ProgramFolder folder = new ProgramFolder())
            using (RegisterStandIn register = new RegisterStandIn(folder.Path))
            {
                // Today's sales on the register: Anna's two coffees and Ben's cake.
                register.WriteSales(Ip, "4711", DateTime.Today, Anna, Ben);
                // Totals of a report closed earlier today, of records the till has not sold since.
                Dictionary<string, string> closed = new Dictionary<string, string>
                {
                    { "FinReport.TXT", "30;Scheck;1.0000;20.00;0.0000;0.00" },
                    { "FreeReport.TXT", "1;09;Gutschein;1.0000;10.00;0.0000;0.00" },
                    { "ItemReport.TXT", "9001;1;Zeitung;1.0000;2.50;0.00;0.00;0.0000;0.00;0.00;0.00" },
                    { "DeptReport.TXT", "9;Presse;1.0000;2.50;0.00;0.0000;0.00;0.00" },
                    { "GroupReport.TXT", "9;Sonstiges;1.0000;2.50;0.00;0.0000;0.00;0.00" },
                    { "ClerkReport.TXT", "9;Chef;1.0000;2.50;0;;0.00;0.0000;0.00;0.00" }
                };
                // Today's folder exists before the start. The start fetch still runs and adds to
                // these files instead of replacing them.
                Directory.CreateDirectory(Day(DateTime.Today, ""));
                foreach (KeyValuePair<string, string> summary in closed)
                {
                    File.WriteAllLines(Day(DateTime.Today, summary.Key), new[] { summary.Value });
                }
                // A different box layout from DayBoxes; the asserts below go by the group box
                // names Box1 to Box6.
                Main main = Start("11,112,114,115,116,117,12,14", 1);
                try
                {
                    // No licence file: refused, one till, the till file gives the shop.
                    Assert.False(Main.hasLicense);
                    Assert.Equal(1, Main.tillLicenses);
                    Assert.Equal("Kasse 1", Shops.ClientShops.Single().Company);
                    // 2 coffees + 1 cake = 3 items; 5.00 + 3.80 = 8.80.
                    Assert.Contains("Umsatz|3|8.80", Shown(main, "Box1"));
                    Assert.Contains("02|Karte|1|3.80", Shown(main, "Box2"));
                    Assert.Contains("Kuchen|1|3.80", Shown(main, "Box3"));
                    Assert.Contains("Backwaren|1|3.80", Shown(main, "Box4"));
                    Assert.Contains("Speisen|1|3.80", Shown(main, "Box5"));
                    Assert.Contains("Ben", Shown(main, "Box6"));
                    // Today's fetched totals fill the second quantity/amount pair and leave the
                    // first at zero. The closed Scheck line has its values in the first pair.
                    Assert.Contains("01;Umsatz;0.0000;0.00;3.0000;8.80", File.ReadAllLines(Day(DateTime.Today, "FinReport.TXT")));
                    Assert.Contains("1;01;Bar;0.0000;0.00;1.0000;5.00", File.ReadAllLines(Day(DateTime.Today, "FreeReport.TXT")));
                    foreach (string summary in new[] { "ItemReport.TXT", "DeptReport.TXT", "GroupReport.TXT", "ClerkReport.TXT" })
                    {
                        // Two sold entries (for example Kaffee and Kuchen, or Anna and Ben) plus
                        // the one closed line.
                        Assert.Equal(2 + 1, File.ReadAllLines(Day(DateTime.Today, summary)).Length);
                    }
                    foreach (KeyValuePair<string, string> summary in closed)
                    {
                        Assert.Contains(summary.Value, File.ReadAllLines(Day(DateTime.Today, summary.Key)));
                    }

                    register.WriteSales(Ip, "4711", DateTime.Today, Anna, Ben, AnnaAgain);
                    // The refresh asks for the register again and merges the new totals. The
                    // closed Scheck line still shows afterwards.
                    Ui.Call(main, "RefreshButton_Click");
                    Assert.Contains("Umsatz|4|11.30", Shown(main, "Box1"));
                    Assert.Contains("Kaffee|3|7.50", Shown(main, "Box3"));
                    Assert.Contains("Scheck|1|20.00", Shown(main, "Box1"));
                }
                finally
                {
                    main.Dispose();
                }
            }
        }

        [Fact]
        public void DatumFetchesAnEarlierDayOnce()
        {
            DateTime yesterday = DateTime.Today.AddDays(-1);
            using (ProgramFolder folder = new ProgramFolder())
            using (RegisterStandIn register = new RegisterStandIn(folder.Path))
            {
                register.WriteSales(Ip, "4711", yesterday, Anna, Ben);
                Main main = Start(DayBoxes, 0);
                try
                {
                    // Today has no sales, so the start fetch shows nothing worth 8.80.
                    Assert.DoesNotContain("8.80", Shown(main, "Box1"));
                    ChooseDay(main, yesterday);
                    Assert.Contains("Umsatz|3|8.80", Shown(main, "Box1"));
                    Assert.Contains("Speisen|1|3.80", Shown(main, "Box5"));
                    // For an earlier day, the totals land in the first quantity/amount pair,
                    // unlike today's fetch.
                    Assert.Contains("01;Umsatz;3.0000;8.80;0.0000;0.00", File.ReadAllLines(Day(yesterday, "FinReport.TXT")));
                    // Groups: Getraenke 2 items for 5.00 from Anna, Speisen 1 item for 3.80 from
                    // Ben.
                    Assert.Equal(new[] { "1;Getraenke;2.0000;5.00;0.00;0.0000;0.00;0.00", "2;Speisen;1.0000;3.80;0.00;0.0000;0.00;0.00" },
                        File.ReadAllLines(Day(yesterday, "GroupReport.TXT")));

                    // The day's folder marks it fetched: later sales of that day are not asked for.
                    register.WriteSales(Ip, "4711", yesterday, Anna, Ben, AnnaAgain);
                    ChooseDay(main, yesterday);
                    // Still 3 and 8.80, not the 4 and 11.30 the register now holds.
                    Assert.Contains("Umsatz|3|8.80", Shown(main, "Box1"));
                }
                finally
                {
                    main.Dispose();
                }
            }
        }

        [Fact]
        public void DatumRangeIntoTheNextMonthReadsEveryDayOfIt()
        {
            // 31 days, the most the calendar takes; February has no 30th.
            DateTime first = new DateTime(2024, 2, 29);
            // 29 Feb to 30 Mar 2024 covers 31 days.
            DateTime last = new DateTime(2024, 3, 30);
            using (ProgramFolder folder = new ProgramFolder())
            using (RegisterStandIn register = new RegisterStandIn(folder.Path))
            {
                // Sales only on the first and last day, so the totals show whether both ends of
                // the range were read.
                register.WriteSales(Ip, "4711", first, Anna);
                register.WriteSales(Ip, "4711", last, Ben);
                // Another box layout; Box1 and Box5 are still expected to show the sales and group
                // totals.
                Main main = Start("11,12,14,15,16,17,112,114", 0);
                try
                {
                    Ui.WhenShown<DateSelect>(d =>
                    {
                        Ui.Field<MonthCalendar>(d, "monthCalendar").SetSelectionRange(first, last);
                        Ui.Call(d, "OKButton_Click");
                    });
                    Ui.Call(main, "Datum_Click");
                    // Anna's 2 coffees on the first day plus Ben's cake on the last give 3 items
                    // and 8.80.
                    Assert.Contains("Umsatz|3|8.80", Shown(main, "Box1"));
                    Assert.Contains("Speisen|1|3.80", Shown(main, "Box5"));
                }
                finally
                {
                    main.Dispose();
                }
            }
        }
    }
}
