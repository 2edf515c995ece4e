/*
 * Drives the program in fiscal mode (input mode 3) through its menu handlers against a
 * CloudStandIn that serves a per-test copy of the sample cloud data, then checks the files that
 * end up in that data folder or in an export folder. Each test builds a Fiscal, which signs on (or
 * cancels sign-on), keeps every message box as "caption|text" and answers it. Dialogs block inside
 * the handlers, so the tests arm a callback first (ChooseFile, ChooseFolder, SelectRange,
 * Ui.WhenShown) and then call the handler. Pump keeps the message loop running so that timers and
 * awaited replies can finish.
 */
namespace CloudReporter.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Windows.Forms;
    using CloudReporter.Cloud;
    using CloudReporter.Tools;
    using CloudReporter.Views;
    using Xunit;
    using Timer = System.Windows.Forms.Timer;

    /// <summary>
    /// Fiscal mode (input mode 3) against the cloud stand-in: send documents, fiscal data export,
    /// DSFinV-K overview and the document explorer.
    /// </summary>
    [Collection("Program")]
    public class FiscalTests
    {
        /// <summary>
        /// Account key that names the per-account folders in the cloud data, as in
        /// archive/&lt;Key&gt;/Archiv and fiscal/&lt;Key&gt;/&lt;shop&gt;/&lt;register&gt;/Fiscal.
        /// </summary>
        private const string Key = "demo-7f3c21a9e4b6";
        /// <summary>
        /// Binding flags used to reach the private members of the WinForms dialog and message box
        /// types.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// Sends a .txt and then a .pdf; the archive must end with the sample
        /// Verfahrensdokumentation.pdf plus an exact copy of the uploaded PDF.
        /// </summary>
        [Fact]
        public void UnterlagenSendenUploadsAPdfAndRefusesOtherFiles()
        {
            using (Fiscal fiscal = new Fiscal(true))
            {
                string txt = fiscal.MakeFile("Notiz.txt", 10);
                string pdf = fiscal.MakeFile("Kassenanweisung.pdf", 600);

                // The file dialog blocks inside the handler, so the pick is armed before the
                // click.
                ChooseFile(txt);
                Ui.Call(fiscal.Main, "dateienSendenToolStripMenuItem_Click");
                // Waiting for the refusal keeps the second file pick from being armed while the
                // first dialog round is still open.
                fiscal.WaitForMessages(1);
                ChooseFile(pdf);
                Ui.Call(fiscal.Main, "dateienSendenToolStripMenuItem_Click");
                fiscal.WaitForMessages(2);

                Assert.Equal("Auswahlfehler|Nur PDF Dokumente sind erlaubt!", fiscal.Messages[0]);
                Assert.Equal("Dokument senden|Das Dokument Kassenanweisung.pdf wurde erfolgreich gespeichert!", fiscal.Messages[1]);
                string archive = Path.Combine(fiscal.Data, "archive", Key, "Archiv");
                // Sorting by name makes the check independent of the order in which the directory
                // returns its entries.
                Assert.Equal(new[] { "Kassenanweisung.pdf", "Verfahrensdokumentation.pdf" }, Directory.GetFiles(archive).Select(Path.GetFileName).OrderBy(n => n));
                Assert.Equal(File.ReadAllBytes(pdf), File.ReadAllBytes(Path.Combine(archive, "Kassenanweisung.pdf")));
            }
        }

        /// <summary>
        /// Three fiscal days are added, one of them after the end of the range, so the export must
        /// pick days by range and collect every shop and register on a matching day.
        /// </summary>
        [Fact]
        public void FiskaldatenErstellenExportsTheDaysOfTheRangeWithTheArchive()
        {
            using (Fiscal fiscal = new Fiscal(true))
            {
                fiscal.AddFiscalDay(1, 1, "20261130");
                fiscal.AddFiscalDay(1, 1, "20261213");
                fiscal.AddFiscalDay(2, 1, "20261212");
                // The export target lies inside the program folder, so Folder.Dispose removes it.
                string target = Path.Combine(fiscal.Folder.Path, "Export");
                Directory.CreateDirectory(target);

                // End before start: the message, and no folder is asked for.
                SelectRange(new DateTime(2026, 12, 12), new DateTime(2026, 12, 1), false);
                // No folder pick is armed here, because the range check has to stop the export
                // before any folder dialog opens.
                Ui.Call(fiscal.Main, "dSFinVKDatenEmpfangenToolStripMenuItem_Click");
                fiscal.WaitForMessages(1);
                Assert.Equal("Datumsauswahl|Das Enddatum muß grüßer sein als das Startdatum!", fiscal.Messages[0]);

                // Times of day in the pickers do not matter; two months, two registers on one day, the archive with them.
                SelectRange(new DateTime(2026, 11, 28, 15, 30, 0), new DateTime(2026, 12, 12, 9, 0, 0), true);
                ChooseFolder(target);
                Ui.Call(fiscal.Main, "dSFinVKDatenEmpfangenToolStripMenuItem_Click");
                fiscal.WaitForMessages(2);

                Assert.Equal("Fiskalsicherung|Die Daten wurden erfolgreich gesichert!", fiscal.Messages[1]);
                // Folder of shop 1, register 1 in the cloud data; each expected entry maps a path
                // relative to the export to the source file it must equal.
                string fiscalData = Path.Combine(fiscal.Data, "fiscal", Key, "1", "1", "Fiscal");
                var expected = new Dictionary<string, string>
                {
                    { "Archiv/Verfahrensdokumentation.pdf", Path.Combine(fiscal.Data, "archive", Key, "Archiv", "Verfahrensdokumentation.pdf") },
                    { "DSFinV-K/20261130/DSFinV-K_1_1_20261130.zip", Path.Combine(fiscalData, "20261130", "DSFinV-K_1_1_20261130.zip") },
                    { "DSFinV-K/20261130/TSE_1_1_20261130.tar", Path.Combine(fiscalData, "20261130", "TSE_1_1_20261130.tar") },
                    { "DSFinV-K/20261212/DSFinV-K_1_1_20261212.zip", Path.Combine(fiscalData, "20261212", "DSFinV-K_1_1_20261212.zip") },
                    { "DSFinV-K/20261212/TSE_1_1_20261212.tar", Path.Combine(fiscalData, "20261212", "TSE_1_1_20261212.tar") },
                    { "DSFinV-K/20261212/DSFinV-K_2_1_20261212.zip", Path.Combine(fiscal.Data, "fiscal", Key, "2", "1", "Fiscal", "20261212", "DSFinV-K_2_1_20261212.zip") },
                    { "DSFinV-K/20261212/TSE_2_1_20261212.tar", Path.Combine(fiscal.Data, "fiscal", Key, "2", "1", "Fiscal", "20261212", "TSE_2_1_20261212.tar") },
                };
                // Comparing the full sorted listing also proves that no extra file was written,
                // such as the day past the end of the range.
                Assert.Equal(expected.Keys.OrderBy(k => k), Relative(target));
                foreach (var file in expected)
                {
                    Assert.Equal(File.ReadAllBytes(file.Value), File.ReadAllBytes(Path.Combine(target, file.Key)));
                }
            }
        }

        /// <summary>
        /// Shop 2 is added before shop 1, but the dashboard must still list shop 1 first, and the
        /// day of the other month must not appear.
        /// </summary>
        [Fact]
        public void DsfinvkUebersichtListsTheMonthPerShopAndRegister()
        {
            using (Fiscal fiscal = new Fiscal(true))
            {
                fiscal.AddFiscalDay(2, 1, "20261212");
                fiscal.AddFiscalDay(1, 1, "20261130");
                List<string> rows = null;

                // Runs once the dashboard opens during the menu call below, so rows is filled by
                // the time that call returns.
                Ui.WhenShown<DSFinKDashboard>(dashboard =>
                {
                    ListView list = Ui.Field<ListView>(dashboard, "recordList");
                    Ui.Field<DateTimePicker>(dashboard, "monthPicker").Value = new DateTime(2026, 12, 1);
                    // Changing the month reloads the list through awaited replies, so the loop is
                    // pumped until both rows are in.
                    Pump(() => list.Items.Count == 2);
                    // Each row is flattened into its subitem texts joined by "|": date, shop,
                    // register, zip file and tar file.
                    rows = list.Items.Cast<ListViewItem>().Select(i => string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))).ToList();
                    dashboard.Close();
                });
                Ui.Call(fiscal.Main, "übersichtToolStripMenuItem_Click");

                Assert.Equal(new[] { "12.12.2026|1|1|DSFinV-K_1_1_20261212.zip|TSE_1_1_20261212.tar", "12.12.2026|2|1|DSFinV-K_2_1_20261212.zip|TSE_2_1_20261212.tar" }, rows);
            }
        }

        /// <summary>
        /// Covers open, save and delete on the archive in a single explorer session, in that order,
        /// because the delete removes the document that was saved just before.
        /// </summary>
        [Fact]
        public void UnterlagenOpensSavesAndDeletesArchiveDocuments()
        {
            using (Fiscal fiscal = new Fiscal(true))
            {
                string archive = Path.Combine(fiscal.Data, "archive", Key, "Archiv");
                // Kassenbuch.pdf holds the bytes 0, 1, 2 and onward, wrapping after 255, which
                // differ from the MakeFile pattern, so the saved copy is checked byte for byte.
                File.WriteAllBytes(Path.Combine(archive, "Kassenbuch.pdf"), Enumerable.Range(0, 300).Select(i => (byte)i).ToArray());
                string temp = Path.GetTempPath() + "Verfahrensdokumentation.pdf";
                // Deleting a leftover first means the File.Exists wait below can only be met by a
                // fresh fetch.
                File.Delete(temp);
                string target = Path.Combine(fiscal.Folder.Path, "Ablage");
                Directory.CreateDirectory(target);
                List<string> names = null;
                List<string> left = null;

                Ui.WhenShown<FileExplorer>(explorer =>
                {
                    ListBox list = Ui.Field<ListBox>(explorer, "fileList");
                    names = list.Items.Cast<string>().ToList();
                    // Opening fetches the document into the temp folder; what the system then
                    // opens it with is up to the host (Process.Start).
                    list.SelectedItem = "Verfahrensdokumentation.pdf";
                    Ui.Call(explorer, "OpenButton_Click");
                    Pump(() => File.Exists(temp));
                    list.SelectedItem = "Kassenbuch.pdf";
                    // Arming the folder pick before the save is needed because the save handler
                    // asks for the target folder.
                    ChooseFolder(target);
                    Ui.Call(explorer, "SaveButton_Click");
                    fiscal.WaitForMessages(1);
                    // The delete question ends with "?", so the answerer replies Yes and the
                    // document is removed.
                    Ui.Call(explorer, "DeleteButton_Click");
                    Pump(() => list.Items.Count == 1);
                    left = list.Items.Cast<string>().ToList();
                    explorer.Close();
                });
                Ui.Call(fiscal.Main, "unterlagenToolStripMenuItem_Click");
                // Waits until the callback has run to its end before the asserts below read its
                // results.
                Pump(() => left != null);

                try
                {
                    Assert.Equal(new[] { "Kassenbuch.pdf", "Verfahrensdokumentation.pdf" }, names);
                    Assert.Equal(File.ReadAllBytes(Path.Combine(archive, "Verfahrensdokumentation.pdf")), File.ReadAllBytes(temp));
                    Assert.Equal("Dokument speichern|Das Dokument Kassenbuch.pdf wurde gespeichert!", fiscal.Messages[0]);
                    Assert.Equal(Enumerable.Range(0, 300).Select(i => (byte)i), File.ReadAllBytes(Path.Combine(target, "Kassenbuch.pdf")));
                    Assert.Equal("Dokument löschen|Soll das Dokument Kassenbuch.pdf gelöscht werden?", fiscal.Messages[1]);
                    Assert.Equal(new[] { "Verfahrensdokumentation.pdf" }, left);
                    Assert.Equal(new[] { "Verfahrensdokumentation.pdf" }, Directory.GetFiles(archive).Select(Path.GetFileName));
                }
                finally
                {
                    // The fetched copy sits in the system temp folder, outside the program folder,
                    // so it is removed here, even when an assert fails.
                    File.Delete(temp);
                }
            }
        }

        /// <summary>
        /// Without sign-on, the upload must report the service's error code while the export still
        /// ends with its success message and writes nothing.
        /// </summary>
        [Fact]
        public void WithoutAnswersFromTheServiceUploadShowsTheCodeAndExportStillFinishes()
        {
            // Not signed on: the service refuses every request (401), so each month has no answer.
            ClientHttp.ApiKey = " ";
            // Fiscal(false) cancels sign-on instead of signing in.
            using (Fiscal fiscal = new Fiscal(false))
            {
                string target = Path.Combine(fiscal.Folder.Path, "Export");
                Directory.CreateDirectory(target);

                // The PDF is created first and its path is then armed for the next file dialog.
                ChooseFile(fiscal.MakeFile("Beleg.pdf", 50));
                Ui.Call(fiscal.Main, "dateienSendenToolStripMenuItem_Click");
                fiscal.WaitForMessages(1);
                SelectRange(new DateTime(2026, 11, 30), new DateTime(2026, 12, 12), false);
                ChooseFolder(target);
                Ui.Call(fiscal.Main, "dSFinVKDatenEmpfangenToolStripMenuItem_Click");
                fiscal.WaitForMessages(2);

                Assert.Equal("Fehler Code: 401|Das Dokument Beleg.pdf konnte nicht gespeichert werden!", fiscal.Messages[0]);
                Assert.Equal("Fiskalsicherung|Die Daten wurden erfolgreich gesichert!", fiscal.Messages[1]);
                // Relative lists every file under the target, so an empty result means that no day
                // and no archive file was exported.
                Assert.Empty(Relative(target));
            }
        }

        /// <summary>
        /// Arms the date range dialog to set both pickers and the archive box and then press OK;
        /// inclArchiv decides whether the Archiv folder is exported as well.
        /// </summary>
        private static void SelectRange(DateTime start, DateTime end, bool inclArchiv)
        {
            Ui.WhenShown<FiscalDateSelect>(select =>
            {
                Ui.Field<DateTimePicker>(select, "startPicker").Value = start;
                Ui.Field<DateTimePicker>(select, "endPicker").Value = end;
                Ui.Field<CheckBox>(select, "archivBox").Checked = inclArchiv;
                Ui.Call(select, "OKButton_Click");
            });
        }

        /// <summary>
        /// Picks a file in the next file dialog as a user types its name and presses Open.
        /// </summary>
        private static void ChooseFile(string path)
        {
            WhenDialog(dialog =>
            {
                ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", Any).GetValue(dialog)).Text = path;
                typeof(FileDialog).GetMethod("OnClickOpenSaveButton", Any).Invoke(dialog, new object[] { null, EventArgs.Empty });
            });
        }

        /// <summary>
        /// Picks a folder in the next folder dialog and presses OK.
        /// </summary>
        private static void ChooseFolder(string dir)
        {
            WhenDialog(dialog =>
            {
                ((FolderBrowserDialog)dialog).SelectedPath = dir;
                // Sets the path and then runs the dialog's OK handler, just as a user pressing OK
                // would.
                typeof(FolderBrowserDialog).GetMethod("OnClickOKButton", Any).Invoke(dialog, new object[] { null, EventArgs.Empty });
            });
        }

        /// <summary>
        /// Acts on the next shown common dialog (Mono shows it in its own form that knows the dialog).
        /// </summary>
        private static void WhenDialog(Action<CommonDialog> action)
        {
            Type formType = typeof(CommonDialog).GetNestedType("DialogForm", BindingFlags.NonPublic);
            // A WinForms timer ticks on the UI thread, so it still fires while the modal dialog
            // runs its own message loop.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType() == formType);
                if (form != null)
                {
                    // The timer is stopped and disposed before the action runs, so each armed
                    // action runs only once, for the first dialog found.
                    timer.Stop();
                    timer.Dispose();
                    // The private "owner" field of the dialog form gives back the CommonDialog it
                    // displays.
                    action((CommonDialog)formType.GetField("owner", Any).GetValue(form));
                }
            };
            timer.Start();
        }

        /// <summary>
        /// Runs the message loop until done() is true or 30 seconds pass; it is checked once more
        /// after the loop, so a timeout fails the test with "timed out".
        /// </summary>
        private static void Pump(Func<bool> done)
        {
            DateTime until = DateTime.Now.AddSeconds(30);
            while (!done() && DateTime.Now < until)
            {
                // DoEvents lets the answerer and dialog timers tick and lets awaited continuations
                // run on this thread.
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.True(done(), "timed out");
        }

        private static List<string> Relative(string dir)
        {
            // Cuts off the folder and its separator and turns backslashes into slashes, so
            // "<dir>/DSFinV-K/<day>/x.zip" becomes "DSFinV-K/<day>/x.zip" on any platform; the
            // list comes back sorted.
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Select(f => f.Substring(dir.Length + 1).Replace('\\', '/')).OrderBy(f => f).ToList();
        }

        /// <summary>
        /// The program in fiscal mode in a fresh folder, with a cloud stand-in on a copy of its
        /// sample data, signed on as demo@example.com (or started with Abbruch). Every message box
        /// is answered (Yes to questions, else OK) and kept as "caption|text".
        /// </summary>
        private sealed class Fiscal : IDisposable
        {
            private readonly CloudStandIn cloud;
            private readonly SignOn signOn;
            /// <summary>
            /// Polls every 50 ms for open message boxes; see the constructor.
            /// </summary>
            private readonly Timer answerer = new Timer { Interval = 50 };
            /// <summary>
            /// Captured when the object is created, so Dispose can restore the context the test
            /// thread had before.
            /// </summary>
            private readonly SynchronizationContext previous = SynchronizationContext.Current;

            public Fiscal(bool signIn)
            {
                // ProgramFolder makes a fresh folder the current directory, and the config edits
                // below happen after that.
                Folder = new ProgramFolder();
                Data = Path.Combine(Folder.Path, "cloud-data");
                CopyDir(Path.Combine(CloudStandIn.RepoRoot(), "stubs", "CloudService", "data"), Data);
                cloud = new CloudStandIn(Folder.Path, Data);
                List<string> config = FileHandler.ReadConfigFile();
                // Entry 14 of the config list holds the input type, and writing the number of
                // fiskalSignature there starts the program in fiscal mode.
                config[14] = ((int)ClientOnline.DataInputType.fiskalSignature).ToString();
                FileHandler.WriteConfigFile(config);

                // Awaited replies come back through the message loop, as in the program.
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                Type boxType = typeof(MessageBox).GetNestedType("MessageBoxForm", BindingFlags.NonPublic);
                answerer.Tick += (s, e) =>
                {
                    // ToList takes a snapshot, because setting DialogResult closes the box and
                    // changes Application.OpenForms during the loop.
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.GetType() == boxType).ToList())
                    {
                        string text = (string)boxType.GetField("msgbox_text", Any).GetValue(box);
                        Messages.Add(box.Text + "|" + text);
                        // Texts ending in "?" are questions and get Yes; every other box gets OK.
                        box.DialogResult = text.EndsWith("?") ? DialogResult.Yes : DialogResult.OK;
                    }
                };
                answerer.Start();

                signOn = new SignOn();
                signOn.Show();
                if (signIn)
                {
                    Ui.Field<TextBox>(signOn, "MailBox").Text = "demo@example.com";
                    Ui.Field<TextBox>(signOn, "Password").Text = "demo";
                    Ui.Call(signOn, "SignOnButton_Click");
                }
                else
                {
                    Ui.Call(signOn, "breakLabel_Click");
                }
                // Both sign-on paths open Main, and Single throws unless exactly one Main window
                // is open.
                Main = Application.OpenForms.OfType<Main>().Single();
            }

            public ProgramFolder Folder { get; }

            public string Data { get; }

            public Main Main { get; }

            public List<string> Messages { get; } = new List<string>();

            public string MakeFile(string name, int length)
            {
                string path = Path.Combine(Folder.Path, name);
                // Writes a falling byte pattern, 255 - i % 256; for a length of 600 that is 255
                // down to 0, twice, then 255 down to 168.
                File.WriteAllBytes(path, Enumerable.Range(0, length).Select(i => (byte)(255 - i % 256)).ToArray());
                return path;
            }

            public void AddFiscalDay(int shopNo, int ecrNo, string day)
            {
                // Same layout the export reads: Data/fiscal/<Key>/<shop>/<register>/Fiscal/<day>.
                string dir = Path.Combine(Data, "fiscal", Key, shopNo.ToString(), ecrNo.ToString(), "Fiscal", day);
                Directory.CreateDirectory(dir);
                // For shop 2, register 1 the files are DSFinV-K_2_1_<day>.zip, holding "DSFinV-K
                // 2_1_<day>", and TSE_2_1_<day>.tar, holding "TSE 2_1_<day>".
                string name = shopNo + "_" + ecrNo + "_" + day;
                File.WriteAllText(Path.Combine(dir, "DSFinV-K_" + name + ".zip"), "DSFinV-K " + name);
                File.WriteAllText(Path.Combine(dir, "TSE_" + name + ".tar"), "TSE " + name);
            }

            public void WaitForMessages(int count)
            {
                Pump(() => Messages.Count >= count);
            }

            public void Dispose()
            {
                // Stopping the answerer first keeps it from ticking while the windows are torn
                // down.
                answerer.Stop();
                answerer.Dispose();
                Main.Dispose();
                signOn.Dispose();
                SynchronizationContext.SetSynchronizationContext(previous);
                cloud.Dispose();
                // Last, since it restores the old current directory and deletes the folder that
                // holds the cloud data and the exports.
                Folder.Dispose();
            }

            private static void CopyDir(string from, string to)
            {
                foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
                {
                    // Rebuilds each file's subfolder path under the target; File.Copy does not
                    // overwrite, which works here only because the target is created fresh for
                    // each Fiscal.
                    string copy = Path.Combine(to, file.Substring(from.Length + 1));
                    Directory.CreateDirectory(Path.GetDirectoryName(copy));
                    File.Copy(file, copy);
                }
            }
        }
    }
}
