namespace CloudReporter.Views
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    public class ReportLayout : Form
    {

    }
}
