/*
 * Starts the program without signing on and drives the licence window and the info window,
 * checking the answer text shown and the static licence state that Main and Lizenz keep. Each test
 * disposes Main, SignOn and its ProgramFolder in reverse order of creation.
 */
namespace CloudReporter.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using CloudReporter.Cloud;
    using CloudReporter.Views;
    using LicenseClient.Views;
    using Xunit;

    [Collection("Program")]
    public class LicenceTests
    {
        /// <summary>
        /// Resolved against the test run's base directory, not the temporary program folder.
        /// </summary>
        private static readonly string LicenceFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "Lizenz.TXT");

        private static Main StartMain(SignOn signOn)
        {
            signOn.Show();
            // Cancelling sign-on still opens Main.
            Ui.Call(signOn, "breakLabel_Click");
            return Application.OpenForms.OfType<Main>().Single();
        }

        /// <summary>
        /// Runs Konfiguration -> Lizenz, presses the named button with the code entered and
        /// returns the answer the window shows.
        /// </summary>
        private static string LicenceAnswer(Main main, string code, string button)
        {
            string answer = null;
            // Armed before the menu call opens the window; the answer label is read after the
            // button handler has returned, and the window is then closed.
            Ui.WhenShown<LicenseInput>(form =>
            {
                Ui.Field<TextBox>(form, "codeTextBox").Text = code;
                Ui.Call(form, button);
                answer = Ui.Field<Label>(form, "answerLabel").Text;
                form.Close();
            });
            Ui.Call(main, "lizenzToolStripMenuItem_Click");
            // Stays null if the licence window never opened.
            return answer;
        }

        [Fact]
        public void ActivationIsRefusedAndLeavesTheProgramUnlicensed()
        {
            using (new ProgramFolder())
            using (SignOn signOn = new SignOn())
            using (Main main = StartMain(signOn))
            {
                string answer = LicenceAnswer(main, "ABC123-DEF456", "activateButton_Click");

                // Besides the refusal text, no licence file may be written and the static flags
                // must stay at their unlicensed values, with one register and no Datev link.
                Assert.StartsWith("Aktivierung abgelehnt: Status 502", answer);
                Assert.False(File.Exists(LicenceFile));
                Assert.False(Main.hasLicense);
                Assert.False(new Lizenz().GetLicenseInfo());
                Assert.Equal(1, Main.tillLicenses);
                Assert.False(Main.hasDatev);
            }
        }

        [Fact]
        public void DeactivationWithoutStoredLicenceAnswers603()
        {
            using (new ProgramFolder())
            using (SignOn signOn = new SignOn())
            using (Main main = StartMain(signOn))
            {
                // An empty code sent with no stored licence is expected to be refused with error
                // code 603.
                string answer = LicenceAnswer(main, "", "deactivateButton_Click");

                Assert.Equal(603, Lizenz.lastErrorCode);
                Assert.Equal("Deaktivierung abgelehnt: Status 400 BadRequest, Fehlercode 603", answer);
            }
        }

        [Fact]
        public void InfoShowsVersionAndNoLicence()
        {
            using (new ProgramFolder())
            using (SignOn signOn = new SignOn())
            using (Main main = StartMain(signOn))
            {
                Ui.Call(main, "infoToolStripMenuItem_Click");
                // Information is found among the open forms after the menu call, and the using
                // block disposes it.
                using (Information info = Application.OpenForms.OfType<Information>().Single())
                {
                    string[] texts = info.Controls.OfType<Label>().Select(l => l.Text).ToArray();
                    // The labels must show the version, "Keine Lizenz" and the one-register limit
                    // without Datev.
                    Assert.Contains("Version V4.30", texts);
                    Assert.Contains("Keine Lizenz", texts);
                    Assert.Contains("1 Kasse, keine Datevanbindung", texts);
                }
            }
        }
    }
}
