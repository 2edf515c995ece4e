/*
 * Checks the program's start-up and its dashboard settings by driving real forms through Ui's
 * reflection helpers. Each test runs inside a ProgramFolder scope, reads and writes the
 * configuration through FileHandler, and disposes the forms it opened.
 */
namespace CloudReporter.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using CloudReporter.Tools;
    using CloudReporter.Views;
    using Xunit;

    /// <summary>
    /// xUnit runs tests that share a collection one after another, so these tests never share
    /// Application.OpenForms or the configuration file at the same time.
    /// </summary>
    [Collection("Program")]
    public class StartTests
    {
        [Fact]
        public void AbbruchOpensMainWithSixBoxesInTheConfiguredLanguage()
        {
            using (new ProgramFolder())
            {
                SignOn signOn = new SignOn();
                signOn.Show();
                // Ui.Call passes a null sender and EventArgs.Empty when given no arguments.
                Ui.Call(signOn, "breakLabel_Click");
                // Single throws unless exactly one Main is open.
                Main main = Application.OpenForms.OfType<Main>().Single();
                try
                {
                    foreach (string box in new[] { "Box1", "Box2", "Box3", "Box4", "Box5", "Box6" })
                    {
                        Assert.True(Ui.Field<GroupBox>(main, box).Visible, box);
                    }
                    Assert.Equal("Configuration", Ui.Field<ToolStripMenuItem>(main, "konfigurationToolStripMenuItem").Text);
                    // The first control's text is joined with the box's own text, so the title
                    // passes whichever of the two holds it.
                    Assert.StartsWith("Financial day report", Ui.Field<GroupBox>(main, "Box1").Controls[0].Text + Ui.Field<GroupBox>(main, "Box1").Text);
                }
                finally
                {
                    // Both forms are disposed so that a later test's Single finds only its own
                    // Main.
                    main.Dispose();
                    signOn.Dispose();
                }
            }
        }

        [Fact]
        public void DashboardSettingsChangeBoxesAndLanguageAndAreSaved()
        {
            using (new ProgramFolder())
            {
                // Box 6 holds a code the dialog does not offer, so its list has no selection.
                List<string> cfg = FileHandler.ReadConfigFile();
                // The second configuration line is a comma list of report codes, one per box.
                cfg[1] = "11,111,311,211,12,13,15,17";
                FileHandler.WriteConfigFile(cfg);
                Main main = new Main();
                try
                {
                    // This must be registered before the menu click, because ShowDialog blocks and
                    // only the timer's tick inside the modal loop can reach the dialog.
                    Ui.WhenShown<Configuration>(config =>
                    {
                        Ui.Field<ComboBox>(config, "languageBox").SelectedIndex = 1;
                        Ui.Field<ComboBox>(config, "reportBox1").SelectedIndex = 6;
                        Ui.Call(config, "OKButton_Click");
                    });
                    Ui.Call(main, "dashboardToolStripMenuItem_Click");

                    List<string> saved = FileHandler.ReadConfigFile();
                    // Language index 1 is saved as "1". In the expected list only the first code
                    // changes, from 11 to 14.
                    Assert.Equal("1", saved[0]);
                    Assert.Equal("14,111,311,211,12,13,15,17", saved[1]);
                    Assert.Equal("Konfiguration", Ui.Field<ToolStripMenuItem>(main, "konfigurationToolStripMenuItem").Text);
                    Assert.StartsWith("Artikelbericht Tag", Ui.Field<GroupBox>(main, "Box1").Controls[0].Text + Ui.Field<GroupBox>(main, "Box1").Text);
                }
                finally
                {
                    main.Dispose();
                }
            }
        }
    }
}
