namespace CloudReporter.Views
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    public class MailReceiver : Form
    {
        public MailReceiver(List<string> files)
        {
        }
    }
}
