namespace CloudReporter.Views
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    public class MailSetting : Form
    {
        public MailSetting()
        {
        }

        public MailSetting(SMTPData data)
        {
        }

        public class SMTPData
        {
        }
    }
}
