namespace CloudReporter.Views
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    public class DataInput : Form
    {
        public static int DataInputSelect;
        public static int IsAutoCheckIn;
        public static int IsAutoRetrivial;
    }
}
