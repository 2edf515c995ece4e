namespace LicenseClient.Views
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    public class LicenseInput : Form
    {

    }
}
