/*
 * Plots a report fetched by number into a chart, which is the first control of a group box, using
 * one of two series chosen by the report number. In direct input mode no fetch is made and an
 * empty response is used instead. Create adds points to the existing series and clears that series
 * only when the fetch fails. Refresh clears the series first and then adds the fresh points.
 * Report numbers other than the monthly net sales and the two diagram reports leave the chart
 * untouched.
 */
namespace CloudReporter.ReportBoxes
{
    using CloudReporter.Cloud;
    using System;
    using System.Windows.Forms;
    using System.Windows.Forms.DataVisualization.Charting;

    internal class DiagramWin
    {
        /// <summary>
        /// Set on each call; holds the box whose first control is cast to Chart.
        /// </summary>
        private GroupBox FinForm;

        public void Create(GroupBox finForm, int ReportNum)
        {
            ClientHttp.SalesResponce result;
            FinForm = finForm;
            if (Main.CurDataInput == Main.INPUT_DIRECTLY)
            {
                // Direct input gets a freshly built response without any fetch; what that response
                // holds decides whether anything is plotted.
                result = new ClientHttp.SalesResponce();
            }
            else
            {
                result = new ClientHttp().GetCloudReport(ReportNum);
            }
            // Throws if the first control is not a Chart; the series names used below must already
            // exist in it.
            Chart chart = (Chart) FinForm.Controls[0];
            // Running X label for the net sales series, starting at 1.
            int pointNumber = 1;
            if (result.Success)
            {
                string[] salesData;
                switch (ReportNum)
                {
                    // Each line is one value, and its position, not its content, gives the X
                    // label.
                    case BoxText.MonthlyNet:
                        salesData = result.SalesData;
                        for (int i = 0; i < salesData.Length; i++)
                        {
                            string value = salesData[i];
                            if (string.IsNullOrEmpty(value))
                            {
                                // An empty line still takes a slot with Y 0, so the lines "5", ""
                                // and "7" give the points 1:5, 2:0 and 3:7.
                                chart.Series["Umsatz"].Points.AddXY(pointNumber.ToString(), new object[] { 0 });
                                pointNumber++;
                                continue;
                            }
                            chart.Series["Umsatz"].Points.AddXY(pointNumber.ToString(), new object[] { value });
                            pointNumber++;
                        }
                        return;

                    // Department and group lines are semicolon-separated: the second field is the
                    // point's X label and the third is its Y value. The first field is not used,
                    // and a line with fewer than three fields throws.
                    case BoxText.DiagramDept:
                    case BoxText.DiagramGroup:
                        salesData = result.SalesData;
                        for (int i = 0; i < salesData.Length; i++)
                        {
                            string line = salesData[i];
                            string[] fields = line.Split(new char[] { ';' });
                            chart.Series["Quantity"].Points.AddXY(fields[1], new object[] { fields[2] });
                            // Pie slice labels are turned off; the property is set again for every
                            // line.
                            chart.Series["Quantity"]["PieLabelStyle"] = "Disabled";
                            pointNumber++;
                        }
                        return;
                }
            }
            else
            {
                // A failed fetch empties the series that belongs to the report.
                switch (ReportNum)
                {
                    case BoxText.MonthlyNet:
                        chart.Series["Umsatz"].Points.Clear();
                        return;

                    case BoxText.DiagramDept:
                    case BoxText.DiagramGroup:
                        chart.Series["Quantity"].Points.Clear();
                        break;
                }
            }
        }
        public void Refresh(GroupBox finForm, int ReportNum)
        {
            ClientHttp.SalesResponce result;
            FinForm = finForm;
            if (Main.CurDataInput == Main.INPUT_DIRECTLY)
            {
                result = new ClientHttp.SalesResponce();
            }
            else
            {
                result = new ClientHttp().GetCloudReport(ReportNum);
            }
            Chart chart = (Chart) FinForm.Controls[0];
            // Clearing first keeps a refresh from stacking new points on top of the old ones;
            // other report numbers clear nothing.
            switch (ReportNum)
            {
                case BoxText.MonthlyNet:
                    chart.Series["Umsatz"].Points.Clear();
                    break;
                case BoxText.DiagramDept:
                case BoxText.DiagramGroup:
                    chart.Series["Quantity"].Points.Clear();
                    break;
            }
            int pointNumber = 1;
            if (result.Success)
            {
                string[] salesData;
                switch (ReportNum)
                {
                    case BoxText.MonthlyNet:
                        salesData = result.SalesData;
                        for (int i = 0; i < salesData.Length; i++)
                        {
                            string value = salesData[i];
                            if (string.IsNullOrEmpty(value))
                            {
                                chart.Series["Umsatz"].Points.AddXY(pointNumber.ToString(), new object[] { 0 });
                                pointNumber++;
                                continue;
                            }
                            chart.Series["Umsatz"].Points.AddXY(pointNumber.ToString(), new object[] { value });
                            pointNumber++;
                        }
                        break;

                    case BoxText.DiagramDept:
                    case BoxText.DiagramGroup:
                        salesData = result.SalesData;
                        for (int i = 0; i < salesData.Length; i++)
                        {
                            string line = salesData[i];
                            string[] fields = line.Split(new char[] { ';' });
                            chart.Series["Quantity"].Points.AddXY(fields[1], new object[] { fields[2] });
                            chart.Series["Quantity"]["PieLabelStyle"] = "Disabled";
                            pointNumber++;
                        }
                        break;
                }
            }
        }
    }
}
