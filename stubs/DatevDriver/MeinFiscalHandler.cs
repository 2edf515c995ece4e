namespace CloudReporter.Tools
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    public class MeinFiscalHandler : Form
    {
        public string client_id;
        public string client_secret;
        public int command;

        public int ExecuteDriver()
        {
            return 103;
        }
    }
}
