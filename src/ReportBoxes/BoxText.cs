namespace CloudReporter.ReportBoxes
{
    using System;
    using CloudReporter.Language;

    /// <summary>
    /// Report numbers and the localized headings built from them. Day and month variants of a
    /// report share the same last digits, for example 14 and 114 or 1025 and 1125.
    /// </summary>
    internal class BoxText
    {
        public BoxText()
        {
        }

        public const int DailyFin = 11;
        /// <summary>
        /// Holds the 35 report numbers below, led by 0. No switch here lists 0, so it gets an empty
        /// heading.
        /// </summary>
        public static int [] ReportCounter = { 0,11,111,211,311,12, 112,14,114,1014,1114,2014,2114,3014,3114,214,1214,314,1314,414,1414,514,1514,15,115,215,16,116,216,17,117,25,125,1025,1125, 64 };
        public const int MonthlyFin = 111;
        public const int MonthlyNet = 211;
        public const int HourlyFin = 311;
        public const int DailyFunc = 12;
        public const int MonthlyFunc = 112;
        public const int DailyItem = 14;
        public const int MonthlyItem = 114;
        public const int DailyItemName = 1014;
        public const int MonthlyItemName = 1114;
        public const int DailyItemWGR = 2014;
        public const int MonthlyItemWGR = 2114;
        public const int DailyItemGroup = 3014;
        public const int MonthlyItemGroup = 3114;
        public const int DailyTopQTY = 214;
        public const int MonthlyTopQTY = 1214;
        public const int DailyTopAMT = 314;
        public const int MonthlyTopAMT = 1314;
        public const int DailyItemByTime = 414;
        public const int MonthlyItemByTime = 1414;
        public const int DailyTimeByItem = 514;
        public const int MonthlyTimeByItem = 1514;
        public const int DailyDept = 15;
        public const int MonthlyDept = 115;
        public const int DiagramDept = 215;
        public const int DailyGroup = 16;
        public const int MonthlyGroup = 116;
        public const int DiagramGroup = 216;
        public const int DailyClerk = 17;
        public const int MonthlyClerk = 117;
        public const int DailyTableAmount = 25;
        public const int MonthlyTableAmount = 125;
        public const int DailyTableTime = 1025;
        public const int MonthlyTableTime = 1125;
        public const int StockReport = 64;

        /// <summary>
        /// Report numbers by the column layout ReportPrint prints them in. BOX_Statements and the
        /// three monthly EUR/USD numbers print no list: ReportPrint skips them, the latter only
        /// give a spreadsheet. The REP_ITEMS values are the kinds for ExcelHelper.
        /// </summary>
        public const int BOX_Statements = 211;
        public const int BOX_MONTHLY_PAYEDITEMS_EUR = 215;
        public const int BOX_MONTHLY_RETURNEDITEMS_EUR = 216;
        public const int BOX_MONTHLY_PAYEDITEMS_USD = 1514;
        public const int REP_ITEMS_PAYED_IN_EUR = 1;
        public const int REP_RETURNED_ITEMS_IN_EUR = 2;
        public const int REP_ITEMS_PAYED_IN_USD = 3;
        public const int BOX_DAILY_CUMULATE = 11;
        public const int BOX_MONTHLY_CUMULATE = 111;
        public const int BOX_MONTHLY_SALESRECEIPT = 311;
        public const int BOX_STAFF_SELLING = 12;
        public const int BOX_MONTHLY_CASHERS = 112;
        public const int BOX_SINGLE_CASHER = 17;
        public const int BOX_MONTHLY_SINGLE_CASHER = 117;
        public const int BOX_HALL_PRODUCTS = 14;
        public const int BOX_MONTHLY_HALLS = 114;
        public const int BOX_HALL_CASH = 1014;
        public const int BOX_MONTHLY_PAYPAL_US = 1114;
        public const int BOX_HALL_BANK = 2014;
        public const int BOX_MONTHLY_INVOICE = 2114;
        public const int BOX_STAFF_SCALES = 3014;
        public const int BOX_MONTHLY_CREDIT_CARD = 3114;
        public const int BOX_STAFF_DISCRETE = 214;
        public const int BOX_MONTHLY_SCALES = 1214;
        public const int BOX_STAFF_PAYPAL_US = 314;
        public const int BOX_MONTHLY_DISCRETE = 1314;
        public const int BOX_STAFF_INVOICE = 414;
        public const int BOX_STAFF_CREDIT_CARD = 1414;
        public const int BOX_STAFF_SCALES_EXTERN = 514;
        public const int BOX_STAFF_DISCRETE_EXTERN = 15;
        public const int BOX_STAFF_PAYPAL_US_EXTERN = 115;
        public const int BOX_STAFF_INVOICE_EXTERN = 16;
        public const int BOX_STAFF_CREDIT_CARD_EXTERN = 116;
        public const int BOX_SINGLE_KIND_ENTRY = 25;
        public const int BOX_MONTHLY_SINGLE_KIND_ENTRY = 125;
        public const int BOX_SINGLE_KIND_EXIT = 1025;
        public const int BOX_MONTHLY_SINGLE_KIND_EXIT = 1125;
        public const int REP_DAY_RECOVERY = 64;

        /// <summary>
        /// Returns the LangHandler field for the report, fields 26 to 60 in case order. Any other
        /// number returns an empty string, never null.
        /// </summary>
        public static string getHeadText(int reportNo)
        {
            string retString = string.Empty;
            switch (reportNo)
            {
                case DailyFin: retString = LangHandler.GetFieldString(26); break; // Financial day report
                case MonthlyFin: retString = LangHandler.GetFieldString(27); break; // Financial month report
                case MonthlyNet: retString = LangHandler.GetFieldString(28); break; // Net sales
                case HourlyFin: retString = LangHandler.GetFieldString(29); break; // Hourly report
                case DailyFunc: retString = LangHandler.GetFieldString(30); break; // Functions day report
                case MonthlyFunc: retString = LangHandler.GetFieldString(31); break; // Functions month report
                case DailyItem: retString = LangHandler.GetFieldString(32); break; // Item sales day report
                case MonthlyItem: retString = LangHandler.GetFieldString(33); break; // Item sales month report
                case DailyItemName: retString = LangHandler.GetFieldString(34); break; // Item by name day report
                case MonthlyItemName: retString = LangHandler.GetFieldString(35); break; // Item by name month
                case DailyItemWGR: retString = LangHandler.GetFieldString(36); break; // Item by WGR day
                case MonthlyItemWGR: retString = LangHandler.GetFieldString(37); break; // Item by WGR month
                case DailyItemGroup: retString = LangHandler.GetFieldString(38); break; // Item by WGD day
                case MonthlyItemGroup: retString = LangHandler.GetFieldString(39); break; // Item by WGD month
                case DailyTopQTY: retString = LangHandler.GetFieldString(40); break; // Top by QTY day
                case MonthlyTopQTY: retString = LangHandler.GetFieldString(41); break; // Top by QTY month
                case DailyTopAMT: retString = LangHandler.GetFieldString(42); break; // Top by AMT day
                case MonthlyTopAMT: retString = LangHandler.GetFieldString(43); break; // Top by AMT month
                case DailyItemByTime: retString = LangHandler.GetFieldString(44); break; // Item by time day
                case MonthlyItemByTime: retString = LangHandler.GetFieldString(45); break; // Item by time month
                case DailyTimeByItem: retString = LangHandler.GetFieldString(46); break; //Time by item day
                case MonthlyTimeByItem: retString = LangHandler.GetFieldString(47); break; //Time by item month
                case DailyDept: retString = LangHandler.GetFieldString(48); break; //department day
                case MonthlyDept: retString = LangHandler.GetFieldString(49); break; //department month
                case DiagramDept: retString = LangHandler.GetFieldString(50); break; //diagrrm department
                case DailyGroup: retString = LangHandler.GetFieldString(51); break; //group day
                case MonthlyGroup: retString = LangHandler.GetFieldString(52); break; //group month
                case DiagramGroup: retString = LangHandler.GetFieldString(53); break; //diagram group
                case DailyClerk: retString = LangHandler.GetFieldString(54); break; //clerk day
                case MonthlyClerk: retString = LangHandler.GetFieldString(55); break; //clerk month
                case DailyTableAmount: retString = LangHandler.GetFieldString(56); break; //top table by amount daily
                case MonthlyTableAmount: retString = LangHandler.GetFieldString(57); break; //top table by amount monthly
                case DailyTableTime: retString = LangHandler.GetFieldString(58); break; //table by time daily
                case MonthlyTableTime: retString = LangHandler.GetFieldString(59); break; //table by time monthly
                case StockReport: retString = LangHandler.GetFieldString(60); break; //stockreport Daily only    
            }
            
            
            return retString;
        }

        /// <summary>
        /// Joins the report name with its date. The formats begin with a space, so the name is
        /// never run into the date.
        /// </summary>
        public static string getHeadDateText(int reportNo, DateTime start, DateTime end)
        {
            string retString = string.Empty;
            switch (reportNo)
            {
                case DailyFin: // Day with item - Financial
                case DailyFunc: // Day with function
                case DailyItem: // Item sold day report
                case DailyDept: //department
                case DailyGroup: //group
                case DailyClerk: //clerk
                case DailyTableAmount: //table
                case StockReport://stockReport
                case DailyTopQTY: // Top by QTY day
                case HourlyFin: // Hourly report
                case DailyTopAMT: // Top by AMT day
                case DailyItemByTime: // Item by time day
                case DailyTimeByItem: // Time by item day
                case DailyItemName: // Item by name day report
                case DailyTableTime://table by time daily
                case DailyItemWGR: // Item by WGR day
                case DailyItemGroup: // Item by group day
                    // The format gives a two-digit day, a dot, the full month name and a
                    // four-digit year. Month names come from the current culture because no format
                    // provider is passed.
                    retString = getHeadText(reportNo) + start.ToString(" dd.MMMM yyyy");
                    // The end date is added only when the calendar days differ, so the time of day
                    // never adds a range.
                    if (start.Date != end.Date)
                    {
                        retString += end.ToString(" - dd.MMMM yyyy");
                    }
                    break;

                case MonthlyFin: // Month with item - Financial
                case MonthlyFunc: // Month with function
                case MonthlyItem: // Item sold month report
                case MonthlyDept: //department
                case MonthlyGroup: //group
                case MonthlyClerk: //clerk
                case MonthlyTableAmount: //table
                case MonthlyItemName: // Item by name month
                case MonthlyTableTime://table by time monthly
                case MonthlyNet: // Net sales
                case DiagramDept: //department
                case DiagramGroup: //group
                case MonthlyTopQTY: // Top by QTY month
                case MonthlyTopAMT: // Top by AMT month
                case MonthlyItemByTime: // Item by time month
                case MonthlyTimeByItem: // Time by item month
                case MonthlyItemWGR: // Item by WGR Month
                case MonthlyItemGroup: // Item by group month
                    // Month reports show only the start's month and year. The end is ignored, so a
                    // range across months still shows only the first.
                    retString = getHeadText(reportNo) + start.ToString(" MMMM yyyy");
                    break;

                default:
                    // Unlisted numbers give an empty string, not the bare report name.
                    retString = "";
                    break;
            }
			
			
            return retString;
        }
       
        /// <summary>
        /// Uses the same case lists and formats as getHeadDateText. A report number added to one
        /// list should go in the other too, or the two headings differ.
        /// </summary>
        public static string getReportHeadDateText(int reportNo, DateTime start, DateTime end)
        {
            string retString = string.Empty;
            switch (reportNo)
            {
                case DailyFin: // Day with item - Financial
                case DailyFunc: // Day with function
                case DailyItem: // Item sold day report
                case DailyDept: //department
                case DailyGroup: //group
                case DailyClerk: //clerk
                case DailyTableAmount: //table
                case StockReport://stockReport
                case DailyTopQTY: // Top by QTY day
                case HourlyFin: // Hourly report
                case DailyTopAMT: // Top by AMT day
                case DailyItemByTime: // Item by time day
                case DailyTimeByItem: // Time by item day
                case DailyItemName: // Item by name day report
                case DailyTableTime://table by time daily
                case DailyItemWGR: // Item by WGR day
                case DailyItemGroup: // Item by group day
                    retString = getHeadText(reportNo) + start.ToString(" dd.MMMM yyyy");
                    if (start.Date != end.Date)
                    {
                        retString += end.ToString(" - dd.MMMM yyyy");
                    }
                    break;

                case MonthlyFin: // Month with item - Financial
                case MonthlyFunc: // Month with function
                case MonthlyItem: // Item sold month report
                case MonthlyDept: //department
                case MonthlyGroup: //group
                case MonthlyClerk: //clerk
                case MonthlyTableAmount: //table
                case MonthlyItemName: // Item by name month
                case MonthlyTableTime://table by time monthly
                case MonthlyNet: // Net sales
                case DiagramDept: //department
                case DiagramGroup: //group
                case MonthlyTopQTY: // Top by QTY month
                case MonthlyTopAMT: // Top by AMT month
                case MonthlyItemByTime: // Item by time month
                case MonthlyTimeByItem: // Time by item month
                case MonthlyItemWGR: // Item by WGR Month
                case MonthlyItemGroup: // Item by group month
                    retString = getHeadText(reportNo) + start.ToString(" MMMM yyyy");
                    break;

                default:
                    retString = "";
                    break;
            }
            

            return retString;
        }



    }
}
