namespace CloudReporter
{
    using System;
    using System.Windows.Forms;

    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // With auto sign-on (line 15) in a cloud input mode, Main signs on itself and opens first.
            System.Collections.Generic.List<string> config = Tools.FileHandler.ReadConfigFile();
            Application.Run(config[15] == "1" && config[14] != "2" ? (Form)new Main() : new Views.SignOn());
        }
    }
}
