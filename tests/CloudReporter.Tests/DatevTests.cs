namespace CloudReporter.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using CloudReporter.Cloud;
    using CloudReporter.Tools;
    using CloudReporter.Views;
    using Xunit;

    /// <summary>
    /// The DATEV jobs, started behind the refused licence check by calling the menu handlers as the
    /// hidden DATEV menus would.
    /// </summary>
    [Collection("Program")]
    public class DatevTests
    {
        private const string Tenant = "8a3f0c52-4e1b-4d7a-9c2e-5b6d7e8f9a01";

        [Fact]
        public void KonfigurationFetchesTheRegisterInfoAndSavesTheEditedDialog()
        {
            using (ProgramFolder folder = new ProgramFolder())
            {
                Main main = StartMain(folder, out SignOn signOn);
                try
                {
                    // Filled inside the modal callback and read only after the menu call has
                    // returned.
                    List<string> shown = null;
                    Ui.WhenShown<DatevConfig>(dialog =>
                    {
                        TextBox[] boxes = dialog.Controls.OfType<TextBox>().ToArray();
                        shown = boxes.Select(b => b.Text).ToList();
                        // The fourth box, in the order of the dialog's Controls collection, is
                        // edited; saved[3] below checks it arrived.
                        boxes[3].Text = "Theke";
                        Ui.Call(dialog, "okButton_Click");
                    });
                    Ui.Call(main, "datevkonfigToolStripMenuItem_Click");

                    // The dialog shows 13 values, but Datev.cfg holds 15 lines. The TSE serial is
                    // shown[9] yet saved[11], so two stored lines sit before it that have no box.
                    Assert.Equal(new[] { "ZR20004711", "Zalte", "ZR-2000", "Kasse1", "Kasse1", "Hauptstr. 1", "12345", "Musterstadt", "DE", "TSE0815", "BSI-K-TR-0362", "swissbit", "Swissbit TSE" }, shown);
                    List<string> saved = new FileHandler().GetConfigFile("Datev.cfg");
                    Assert.Equal(15, saved.Count);
                    Assert.Equal("Theke", saved[3]);
                    Assert.Equal("TSE0815", saved[11]);
                }
                finally
                {
                    Stop(main, signOn);
                }
            }
        }

        [Fact]
        public void ConnectLeavesTenantAndARefreshableTokenPairAndLogsTheSuccess()
        {
            using (ProgramFolder folder = new ProgramFolder())
            using (new DatevStandIn(folder.Path))
            {
                Main main = StartMain(folder, out SignOn signOn);
                try
                {
                    // No Datev.cfg exists yet in a new folder; Connect writes it before calling
                    // the handler.
                    Connect(main);

                    Assert.Equal(Tenant, File.ReadAllLines(Path.Combine(folder.Path, "Config", "tenantId.log")).Last());
                    Assert.Equal(200, Task.Run(() => new DatevUpload().cloud_archive_state_load()).Result);
                    Assert.EndsWith("Die Kasse wurde erfolgreich mit dem Kassenarchiv online verbunden", File.ReadAllText(DatevLogFile.LogFilePath).Trim());
                }
                finally
                {
                    Stop(main, signOn);
                }
            }
        }

        [Fact]
        public void LogDateiShowsTheFailedConnectionWithDate()
        {
            using (ProgramFolder folder = new ProgramFolder())
            {
                Main main = StartMain(folder, out SignOn signOn);
                try
                {
                    // Nothing listens there: the driver fails with 103, reported as 200 without a tenant.
                    int port = CloudStandIn.FreePort();
                    // Written after StartMain and left untouched by Connect, which rewrites only
                    // Datev.cfg. The connection attempt therefore goes to a port with nothing
                    // listening.
                    File.WriteAllLines(Path.Combine(folder.Path, "Config", "Datev.URL"), new[] { "http://127.0.0.1:" + port + "/token", "http://127.0.0.1:" + port + "/tenants/" });
                    Connect(main);

                    // The log view opens modeless, so the call returns and the form is then found
                    // among the open forms; Single requires exactly one.
                    Ui.Call(main, "logfileToolStripMenuItem_Click");
                    DatevLogView view = Application.OpenForms.OfType<DatevLogView>().Single();
                    string text = view.Controls.OfType<TextBox>().Single().Text;
                    // Disposed before the asserts, so a failing assert leaves no form open for
                    // later tests.
                    view.Dispose();
                    // The log entry starts with today's date as dd.MM.yyyy, for example
                    // 12.12.2026.
                    Assert.StartsWith(DateTime.Now.ToString("dd.MM.yyyy"), text);
                    Assert.Contains(new DatevErrMsg().GetDatevErrorMsg(200), text);
                }
                finally
                {
                    Stop(main, signOn);
                }
            }
        }

        [Fact]
        public void ConnectWithAnEmptyConfigSlotShowsTheConfigMessageAndRunsNoDriver()
        {
            using (ProgramFolder folder = new ProgramFolder())
            {
                Main main = StartMain(folder, out SignOn signOn);
                try
                {
                    // Starts from the register's full info and empties only slot 5, so the check
                    // fails on that slot alone.
                    List<string> config = new ClientOnline().GetDatevECRInfo();
                    config[5] = string.Empty;
                    new FileHandler().SetConfigFile("Datev.cfg", config);
                    string title = null;
                    // The handler blocks while the error box is open. The timer ticks on the
                    // message loop that box runs, closes it, and keeps its title for the assert.
                    System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
                    timer.Tick += (s, e) =>
                    {
                        Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Konfigurationsfehler");
                        if (box != null)
                        {
                            timer.Stop();
                            title = box.Text;
                            box.Close();
                        }
                    };
                    timer.Start();
                    Ui.Call(main, "authorisationToolStripMenuItem_Click");
                    timer.Dispose();

                    Assert.Equal("Konfigurationsfehler", title);
                    // No MeinFiscalHandler form and no DATEV log file show that the check stopped
                    // before any driver ran or anything was logged.
                    Assert.Empty(Application.OpenForms.OfType<MeinFiscalHandler>());
                    Assert.False(File.Exists(DatevLogFile.LogFilePath));
                }
                finally
                {
                    Stop(main, signOn);
                }
            }
        }

        [Fact]
        public void DashboardSendsAClosedDayWithItsMetadataAndShowsItSent()
        {
            using (ProgramFolder folder = new ProgramFolder())
            using (DatevStandIn datev = new DatevStandIn(folder.Path))
            {
                Main main = StartMain(folder, out SignOn signOn);
                try
                {
                    Connect(main);
                    // The protocol list must hold exactly one item tagged with this date;
                    // otherwise Single throws and the exception is recorded in failure.
                    DateTime day = new DateTime(2026, 12, 12);
                    string[] row = null;
                    // Exceptions inside the callback cannot reach the test method. They are kept
                    // here and the dashboard is closed in every case, so the menu call returns and
                    // Assert.Null reports them.
                    Exception failure = null;
                    Ui.WhenShown<DatevDashboard>(dashboard =>
                    {
                        try
                        {
                            // The month is set first so the list holds that month's days; each
                            // item's Tag is its DateTime.
                            Ui.Field<DateTimePicker>(dashboard, "monthPicker").Value = day;
                            ListView list = Ui.Field<ListView>(dashboard, "protocolList");
                            list.Items.Cast<ListViewItem>().Single(i => (DateTime)i.Tag == day).Selected = true;
                            Ui.Call(dashboard, "sendButton_Click");
                            // Waits up to 30 seconds for the send button to be enabled again,
                            // which the test takes as the end of sending. The row is read only
                            // after that.
                            Pump(() => Ui.Field<Button>(dashboard, "sendButton").Enabled);
                            row = list.Items.Cast<ListViewItem>().Single(i => (DateTime)i.Tag == day).SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray();
                        }
                        catch (Exception ex)
                        {
                            failure = ex;
                        }
                        dashboard.Close();
                    });
                    Ui.Call(main, "datevDashboardToolStripMenuItem_Click");

                    Assert.Null(failure);

                    string sent = new DatevErrMsg().GetDatevErrorMsg(0);
                    // The first two cells are skipped. The remaining three status cells must each
                    // show the text for code 0.
                    Assert.Equal(new[] { sent, sent, sent }, row.Skip(2));
                    string[] stored = Directory.GetDirectories(Path.Combine(datev.DataFolder, "files", Tenant)).OrderBy(d => d).ToArray();
                    Assert.Equal(new[] { "DSFinVK_20261212.zip", "TAR_20261212.tar", "FIN_20261212.csv" }, stored.Select(d => Directory.GetFiles(d).Select(Path.GetFileName).Single(f => f != "metadata.json")));
                    string[] metadata = stored.Select(d => File.ReadAllText(Path.Combine(d, "metadata.json"))).ToArray();
                    // The zip is a CASH_POINT_CLOSING with the register serial, the tar carries
                    // the TSE serial, and the csv is a CASH_REGISTER_MISC_DOCUMENT. All three are
                    // dated 2026-12-12.
                    Assert.Contains("\"document_type\":\"CASH_POINT_CLOSING\"", metadata[0]);
                    Assert.Contains("\"serial_number\":\"ZR20004711\"", metadata[0]);
                    Assert.Contains("\"serial_number\":\"TSE0815\"", metadata[1]);
                    Assert.Contains("\"document_type\":\"CASH_REGISTER_MISC_DOCUMENT\"", metadata[2]);
                    Assert.All(metadata, m => Assert.Contains("\"date_from\":\"2026-12-12\"", m));
                }
                finally
                {
                    Stop(main, signOn);
                }
            }
        }

        [Fact]
        public void TokenRefreshWithoutARefreshTokenAnswers400WithoutCallingTheEndpoint()
        {
            using (ProgramFolder folder = new ProgramFolder())
            {
                // Nothing listens on this port, so the result cannot come from a server's answer.
                int port = CloudStandIn.FreePort();
                File.WriteAllLines(Path.Combine(folder.Path, "Config", "Datev.URL"), new[] { "http://127.0.0.1:" + port + "/token", "http://127.0.0.1:" + port + "/tenants/" });
                // The stored archive state has an access token but a null refresh token.
                new FileHandler().saveArchivestate("{\"access_token\":\"a\",\"refresh_token\":null}");

                Assert.Equal(400, Task.Run(() => new DatevUpload().cloud_archive_state_load()).Result);
            }
        }

        [Fact]
        public void RegisterInfoPlaceholdersSitInTheSlotsDatevUploadReads()
        {
            using (new ProgramFolder())
            {
                // With no shops loaded, GetDatevECRInfo fills the slots with placeholders named
                // after their keys.
                Shops.ClientShops.Clear();
                new FileHandler().SetConfigFile("Datev.cfg", new ClientOnline().GetDatevECRInfo());

                string metadata = new DatevUpload().createECRMetaData("2026-12-12", 0);
                // Because each placeholder equals its key, "postal_code":"postal_code" followed by
                // "city":"city" shows that createECRMetaData reads the slots the info was written
                // to.
                Assert.Contains("\"postal_code\":\"postal_code\",\"city\":\"city\"", metadata);
            }
        }

        private static Main StartMain(ProgramFolder folder, out SignOn signOn)
        {
            // Kept in the static field so Stop can dispose it after the forms.
            register = new RegisterStandIn(folder.Path, Path.Combine(CloudStandIn.RepoRoot(), "stubs", "ZalteRex", "registers"));
            File.WriteAllText(Path.Combine(folder.Path, "Config", "Tills.CFG"), "1:Kasse 1:192.0.2.10:DE:4711" + Environment.NewLine);
            List<string> cfg = FileHandler.ReadConfigFile();
            // Slot 14 holds the input mode as its int value, written as text.
            cfg[14] = ((int)ClientOnline.DataInputType.onlineCloud).ToString();
            FileHandler.WriteConfigFile(cfg);
            signOn = new SignOn();
            signOn.Show();
            // This leaves the SignOn form open as well, which is why Stop disposes it too.
            Ui.Call(signOn, "breakLabel_Click");
            return Application.OpenForms.OfType<Main>().Single();
        }

        private static RegisterStandIn register;

        private static void Stop(Main main, SignOn signOn)
        {
            main.Dispose();
            signOn.Dispose();
            register.Dispose();
        }

        /// <summary>
        /// Saves the register's info as Datev.cfg, runs "Mit DATEV verbinden" and closes the result
        /// message once it shows.
        /// </summary>
        private static void Connect(Main main)
        {
            // Written on every call, so a test that edited Datev.cfg before Connect loses those
            // edits.
            new FileHandler().SetConfigFile("Datev.cfg", new ClientOnline().GetDatevECRInfo());
            // Set by the timer tick. The handler can return before the result message appears, so
            // Pump keeps the loop running until the box has been closed.
            bool closed = false;
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Mit DATEV verbinden");
                if (box != null)
                {
                    timer.Stop();
                    box.Close();
                    closed = true;
                }
            };
            timer.Start();
            Ui.Call(main, "authorisationToolStripMenuItem_Click");
            Pump(() => closed);
        }

        private static void Pump(Func<bool> done)
        {
            // On timeout it returns without failing; the asserts that follow report what is
            // missing.
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!done() && DateTime.Now < end)
            {
                // Lets timers, modal boxes and posted completions run on this thread while
                // waiting.
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }
    }
}
