namespace CloudReporter.Views
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    public class DSFinKDashboard : Form
    {
        public class dsfinprotocol
        {
            public long CurTime { get; set; }
            public int ShopNo { get; set; }
            public int ECRNo { get; set; }
            public string DSFinFileName { get; set; }
            public string TarFileName { get; set; }
        }

        public class DsfinResponce
        {
            public List<dsfinprotocol> InfoData { get; set; }
        }
    }
}
