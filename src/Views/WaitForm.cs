/*
 * Shows a borderless, centered wait panel with a spinner image, replacing its caption with
 * LangHandler text 65 on load.
 */
using System;
using System.Windows.Forms;

using CloudReporter.Language;
using CloudReporter.Properties;

namespace CloudReporter.Views
{
    public partial class WaitForm : Form
    {
        public WaitForm()
        {
            InitializeComponent();
        }

        private void WaitForm_Load(object sender, EventArgs e)
        {
            label1.Text = LangHandler.GetFieldString(65);
        }
    }
}
