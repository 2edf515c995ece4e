/*
 * Signs on against CloudStandIn running over sales records written by the nested Cloud class, and
 * checks that Main, its menus, its report boxes and the journal show figures derived from those
 * records. Each test wraps its work in a Cloud, which builds a program folder, a temporary data
 * folder and the service, tracks the forms the test opens, and on Dispose disposes them and resets
 * static program state. Message boxes, which block their caller, are closed by CloseMessageBox's
 * timer, and list and chart contents are flattened to "a|b|c" strings for comparison.
 */
namespace CloudReporter.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;
    using System.Windows.Forms;
    using System.Windows.Forms.DataVisualization.Charting;
    using CloudReporter.Cloud;
    using CloudReporter.Language;
    using CloudReporter.ReportBoxes;
    using CloudReporter.Tools;
    using CloudReporter.Views;
    using Xunit;

    /// <summary>
    /// Cloud jobs against the cloud service stand-in, on sales records written here:
    /// today Cafe am Markt/Kasse 1 2 x Kaffee 5.00, Bistro Hafen/Kasse 1 1 x Kuchen 3.80 at table 4,
    /// Bistro Hafen/Kasse 2 3 x Kaffee 7.50 and 1 x Wasser 2.40; yesterday Kasse 1 of the Cafe 1 x Kaffee 2.50.
    /// </summary>
    [Collection("Program")]
    public class CloudTests
    {
        private const string Mail = "demo@example.com";
        /// <summary>
        /// Mail of the account that Cloud adds with an empty shop list.
        /// </summary>
        private const string NoShops = "leer@example.com";

        [Fact]
        public void SignOnRefusesAWrongPasswordThenOpensMainWithTheAccountsTills()
        {
            using (Cloud cloud = new Cloud(0))
            {
                SignOn signOn = new SignOn();
                signOn.Show();
                Ui.Field<TextBox>(signOn, "MailBox").Text = Mail;
                Ui.Field<TextBox>(signOn, "Password").Text = "falsch";
                // The timer has to be armed before the click, because the message box blocks
                // inside the handler until it is closed.
                Func<string> message = CloseMessageBox();
                Ui.Call(signOn, "SignOnButton_Click");
                Assert.Equal("Error during Sign On", message());
                Assert.Empty(Application.OpenForms.OfType<Main>());

                // An account without shops: the message, and sign-on stays shown for another try.
                Ui.Field<TextBox>(signOn, "MailBox").Text = NoShops;
                Ui.Field<TextBox>(signOn, "Password").Text = "demo";
                message = CloseMessageBox();
                Ui.Call(signOn, "SignOnButton_Click");
                Assert.Equal("Configuration Error", message());
                Assert.True(signOn.Visible);
                Assert.Empty(Application.OpenForms.OfType<Main>());

                Ui.Field<TextBox>(signOn, "MailBox").Text = Mail;
                Ui.Call(signOn, "SignOnButton_Click");
                // Tracked so Cloud disposes them after the test.
                Main main = cloud.Track(Application.OpenForms.OfType<Main>().Single());
                cloud.Track(signOn);
                ToolStripItemCollection shops = Ui.Field<ToolStripMenuItem>(main, "ShopsMenuItem").DropDownItems;
                Assert.Equal(new[] { "All Shops", "Cafe am Markt", "Bistro Hafen" }, shops.Cast<ToolStripItem>().Select(i => i.Text));
                // Skip(1) passes over the shop's first drop-down entry and keeps its tills.
                Assert.Equal(new[] { "Kasse 1", "Kasse 2" }, ((ToolStripMenuItem)shops[2]).DropDownItems.Cast<ToolStripItem>().Skip(1).Select(i => i.Text));
                // Totals over all of today's records: quantity 2 + 1 + 3 + 1 = 7 and amount 5.00 +
                // 3.80 + 7.50 + 2.40 = 18.70.
                Assert.Contains("Umsatz|7|18.70", Rows(main, "Box1"));
                List<string> cfg = new FileHandler().GetConfigFile("Cloud.CFG");
                // Index 4 of Cloud.CFG keeps the mail as Base64 of its ASCII bytes, and index 5
                // the Base64 SHA-256 hash that Hash computes.
                Assert.Equal(Convert.ToBase64String(Encoding.ASCII.GetBytes(Mail)), cfg[4]);
                Assert.Equal(Hash("demo"), cfg[5]);
            }
        }

        [Fact]
        public void AutoSignOnAtStartUsesTheStoredMailAndHash()
        {
            using (Cloud cloud = new Cloud(0))
            {
                cloud.Config(15, "1");
                // A seven-entry Cloud.CFG with only mail and password hash filled; constructing
                // Main must then sign on by itself, with no SignOn form shown.
                new FileHandler().SetConfigFile("Cloud.CFG", new List<string> { " ", " ", " ", " ", Convert.ToBase64String(Encoding.ASCII.GetBytes(Mail)), Hash("demo"), " " });
                Main main = cloud.Track(new Main());
                Assert.Equal(3, Shops.ClientShops.Count);
                Assert.Contains("Umsatz|7|18.70", Rows(main, "Box1"));
            }
        }

        [Fact]
        public void PasswordResetChangesTheAccountAndReturnsToSignOn()
        {
            using (Cloud cloud = new Cloud(0))
            {
                SignOn signOn = cloud.Track(new SignOn());
                signOn.Show();
                Ui.Call(signOn, "PasswordReset_Click");
                // The reset form replaces SignOn on screen.
                PasswordReset reset = cloud.Track(Application.OpenForms.OfType<PasswordReset>().Single());
                Assert.False(signOn.Visible);
                Ui.Field<TextBox>(reset, "MailBox").Text = Mail;
                Ui.Field<TextBox>(reset, "OldPassword").Text = "falsch";
                Ui.Field<TextBox>(reset, "NewPassword").Text = "neu";
                Func<string> message = CloseMessageBox();
                Ui.Call(reset, "ResetButton_Click");
                Assert.Equal("Error during Password Reset", message());

                Ui.Field<TextBox>(reset, "OldPassword").Text = "demo";
                Ui.Call(reset, "ResetButton_Click");
                Assert.True(reset.IsDisposed);
                Assert.True(signOn.Visible);
                // Checked against the service itself, which changed the password in this test's
                // own copy of accounts.json.
                Assert.False(new ClientHttp().ClientSignOn(Mail, "demo"));
                Assert.True(new ClientHttp().ClientSignOn(Mail, "neu"));
            }
        }

        [Fact]
        public void ShopsMenuScopesTheBoxesToTheChosenRegisterShopOrAll()
        {
            using (Cloud cloud = new Cloud(0))
            {
                Main main = cloud.SignedOnMain();
                ToolStripMenuItem shopsMenu = Ui.Field<ToolStripMenuItem>(main, "ShopsMenuItem");
                ToolStripMenuItem bistro = (ToolStripMenuItem)shopsMenu.DropDownItems[2];
                // Handlers are called directly with the chosen item as sender. The bistro's Kasse
                // 2 alone gives quantity 3 + 1 = 4 and amount 7.50 + 2.40 = 9.90.
                Ui.Call(main, "subMenu_ItemClick", bistro.DropDownItems[2], EventArgs.Empty);
                Assert.Equal("Bistro Hafen: Kasse 2", Ui.Field<Label>(main, "ShopLabel").Text);
                Assert.Contains("Umsatz|4|9.90", Rows(main, "Box1"));
                // The first entry of the bistro menu covers both its tills: 1 + 4 = 5 and 3.80 +
                // 9.90 = 13.70.
                Ui.Call(main, "subMenu_ItemClick", bistro.DropDownItems[0], EventArgs.Empty);
                Assert.Contains("Umsatz|5|13.70", Rows(main, "Box1"));
                // All Shops brings back the full 7 and 18.70.
                Ui.Call(main, "ShopsMenuItem_ItemClicked", shopsMenu, new ToolStripItemClickedEventArgs(shopsMenu.DropDownItems[0]));
                Assert.Contains("Umsatz|7|18.70", Rows(main, "Box1"));
            }
        }

        [Fact]
        public void DatumRangeRefreshesTheBoxesForTheChosenDays()
        {
            using (Cloud cloud = new Cloud(0))
            {
                Main main = cloud.SignedOnMain();
                Ui.WhenShown<DateSelect>(d =>
                {
                    // Selecting yesterday through today adds the earlier Kaffee record: 7 + 1 = 8
                    // and 18.70 + 2.50 = 21.20.
                    Ui.Field<MonthCalendar>(d, "monthCalendar").SelectionRange = new SelectionRange(DateTime.Today.AddDays(-1), DateTime.Today);
                    Ui.Call(d, "OKButton_Click");
                });
                Ui.Call(main, "Datum_Click");
                Assert.Contains("Umsatz|8|21.20", Rows(main, "Box1"));
                // A range shows as two dates joined by " - ".
                Assert.Contains(" - ", Ui.Field<Label>(main, "DateLabel").Text);
            }
        }

        [Fact]
        public void EveryOfferedBoxShowsTheStandInsFiguresInInputModesZeroAndOne()
        {
            using (Cloud cloud = new Cloud(0))
            {
                cloud.SignedOnMain();
                foreach (int mode in new[] { 0, 1 })
                {
                    // CurDataInput is static; Cloud.Dispose sets it back to 0.
                    Main.CurDataInput = mode;
                    // Every report except the first entry of ReportCounter is built in a fresh
                    // box, refreshed over the program's start and end time, and read either as
                    // chart points or as list rows.
                    foreach (int reportNo in BoxText.ReportCounter.Skip(1))
                    {
                        GroupBox box = new GroupBox { Size = new Size(800, 300) };
                        ReportBox reportBox = new ReportBox();
                        reportBox.Create(box, reportNo, Main.GetStartTime());
                        reportBox.Refresh(reportNo, Main.GetStartTime(), Main.GetEndTime());
                        List<string> shown = box.Controls[0] is Chart chart
                            ? chart.Series[0].Points.Select(p => p.XValue + "|" + p.YValues[0]).ToList()
                            : Rows(box);
                        // A box passes when it shows something and its first entry is not the text
                        // of language field 13; the message names the mode and report number of a
                        // failing case.
                        Assert.True(shown.Count > 0 && !shown[0].StartsWith(LangHandler.GetFieldString(13)), mode + "/" + reportNo);
                    }
                }
                // Report 211's chart has a point for today's day holding today's total, 18.70.
                Assert.Contains(DateTime.Today.Day + "|18.70", Points(211));
                // 6 matches the three Kaffee records of the group, 2 + 1 + 3.
                Assert.Contains("Heissgetraenke|6.0000", Points(215));
            }
        }

        [Fact]
        public void JournalShowsTheRegistersReceiptsOfTheChosenDay()
        {
            using (Cloud cloud = new Cloud(0))
            {
                Main main = cloud.SignedOnMain();
                // The bistro sits at index 1 here, not 2 as in the Shops menu, and its item at
                // index 1 opens the journal for Kasse 2, as the window title shows.
                ToolStripMenuItem bistro = (ToolStripMenuItem)Ui.Field<ToolStripMenuItem>(main, "JournalMenuItem").DropDownItems[1];
                // DateSelect is confirmed with its default selection.
                Ui.WhenShown<DateSelect>(d => Ui.Call(d, "OKButton_Click"));
                Ui.Call(main, "journalMenu_ItemClick", bistro.DropDownItems[1], EventArgs.Empty);
                JMemoWin journal = cloud.Track(Application.OpenForms.OfType<JMemoWin>().Single());
                Assert.Equal("Journal Bistro Hafen: Kasse 2", journal.Text);
                string[] lines = Ui.Field<TextBox>(journal, "JournalBox").Lines;
                // Kasse 2 has two receipts today; the Kuchen sale belongs to the bistro's Kasse 1
                // and must not appear.
                Assert.Equal(2, lines.Count(l => l.StartsWith("Bon ")));
                Assert.Contains(lines, l => l.Contains("1 x Wasser (2001)") && l.Contains("2.40"));
                Assert.DoesNotContain(lines, l => l.Contains("Kuchen"));
            }
        }

        [Fact]
        public void HourlyBoxInInputModeOneShowsTheQuantityColumn()
        {
            using (Cloud cloud = new Cloud(1))
            {
                cloud.Config(1, "311");
                Main main = cloud.SignedOnMain();
                // Before the refresh Box1 shows 4 and 9.90, matching the bistro's Kasse 2; after
                // RefreshButton_Click it shows 2 and 5.00, matching the Cafe's Kasse 1 today.
                Assert.Contains("Umsatz|4|9.90", Rows(main, "Box1"));
                Ui.Call(main, "RefreshButton_Click");
                Assert.Contains("Umsatz|2|5.00", Rows(main, "Box1"));
            }
        }

        [Fact]
        public void GroupMonthReportHasItsHeadingOnBoxAndPrint()
        {
            using (new ProgramFolder())
            {
                // Language strings are loaded first, since the heading is built from field 52.
                LangHandler.ReadCurrentLanguage();
                DateTime day = new DateTime(2026, 12, 13);
                // Report 116's box heading is field 52 followed by month and year, and the print
                // heading must equal it.
                Assert.Equal(LangHandler.GetFieldString(52) + day.ToString(" MMMM yyyy"), BoxText.getHeadDateText(116, day, day));
                Assert.Equal(BoxText.getHeadDateText(116, day, day), BoxText.getReportHeadDateText(116, day, day));
            }
        }

        /// <summary>
        /// Builds the report in a fresh box and lists its first chart series as "x|y" strings; the
        /// cast fails if the report shows a list instead.
        /// </summary>
        private static List<string> Points(int reportNo)
        {
            GroupBox box = new GroupBox { Size = new Size(800, 300) };
            new ReportBox().Create(box, reportNo, Main.GetStartTime());
            return ((Chart)box.Controls[0]).Series[0].Points.Select(p => p.XValue + "|" + p.YValues[0]).ToList();
        }

        private static List<string> Rows(Main main, string box)
        {
            return Rows(Ui.Field<GroupBox>(main, box));
        }

        /// <summary>
        /// Each list row becomes its trimmed subitem texts joined by "|", such as "Umsatz|7|18.70".
        /// </summary>
        private static List<string> Rows(GroupBox box)
        {
            return ((ListView)box.Controls[0]).Items.Cast<ListViewItem>()
                .Select(i => string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text.Trim()))).ToList();
        }

        /// <summary>
        /// SHA-256 over the ASCII bytes, in Base64: the form the tests expect in Cloud.CFG and
        /// write into accounts.json for the added account.
        /// </summary>
        private static string Hash(string password)
        {
            using (SHA256 sha = SHA256.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(Encoding.ASCII.GetBytes(password)));
            }
        }

        /// <summary>
        /// Closes the next message box from a timer of its modal loop; the result gives its caption.
        /// </summary>
        private static Func<string> CloseMessageBox()
        {
            // A Windows Forms timer ticks on the UI thread, and the modal loop of MessageBox.Show
            // keeps dispatching its ticks, so the box can be found by its form type name and
            // closed while the handler still waits on it. The returned function gives null until a
            // box has been closed.
            string caption = null;
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                if (box != null)
                {
                    timer.Stop();
                    timer.Dispose();
                    caption = box.Text;
                    box.Close();
                }
            };
            timer.Start();
            return () => caption;
        }

        /// <summary>
        /// A program folder in the given input mode with auto retrieval on, the stand-in on its own
        /// copy of the demo accounts with one shop-less account added, and the sales records of this class.
        /// </summary>
        private sealed class Cloud : IDisposable
        {
            private readonly ProgramFolder folder = new ProgramFolder();
            /// <summary>
            /// A unique temporary folder per instance, so tests that change accounts or sales never
            /// share data.
            /// </summary>
            private readonly string data = Path.Combine(Path.GetTempPath(), "cr-cloud-" + Guid.NewGuid().ToString("N"));
            private readonly CloudStandIn standIn;
            private readonly List<Form> forms = new List<Form>();

            public Cloud(int inputMode)
            {
                Directory.CreateDirectory(data);
                // The closing bracket of the copied accounts array is cut off so one more account
                // object can be appended before the array is closed again; this relies on the file
                // ending in ']'.
                string accounts = File.ReadAllText(Path.Combine(CloudStandIn.RepoRoot(), "stubs", "CloudService", "data", "accounts.json")).TrimEnd().TrimEnd(']');
                // The added account has an empty Shops list, which the sign-on test expects to end
                // in a configuration error.
                File.WriteAllText(Path.Combine(data, "accounts.json"), accounts + ",{\"Mail\":\"" + NoShops + "\",\"Password\":\"" + Hash("demo") + "\",\"ApiKey\":\"leer-1\",\"Activ\":true,\"Shops\":[]}]");
                string today = DateTime.Today.ToString("yyyyMMdd");
                // The day is in the file name and the time in the first field; only the Cafe's
                // Kasse 1 gets a record for yesterday.
                Sales("demo-till-1-1", today, "10:15;1;1;Anna;1001;Kaffee;1;Heissgetraenke;1;Getraenke;2;5.00;0.00;0;Bar");
                Sales("demo-till-1-1", DateTime.Today.AddDays(-1).ToString("yyyyMMdd"), "09:00;7;1;Anna;1001;Kaffee;1;Heissgetraenke;1;Getraenke;1;2.50;0.00;0;Bar");
                Sales("demo-till-2-1", today, "11:20;1;2;Ben;3001;Kuchen;3;Backwaren;2;Speisen;1;3.80;-0.20;4;Karte");
                Sales("demo-till-2-2", today, "12:05;1;2;Ben;1001;Kaffee;1;Heissgetraenke;1;Getraenke;3;7.50;0.00;0;Bar",
                    "12:40;2;1;Anna;2001;Wasser;2;Kaltgetraenke;1;Getraenke;1;2.40;0.00;0;Bar");
                File.WriteAllLines(Path.Combine(data, "sales", "demo-till-2-2", "stock.txt"), new[] { "1001;Kaffee;50", "2001;Wasser;20" });
                // The service starts only after every data file exists.
                standIn = new CloudStandIn(folder.Path, data);
                Config(14, inputMode.ToString());
                Config(16, "1");
            }

            /// <summary>
            /// Reads the whole config list, replaces one entry and writes it all back; the index
            /// must already exist in the file.
            /// </summary>
            public void Config(int line, string value)
            {
                List<string> config = FileHandler.ReadConfigFile();
                config[line] = value;
                FileHandler.WriteConfigFile(config);
            }

            /// <summary>
            /// Returns the same form, so a call can wrap the form's creation.
            /// </summary>
            public T Track<T>(T form) where T : Form
            {
                forms.Add(form);
                return form;
            }

            /// <summary>
            /// Signs on through the SignOn form, which opens Main.
            /// </summary>
            public Main SignedOnMain()
            {
                SignOn signOn = Track(new SignOn());
                signOn.Show();
                Ui.Field<TextBox>(signOn, "MailBox").Text = Mail;
                Ui.Field<TextBox>(signOn, "Password").Text = "demo";
                Ui.Call(signOn, "SignOnButton_Click");
                return Track(Application.OpenForms.OfType<Main>().Single());
            }

            private void Sales(string till, string day, params string[] lines)
            {
                Directory.CreateDirectory(Path.Combine(data, "sales", till));
                File.WriteAllLines(Path.Combine(data, "sales", till, day + ".txt"), lines);
            }

            public void Dispose()
            {
                // Forms are disposed before the service and folders go away; the static fields
                // reset afterwards would otherwise carry one test's shops, key, user and modes
                // into the next.
                forms.ForEach(f => f.Dispose());
                standIn.Dispose();
                folder.Dispose();
                Directory.Delete(data, true);
                Shops.ClientShops = new List<Shops.Shop>();
                ClientHttp.ApiKey = " ";
                SignOn.userName = string.Empty;
                Main.CurDataInput = 0;
                Main.isAutoRetrivial = 0;
            }
        }
    }
}
