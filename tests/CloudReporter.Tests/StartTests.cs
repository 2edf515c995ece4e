namespace CloudReporter.Tests
{
    using System;
    using System.Linq;
    using System.Windows.Forms;
    using CloudReporter.Tools;
    using CloudReporter.Views;
    using Xunit;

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
                Ui.Call(signOn, "breakLabel_Click");
                Main main = Application.OpenForms.OfType<Main>().Single();
                try
                {
                    foreach (string box in new[] { "Box1", "Box2", "Box3", "Box4", "Box5", "Box6" })
                    {
                        Assert.True(Ui.Field<GroupBox>(main, box).Visible, box);
                    }
                    Assert.Equal("Configuration", Ui.Field<ToolStripMenuItem>(main, "konfigurationToolStripMenuItem").Text);
                    Assert.StartsWith("Financial day report", Ui.Field<GroupBox>(main, "Box1").Controls[0].Text + Ui.Field<GroupBox>(main, "Box1").Text);
                }
                finally
                {
                    main.Dispose();
                    signOn.Dispose();
                }
            }
        }
    }
}
