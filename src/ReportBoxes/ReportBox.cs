/*
 * Builds and later refreshes one report panel inside a group box. Create sets the box title and
 * adds the host control the report kind needs: a details list view, a column chart or a pie chart.
 * It then passes the box to a filler class chosen by report number, and that filler finds the host
 * as the box's first control. Refresh updates the title for a date range and calls the matching
 * filler's Refresh on the same box. The two switches in Create must stay in step, because a filler
 * expects the host that the first switch built.
 */
namespace CloudReporter.ReportBoxes
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Windows.Forms.DataVisualization.Charting;

    internal class ReportBox
    {
        /// <summary>
        /// Box is the panel. Create sets at most one of ReportView and ReportChart, depending on
        /// the report kind, and leaves the other null.
        /// </summary>
        private GroupBox Box;
        private ListView ReportView;
        private Chart ReportChart;
        /// <summary>
        /// Create must run once per box, because another call adds a second host control while the
        /// fillers still read Controls[0]. Here start is used as both ends of the title's date
        /// range.
        /// </summary>
        public void Create(GroupBox WinForm,int reportNo, DateTime start)
        {
            this.Box = WinForm;

            this.Box.Text = BoxText.getHeadDateText(reportNo, start, start);
            // The first switch adds the host control; report numbers it does not list get none.
            switch (reportNo)
            {
                // All list-based report kinds share one list view setup. The filler chosen below
                // adds the columns and rows.
                case BoxText.DailyFin:
                case BoxText.DailyFunc:
                case BoxText.DailyItem:
                case BoxText.DailyDept:
                case BoxText.DailyGroup:
                case BoxText.DailyClerk:
                case BoxText.DailyTableAmount:
                case BoxText.StockReport:
                case BoxText.MonthlyFin:
                case BoxText.MonthlyFunc:
                case BoxText.MonthlyItem:
                case BoxText.MonthlyDept:
                case BoxText.MonthlyGroup:
                case BoxText.MonthlyClerk:
                case BoxText.MonthlyTableAmount:
                case BoxText.DailyTopQTY:
                case BoxText.HourlyFin:
                case BoxText.DailyTopAMT:
                case BoxText.DailyItemByTime:
                case BoxText.DailyTimeByItem:
                case BoxText.DailyItemName:
                case BoxText.DailyTableTime:
                case BoxText.MonthlyItemName:
                case BoxText.MonthlyTableTime:
                case BoxText.MonthlyTopQTY:
                case BoxText.MonthlyTopAMT:
                case BoxText.MonthlyItemByTime:
                case BoxText.MonthlyTimeByItem:
                case BoxText.DailyItemWGR:
                case BoxText.MonthlyItemWGR:
                case BoxText.DailyItemGroup:
                case BoxText.MonthlyItemGroup:
                    {
                        this.ReportView = new ListView();
                        // The view starts 15 pixels below the box's top and is 3 pixels narrower
                        // and 21 pixels shorter than the box. For a 600 by 400 box it is 597 by
                        // 379. The anchors keep it stretched as the box resizes.
                        this.ReportView.Location = new Point(0, 15);
                        this.ReportView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                        this.ReportView.Size = new Size(Box.Width-3,Box.Height-21);
                        this.ReportView.HideSelection = false;
                        this.ReportView.GridLines = true;
                        this.ReportView.MultiSelect = false;
                        this.ReportView.FullRowSelect = true;
                        this.ReportView.View = View.Details;
                        // Each created view gets its own 12-point Arial font as its base font for
                        // rows.
                        this.ReportView.Font = new Font("Arial", 12, FontStyle.Regular);
                        Box.Controls.Add(ReportView);
                    }
                    break;
                case BoxText.MonthlyNet:
                    {
                        // The monthly chart uses one column series in one chart area, with a
                        // legend that shares the series' literal name.
                        this.ReportChart = new Chart();
                        this.ReportChart.Location = new Point(0, 15);
                        this.ReportChart.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                        this.ReportChart.Size = new Size(Box.Width - 3, Box.Height - 21);
                        Series series = new Series("Umsatz");
                        series.ChartType = SeriesChartType.Column;
                        this.ReportChart.Series.Add(series);
                        // NextUniqueName returns a name not yet used in the chart's areas. The
                        // series refers to that name so it is drawn in that area.
                        ChartArea ca = this.ReportChart.ChartAreas.Add(this.ReportChart.ChartAreas.NextUniqueName());
                        series.ChartArea = ca.Name;
                        Legend legend = new Legend("Umsatz");
                        this.ReportChart.Legends.Add(legend);
                        Box.Controls.Add(this.ReportChart);
                    }
                    break;
                case BoxText.DiagramDept:
                case BoxText.DiagramGroup:
                    {
                        // The diagram host is built like the monthly chart but uses a pie series.
                        // Its legend is a table docked on the right, centred, with a black border
                        // and a fixed title.
                        this.ReportChart = new Chart();
                        this.ReportChart.Location = new Point(0, 15);
                        this.ReportChart.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                        this.ReportChart.Size = new Size(Box.Width - 3, Box.Height - 21);
                        Series series = new Series("Quantity");
                        series.ChartType = SeriesChartType.Pie;
                        this.ReportChart.Series.Add(series);
                        ChartArea ca = this.ReportChart.ChartAreas.Add(this.ReportChart.ChartAreas.NextUniqueName());
                        series.ChartArea = ca.Name;
                        Legend legend = new Legend("Quantity");
                        this.ReportChart.Legends.Add(legend);
                        this.ReportChart.Legends[0].LegendStyle = LegendStyle.Table;
                        this.ReportChart.Legends[0].Docking = Docking.Right;
                        this.ReportChart.Legends[0].Alignment = StringAlignment.Center;
                        this.ReportChart.Legends[0].Title = "by Quantity";
                        this.ReportChart.Legends[0].BorderColor = Color.Black ;
                        Box.Controls.Add(this.ReportChart);
                    }
                    break;
            }
            // The second switch picks the filler. It runs after the host control is in the box,
            // because each filler looks the host up there.
            switch (reportNo)
            {
                case BoxText.DailyFin:
                case BoxText.MonthlyFin:
                case BoxText.HourlyFin:
                    {
                        // The daily, monthly and hourly financial reports share one filler class.
                        FinancialReport.FinancialWin finWin = new FinancialReport.FinancialWin();
                        finWin.Create(Box,reportNo);
                    }
                    break;
                case BoxText.DailyFunc:
                case BoxText.DailyClerk:
                case BoxText.MonthlyFunc:
                case BoxText.MonthlyClerk:
                    {
                        // The clerk reports share FunctionWin with the function reports;
                        // FunctionWin gives them a different first heading.
                        FunctionWin funWin = new FunctionWin();
                        funWin.Create(Box,reportNo);
                    }
                    break;
                case BoxText.DailyItem:
                case BoxText.DailyDept:
                case BoxText.DailyGroup:
                case BoxText.MonthlyItem:
                case BoxText.MonthlyDept:
                case BoxText.MonthlyGroup:
                case BoxText.DailyTopQTY:
                case BoxText.DailyTopAMT:
                case BoxText.DailyItemByTime:
                case BoxText.DailyTimeByItem:
                case BoxText.DailyItemName:
                case BoxText.MonthlyItemName:
                case BoxText.MonthlyTopQTY:
                case BoxText.MonthlyTopAMT:
                case BoxText.MonthlyItemByTime:
                case BoxText.MonthlyTimeByItem:
                case BoxText.DailyItemWGR:
                case BoxText.MonthlyItemWGR:
                case BoxText.DailyItemGroup:
                case BoxText.MonthlyItemGroup:
                    {
                        // Every item-style report kind, including the top lists and the time
                        // breakdowns, goes to ItemWin, which lays out the same four columns for
                        // each.
                        ItemWin itemWin = new ItemWin();
                        itemWin.Create(Box, reportNo);
                    }
                    break;
                case BoxText.DailyTableAmount:
                case BoxText.MonthlyTableAmount:
                case BoxText.DailyTableTime:
                case BoxText.MonthlyTableTime:
                    {
                        // The table and stock fillers receive the same box and report number as
                        // the others.
                        TableWin tableWin = new TableWin();
                        tableWin.Create(Box, reportNo);
                    }
                    break;
                case BoxText.StockReport:
                    {
                        StockWin stockWin = new StockWin();
                        stockWin.Create(Box, reportNo);
                    }
                    break;
                case BoxText.MonthlyNet:
                    {
                        // MonthlyNet and the two diagram kinds share DiagramWin, but the first
                        // switch gave them different charts.
                        DiagramWin diaWin = new DiagramWin();
                        diaWin.Create(Box, reportNo);
                    }
                    break;
                case BoxText.DiagramDept:
                case BoxText.DiagramGroup:
                    {
                        DiagramWin diaWin = new ReportBoxes.DiagramWin();
                        diaWin.Create(Box, reportNo);
                    }
                    break;
                // These numbers get neither a host control nor a filler, so the box keeps only its
                // title. Any number not listed in either switch ends the same way.
                case 13:
                case 113:
                case 212:
                case 213:
                    break;
            }
        }

        /// <summary>
        /// Refresh only replaces content. Create must have run first on this instance, because Box
        /// and the host control come from there. New filler instances are made here; for
        /// FunctionWin and ItemWin the draw handlers stay bound to the instances made in Create.
        /// </summary>
        public void Refresh(int reportNo, DateTime start, DateTime end)
        {
            // Unlike Create, the title shows the full range from start to end.
            this.Box.Text = BoxText.getHeadDateText(reportNo, start, end);
            // The cases mirror Create's second switch. Each makes a new filler and calls its
            // Refresh; for FunctionWin and ItemWin that refetches and rebuilds only the rows of
            // the existing list view.
            switch (reportNo)
            {
                case BoxText.DailyFin:
                case BoxText.MonthlyFin:
                case BoxText.HourlyFin:
                    {
                        FinancialReport.FinancialWin finWin = new FinancialReport.FinancialWin();
                        finWin.Refresh(Box, reportNo);
                    }
                    break;
                case BoxText.DailyFunc:
                case BoxText.DailyClerk:
                case BoxText.MonthlyFunc:
                case BoxText.MonthlyClerk:
                    {
                        FunctionWin funWin = new FunctionWin();
                        funWin.Refresh(Box, reportNo);
                    }
                    break;
                case BoxText.DailyItem:
                case BoxText.DailyDept:
                case BoxText.DailyGroup:
                case BoxText.MonthlyItem:
                case BoxText.MonthlyDept:
                case BoxText.MonthlyGroup:
                case BoxText.DailyTopQTY:
                case BoxText.DailyTopAMT:
                case BoxText.DailyItemByTime:
                case BoxText.DailyTimeByItem:
                case BoxText.DailyItemName:
                case BoxText.MonthlyItemName:
                case BoxText.MonthlyTopQTY:
                case BoxText.MonthlyTopAMT:
                case BoxText.MonthlyItemByTime:
                case BoxText.MonthlyTimeByItem:
                case BoxText.DailyItemWGR:
                case BoxText.MonthlyItemWGR:
                case BoxText.DailyItemGroup:
                case BoxText.MonthlyItemGroup:
                    {
                        ItemWin itemWin = new ItemWin();
                        itemWin.Refresh(Box, reportNo);
                    }
                    break;
                case BoxText.DailyTableAmount:
                case BoxText.MonthlyTableAmount:
                case BoxText.DailyTableTime:
                case BoxText.MonthlyTableTime:
                    {
                        TableWin tableWin = new TableWin();
                        tableWin.Refresh(Box, reportNo);
                    }
                    break;
                case BoxText.StockReport:
                    {
                        StockWin stockWin = new StockWin();
                        stockWin.Refresh(Box, reportNo);
                    }
                    break;
                case BoxText.MonthlyNet:
                    {
                        DiagramWin diaWin = new DiagramWin();
                        diaWin.Refresh(Box, reportNo);
                    }
                    break;
                case BoxText.DiagramDept:
                case BoxText.DiagramGroup:
                    {
                        DiagramWin diaWin = new ReportBoxes.DiagramWin();
                        diaWin.Refresh(Box, reportNo);
                    }
                    break;
                // As in Create, these numbers do nothing beyond the title update.
                case 13:
                case 113:
                case 212:
                case 213:
                    break;
            }
        }
    }
}
