/*
 * Main window of a reporting client. The constructor reads numbered config lines, may sign on
 * automatically, builds the designer layout and sizes a two-column table of up to six report boxes
 * from ReportDisplay. In online cloud mode it also checks the license, loads the shop list and
 * creates the ReportBoxes. Static fields hold the selected shop, date range and time of day, which
 * other classes read through the static getters. The Shops and Journal menus are built at runtime
 * from the shop list, and the Reports menu from .REP files; a selection updates MainShop and calls
 * RefreshCalcAreas, which redraws every visible box behind a wait form running on its own thread,
 * as does a background thread every 500 seconds. The remaining handlers open configuration dialogs
 * and write config lines back, run a fiscal connection driver on a worker thread, and download
 * archive and fiscal export files month by month.
 */
using CloudReporter.Cloud;
using static CloudReporter.Cloud.Shops;
using CloudReporter.Language;
using CloudReporter.ReportBoxes;
using CloudReporter.ReportTools;
using CloudReporter.Tools;
using CloudReporter.Views;
using LicenseClient;
using LicenseClient.Views;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Windows.Forms;

namespace CloudReporter
{
	public partial class Main : Form
	{
		#region variables
		public static int[] ReportNum = new int[8] { 11, 111, 311, 211, 12, 14, 15, 17 };
		/// <summary>
		/// Number of report boxes to show. The layout code tests it against 2, 4 and 6, so 2 shows
		/// one row, 4 two rows and 6 three rows, while an odd value behaves like the even number
		/// below it.
		/// </summary>
		public static int ReportDisplay = 6;
		public static int TempReportDisplay = 6;
		public static int CurDataInput = 0;
		public static int isAutoRetrivial = 0;
		public static string VersioNo = " V4.30";
		public static bool hasLicense = false;
        /// <summary>
        /// Register count appended to the window title. It starts at 1 and is changed only by the
        /// license evaluation in the constructor.
        /// </summary>
        public static int tillLicenses = 1;
		/// <summary>
		/// Set true only when the license has custDisplay. It controls whether
		/// datevDashboardToolStripMenuItem and datevToolStripMenuItem are visible.
		/// </summary>
		public static bool hasDatev = false;
		public const int INPUT_DIRECTLY = 2;
		/// <summary>
		/// Output mode passed to ReportPrint.StartPrint for a Print entry; Mail entries pass 2
		/// instead.
		/// </summary>
		public const int PRINT_PAPER = 1;


        /// <summary>
        /// Selected date range. Both values start as the current time in InitComponents, are
        /// replaced by DateSelect results, and are read by other classes through GetStartTime and
        /// GetEndTime.
        /// </summary>
        private static DateTime startDateTime;
		private static DateTime endDateTime;
		private static DateTime startTime;
		/// <summary>
		/// Current shop selection returned by getCurShop. It may be the same object that
		/// Shops.ClientShops holds, so setting its ECRNo also changes that list entry. The code
		/// pairs ShopNo 0 with the all-shops label and ECRNo 0 with the all-registers entry.
		/// </summary>
		private static Cloud.Shops.Shop MainShop = new Cloud.Shops.Shop();
		private string MainShopName = string.Empty;
		private static string ReportName = string.Empty;
		/// <summary>
		/// One ReportBox per GroupBox: RepBoxN is always created and refreshed inside BoxN with
		/// ReportNum[N-1].
		/// </summary>
		private static ReportBox RepBox1 = new ReportBox();
		private static ReportBox RepBox2 = new ReportBox();
		private static ReportBox RepBox3 = new ReportBox();
		private static ReportBox RepBox4 = new ReportBox();
		private static ReportBox RepBox5 = new ReportBox();
		private static ReportBox RepBox6 = new ReportBox();
		/// <summary>
		/// Thread running DoThisAllTheTime; MainWin_FormClosed aborts it.
		/// </summary>
		private System.Threading.Thread waitThread;
        /// <summary>
        /// Set when a journal entry that owns sub-items is clicked. The next journalMenu_ItemClick
        /// call clears it and returns without opening a date dialog.
        /// </summary>
        private bool IsMenuJournalItem;
        #endregion variables

        #region Main
        public Main()
		{
			List<string> configLine = FileHandler.ReadConfigFile();
			LangHandler.CurLanguagdeID = int.Parse(configLine[0]);
			LangHandler.ReadCurrentLanguage();
			ReportDisplay = int.Parse(configLine[13]);
			TempReportDisplay = ReportDisplay;
			int.TryParse(configLine[14], out CurDataInput);
            int.TryParse(configLine[15], out int autoSign);
            int.TryParse(configLine[16], out isAutoRetrivial);
            // Auto sign-on runs with the Cloud.CFG contents only when flag 15 is 1 and the input
            // mode is not direct. It happens before InitializeComponent, so no control exists yet.
            if (autoSign == 1 && CurDataInput != INPUT_DIRECTLY)
            {
                FileHandler fh  =new FileHandler();  
                List<string> autoinput = fh.GetConfigFile("Cloud.CFG");
                ClientHttp clientHttp = new ClientHttp();
                clientHttp.ClientAutoSignOn(autoinput);
            }

            InitializeComponent();
			this.Text = this.Text + VersioNo;

			// InitComponents sets the date range to now and picks MainShop from whatever
			// Shops.ClientShops holds at this point. In online cloud mode the shop list is loaded
			// only further down, and MainShop is set again there.
			InitComponents();

			PutLanguage();
			// Each comma-separated number overwrites ReportNum in order. With fewer than eight,
			// the remaining defaults stay; a ninth would index past the eight-slot array.
			string[] numtext = configLine[1].Split(',');
			int i = 0;
			foreach (string r in numtext)
			{
				ReportNum[i++] = int.Parse(r);
			}
			// If parsing fails, startTime stays default(DateTime), so TimeLabel shows 00:00.
			DateTime.TryParse(configLine[2], out startTime);
			Rectangle screenBounds = Screen.FromControl(this).WorkingArea;
			{
				this.Height = 900;
				this.Width = 1600;
				this.WindowState = FormWindowState.Maximized;
				// recalculate 
				backGoundLayout.Location = new Point(0, 0);
				// Worked sizing, assuming the form height is still 900: the layout becomes 880
				// high, and with ReportDisplay 6 boxRows is 3, so rows 0 to 2 each get 880 / 3 =
				// 293 by integer division. Percent row heights are weights relative to each other,
				// so with row 3 at 20 the footer row gets about 20/899 of the height.
				backGoundLayout.Height = this.Height - 20;
				backGoundLayout.Width = this.Width - 20;
				// boxRows is 0 for ReportDisplay 0 or 1, but every division by it sits inside a >=
				// 2 check, so it never divides by 0. For 2 or 3, boxRows is 1: row 0 gets the
				// whole height as its weight, while rows 1 and 2 keep the designer weight of 31.
				int boxRows = ReportDisplay / 2;
				backGoundLayout.Height = this.Height - 20;
				if (ReportDisplay >= 2)
				{
					backGoundLayout.RowStyles[0].SizeType = SizeType.Percent;
					backGoundLayout.RowStyles[0].Height = backGoundLayout.Height / boxRows;
				}
				if (ReportDisplay >= 4)
				{
					backGoundLayout.RowStyles[1].SizeType = SizeType.Percent;
					backGoundLayout.RowStyles[1].Height = backGoundLayout.Height / boxRows;
				}
				if (ReportDisplay >= 6)
				{
					backGoundLayout.RowStyles[2].SizeType = SizeType.Percent;
					backGoundLayout.RowStyles[2].Height = backGoundLayout.Height / boxRows;
				}
				backGoundLayout.RowStyles[3].SizeType = SizeType.Percent;
				backGoundLayout.RowStyles[3].Height = 20;
				// Taking 50 off here leaves room below the layout inside the panel, which is made
				// 100 taller than the layout.
				backGoundLayout.Height -= 50;
				
                panel.Width = this.Width - 10;
				panel.Height = backGoundLayout.Height + 100;

				backGoundLayout.ColumnStyles[0].SizeType = SizeType.Percent;
				backGoundLayout.ColumnStyles[0].Width = 50;
				backGoundLayout.ColumnStyles[1].SizeType = SizeType.Percent;
				backGoundLayout.ColumnStyles[1].Width = 50;
				panel.VerticalScroll.Maximum = 0;
				panel.AutoScroll = false;
				panel.HorizontalScroll.Visible = false;
				panel.AutoScroll = true;

				// All boxes start hidden and are shown in pairs by the same 2, 4 and 6 thresholds
				// used for the rows. Every box gets column 0's width, and its height is its row's
				// weight cast to int, e.g. 293 in the six-box case.
				Box1.Visible = false;
				Box2.Visible = false;
				Box3.Visible = false;
				Box4.Visible = false;
				Box5.Visible = false;
				Box6.Visible = false;
				if (ReportDisplay >= 2)
				{
					Box1.Height = (int)(backGoundLayout.RowStyles[0].Height);
					Box1.Width = backGoundLayout.GetColumnWidths()[0];
					Box2.Height = (int)(backGoundLayout.RowStyles[0].Height);
					Box2.Width = backGoundLayout.GetColumnWidths()[0];
					Box1.Visible = true;
					Box2.Visible = true;
				}
				if (ReportDisplay >= 4)
				{
					Box3.Height = (int)(backGoundLayout.RowStyles[1].Height);
					Box3.Width  = backGoundLayout.GetColumnWidths()[0];
					Box4.Height = (int)(backGoundLayout.RowStyles[1].Height);
					Box4.Width  = backGoundLayout.GetColumnWidths()[0];
					Box3.Visible = true;
					Box4.Visible = true;
				}
				if (ReportDisplay >= 6)
				{
					Box5.Height = (int)(backGoundLayout.RowStyles[2].Height);
					Box5.Width = backGoundLayout.GetColumnWidths()[0];
					Box6.Height = (int)(backGoundLayout.RowStyles[2].Height);
					Box6.Width = backGoundLayout.GetColumnWidths()[0];
					Box5.Visible = true;
					Box6.Visible = true;
				}
				copyRigth.Location = new Point(0, 0);
				// MainShop.Company here is the value set by InitComponents; later shop selections
				// rewrite ShopLabel.
				ShopLabel.Text = MainShop.Company;
				DateLabel.Text = startDateTime.ToString("dd.MMMM yyyy");
				TimeLabel.Text = startTime.ToString("HH:mm");
				UserLabel.Text = SignOn.userName;
				DateTime start = DateTime.Now;
				#region wait 
				// The wait form runs its own modal loop on a separate thread, so it keeps painting
				// while this constructor blocks the UI thread. It is closed further down by
				// looking it up in Application.OpenForms.
				Thread thread1 = new Thread(() =>
					{
						new WaitForm().ShowDialog();
					});
				thread1.Start();
				#endregion wait 

				// Menu visibility is set once from the current hasDatev and again after the
				// license check, which may set it true.
				datevDashboardToolStripMenuItem.Visible = Main.hasDatev;
                datevToolStripMenuItem.Visible = Main.hasDatev;
                if (CurDataInput == (int)Cloud.ClientOnline.DataInputType.onlineCloud)
				{
					// The license is evaluated only in online cloud mode. A valid license with
					// custDisplay gives 1 register and sets hasDatev. Otherwise the count starts
					// at 2 and later flags override earlier ones, e.g. eltaRoCH and fiscal both
					// set give 5, and network set gives 10 whatever the others are.
					hasLicense = new Lizenz().GetLicenseInfo();
					Lizenz.License License = FileHandler.GetLicenseFromFile();
                    if (hasLicense)
                    {
						hasDatev = false;
						tillLicenses = 2;
						if (License.custDisplay)
						{
							tillLicenses = 1;
							this.Text = this.Text + "   Lizenziert bis: " + License.expireDate + " Datevanbindung 1 Kasse ";
							Main.hasDatev = true;
						}
						else
						{
							if(License.eltaRoCH) tillLicenses = 3;
							if (License.fiscal) tillLicenses = 5;
							if (License.network) tillLicenses = 10;
							this.Text = this.Text + "   Lizenziert bis: " + License.expireDate + "  " + tillLicenses.ToString() + " Kassen";
						}
					}
					else
					{
						// Without a valid license, the stored expiry date decides the title text.
						// An expireDate that fails to parse becomes DateTime.MinValue and is
						// reported as expired.
						if (License != null)
						{
							DateTime.TryParse(License.expireDate, out DateTime expDate);
							if(expDate >= DateTime.Now)
								this.Text = this.Text + "   Lizenziert bis: " + License.expireDate + "  " + tillLicenses.ToString() + " Kassen";
							else
								this.Text = this.Text + "   Lizenz abgelaufen seit: " + License.expireDate;
						}
					}
					datevDashboardToolStripMenuItem.Visible = Main.hasDatev;
					datevToolStripMenuItem.Visible = Main.hasDatev;

					// IsConnected true makes MainWin_FormClosed delete each shop's report folders
					// for the current day when the form closes.
					ClientOnline.IsConnected = true;
					// After the shop list loads, a single shop becomes MainShop directly;
					// otherwise MainShop is replaced by a new Shop object.
					new Shops().LoadNewClientShops();
					// With isAutoRetrivial set to 1, today's daily report and the temporary report
					// are fetched before the boxes are built.
					if(isAutoRetrivial == 1)
                    {
						new ClientOnline().GetDailyReport(DateTime.Now);
						new ClientOnline().GetTemporaryReport();
                    }
					if (Shops.ClientShops.Count == 1)
					{
						MainShop = Shops.ClientShops[0];
					}
					else
					{
						MainShop = new Cloud.Shops.Shop();
					}
				}
				// The fiscal menus show only in fiskalSignature input mode.
				fiskalToolStripMenuItem.Visible = CurDataInput == (int)Cloud.ClientOnline.DataInputType.fiskalSignature;
				dSFinVKToolStripMenuItem.Visible = CurDataInput == (int)Cloud.ClientOnline.DataInputType.fiskalSignature;


				// The boxes are created for the start date only; RefreshCalcAreas later passes the
				// full range.
				if (ReportDisplay >= 2)
				{
					RepBox1.Create(Box1, ReportNum[0], startDateTime);
					RepBox2.Create(Box2, ReportNum[1], startDateTime);
				}
				if (ReportDisplay >= 4)
				{
					RepBox3.Create(Box3, ReportNum[2], startDateTime);
					RepBox4.Create(Box4, ReportNum[3], startDateTime);
				}
				if (ReportDisplay >= 6)
				{
					RepBox5.Create(Box5, ReportNum[4], startDateTime);
					RepBox6.Create(Box6, ReportNum[5], startDateTime);
				}
				// close wait form
				try
				{
					// The form is found by the name "WaitForm" once the other thread has opened
					// it, waiting at most 10 seconds. Invoke runs Close on the wait form's own
					// thread. The catch swallows any exception here, so startup continues.
					SpinWait.SpinUntil(() => Application.OpenForms["WaitForm"] != null, 10000); // the wait form may not have appeared yet
					WaitForm waitForm = (WaitForm)Application.OpenForms["WaitForm"];
					waitForm.Invoke(new ThreadStart(() => waitForm.Close()));
				}
				catch (Exception ex)
				{
                }

                // The timing covers the license check, shop loading and box creation, and the
                // result goes to the Time label.
                var end = DateTime.Now - start;
				Time.Text = ((int)end.TotalMilliseconds).ToString() + "ms"; // set the trading time back to UI
				// Both shop menus are built only after the shop list has been loaded.
				AddShopsToMenuItem();
				AddShopsToJournalItem();

				// Starts the refresh thread; its first refresh comes 500 seconds after this point.
				waitThread = new System.Threading.Thread(DoThisAllTheTime);
				waitThread.Start();
				if(CurDataInput == (int)Cloud.ClientOnline.DataInputType.onlineCloud)
				{
					this.WindowState = FormWindowState.Minimized;
					Show();
					this.WindowState = FormWindowState.Maximized;
				}
			}

		}
		/// <summary>
		/// Loops for the life of the form. Every 500000 ms, i.e. 8 minutes 20 seconds, it marshals
		/// RefreshCalcAreas to the UI thread with Invoke, because the boxes belong to that thread.
		/// The loop ends only when the thread is aborted on close.
		/// </summary>
		public void DoThisAllTheTime()
		{
			while (true)
			{
				// this runs on ANOTHER THREAD
				System.Threading.Thread.Sleep(500000);
				MethodInvoker mi = delegate
					{
						RefreshCalcAreas();
					};
				Invoke(mi);

			}
		}

		#endregion Main

		#region Event Handler Main

		/// <summary>
		/// Only when connected, and for each shop, the current day's TEMP folder is deleted and
		/// then its parent date folder, e.g. ShopNo 3 and ECRNo 2 give
		/// Berichte\3\2\&lt;yyyyMMdd&gt;\TEMP\ under the current directory. The refresh thread is
		/// then aborted and the application exits.
		/// </summary>
		private void MainWin_FormClosed(object sender, FormClosedEventArgs e)
		{
			if (ClientOnline.IsConnected)
			{
				foreach (Shop shop in Shops.ClientShops)
				{
					FileHandler.deleteDirectory( Directory.GetCurrentDirectory() + "\\Berichte\\" + shop.ShopNo.ToString() + "\\" + shop.ECRNo.ToString() + "\\" + DateTime.Now.ToString("yyyyMMdd") +"\\TEMP\\");
					FileHandler.deleteDirectory( Directory.GetCurrentDirectory() + "\\Berichte\\" + shop.ShopNo.ToString() + "\\" + shop.ECRNo.ToString() + "\\" + DateTime.Now.ToString("yyyyMMdd") + "\\");
				}
            }
			waitThread.Abort();
			Application.Exit();
		}

		private void Main_MouseEnter(object sender, EventArgs e)
		{
			this.Focus();
		}

		private void backGoundLayout_MouseEnter(object sender, EventArgs e)
		{
			backGoundLayout.Focus();
		}

		/// <summary>
		/// With exactly one shop loaded, MainShop copies that shop's Company and ShopNo and gets
		/// ECRNo 0; otherwise it gets the localized all-shops label and ShopNo 0. It writes into
		/// the shared static MainShop object rather than replacing it.
		/// </summary>
		private void InitComponents()
		{
			startDateTime = DateTime.Now;
			endDateTime = DateTime.Now;
			if (Shops.ClientShops.Count == 1)
			{
				MainShop.Company = Shops.ClientShops[0].Company;
				MainShop.ECRNo = 0;
				MainShop.ShopNo = Shops.ClientShops[0].ShopNo;
			}
			else
			{
				MainShop.Company = LangHandler.GetFieldString(LangHandler.AllShops);
				MainShop.ECRNo = 0;
				MainShop.ShopNo = 0;
			}
		}


		/// <summary>
		/// These static getters expose the current selection to other classes without a reference
		/// to the form.
		/// </summary>
		public static Shop getCurShop()
		{
			return MainShop;
		}
		public static DateTime GetStartTime()
		{
			return startDateTime;
		}
		public static DateTime GetEndTime()
		{
			return endDateTime;
		}
		public static DateTime GetTimeSelection()
		{
			return startTime;
		}
		private void RefreshButton_Click(object sender, EventArgs e)
		{
			RefreshCalcAreas();
		}

		private void Datum_Click(object sender, EventArgs e)
		{
			DateLabel_DoubleClick(sender, e);
		}

		/// <summary>
		/// The Datum menu, DateLabel and TimeLabel all route here. Only OK changes anything. In
		/// online cloud mode the daily report for the start date is fetched before every box
		/// refreshes.
		/// </summary>
		private void DateLabel_DoubleClick(object sender, EventArgs e)
		{
			DateSelect Datumauswahl = new DateSelect();
			if (Datumauswahl.ShowDialog() == DialogResult.OK)
			{
				startDateTime = Datumauswahl.startdt;
				endDateTime = Datumauswahl.enddt;
				startTime = Datumauswahl.time;
				TimeLabel.Text = startTime.ToString("HH:mm");
				DateLabel.Text = startDateTime.ToString("dd.MMMM yyyy");
				// Days are compared by their formatted text, so two times on the same calendar day
				// count as equal, and in that case the end is set to the start, time of day
				// included.
				if (!endDateTime.ToString("dd.MMMM yyyy").Equals(startDateTime.ToString("dd.MMMM yyyy")))
				{
					DateLabel.Text += " - " + endDateTime.ToString("dd.MMMM yyyy");
				}
				else
				{
					endDateTime = startDateTime;
				}
				if (CurDataInput == (int)Cloud.ClientOnline.DataInputType.onlineCloud)
				{
					new ClientOnline().GetOldDailyReport(startDateTime);

				}
				RefreshCalcAreas();
			}
		}

		private void TimeLabel_DoubleClick(object sender, EventArgs e)
		{
			DateLabel_DoubleClick(sender, e);
		}
		/// <summary>
		/// Builds the Shops menu from the ordered shop list. An entry with ECRNo 0 or 1 becomes a
		/// top-level item. Entries with ECRNo above 1 are filed under the latest top-level item,
		/// and the first of them also adds an all-registers item and an item for the earlier
		/// register, so a shop with one register stays a plain clickable item.
		/// </summary>
		private void AddShopsToMenuItem()
		{
			int toolStripIndex = 0;
			// With more than one shop, "All" sits at index 0, so after each top-level add
			// toolStripIndex equals that item's index. Trace: All is at 0, shop A with ECRNo 1 is
			// added at 1 and the index becomes 1, then A's ECRNo 2 entry goes into item 1's
			// drop-down.
			if(Shops.ClientShops.Count > 1)
            {
				ShopsMenuItem.DropDownItems.Clear();
				ToolStripMenuItem showAllShops = new ToolStripMenuItem();
				showAllShops.Name = "All";
				showAllShops.Text = LangHandler.GetFieldString(LangHandler.AllShops);
				ShopsMenuItem.DropDownItems.Add(showAllShops);
			}
			toolStripIndex = 0;
			Shop lastShopData = null;
			foreach (Shop shopData in Shops.ClientShops)
			{
				// The list must give each shop's first register before its later ones, because the
				// nesting relies on that order.
				if(shopData.ECRNo > 1)
                {
					if (lastShopData != null)
					{
						MainShopName = lastShopData.Company;
						ToolStripMenuItem shopOverAll = new ToolStripMenuItem();
						shopOverAll.Name = LangHandler.GetFieldString(LangHandler.AllTills);
						shopOverAll.Text = LangHandler.GetFieldString(LangHandler.AllTills);
						// The all-registers item carries the shop's API_Id as Tag and the
						// localized AllTills text as Name; subMenu_ItemClick uses these to find
						// the shop and to set ECRNo to 0.
						shopOverAll.Tag = lastShopData.API_Id;
						(ShopsMenuItem.DropDownItems[toolStripIndex] as ToolStripMenuItem).DropDownItems.Add(shopOverAll);
						shopOverAll.Click += new EventHandler(subMenu_ItemClick);

						ToolStripMenuItem ECRMenuItem = new ToolStripMenuItem();
						ECRMenuItem.Name = lastShopData.Company;
						ECRMenuItem.Text = lastShopData.Lastname;
						ECRMenuItem.Tag = lastShopData.API_Id;
						(ShopsMenuItem.DropDownItems[toolStripIndex] as ToolStripMenuItem).DropDownItems.Add(ECRMenuItem);
						ECRMenuItem.Click += new EventHandler(subMenu_ItemClick);
						lastShopData = null;
					}
					ToolStripMenuItem subMenuItem = new ToolStripMenuItem();
					subMenuItem.Name = shopData.Company;
					subMenuItem.Text = shopData.Lastname;
					subMenuItem.Tag = shopData.API_Id;
					(ShopsMenuItem.DropDownItems[toolStripIndex] as ToolStripMenuItem).DropDownItems.Add(subMenuItem);
					subMenuItem.Click += new EventHandler(subMenu_ItemClick);

				}
				else
                {
					ToolStripMenuItem toolStripItem = new ToolStripMenuItem();
					toolStripItem.Name = shopData.Company;
					toolStripItem.Text = shopData.Company;
					toolStripItem.Tag = shopData.API_Id;
					ShopsMenuItem.DropDownItems.Add(toolStripItem);
					toolStripIndex++;
					lastShopData = shopData;
				}
			}
		}
		/// <summary>
		/// Looks for the entry matching Lastname, Company and API_Id. The all-registers item fails
		/// that match because of its Name and falls back to the first entry with the same API_Id.
		/// That entry gets ECRNo 0; any other selection whose ECRNo is 0 gets 1. The object changed
		/// is the list entry itself.
		/// </summary>
		private void subMenu_ItemClick(object sender, EventArgs e)
		{
			ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
			MainShop = Shops.ClientShops.Find(x => x.Lastname == menuItem.Text && x.Company == menuItem.Name && x.API_Id == (string)menuItem.Tag);
			if (MainShop == null)
			{
				MainShop = Shops.ClientShops.Find(x =>  x.API_Id == (string)menuItem.Tag);
			}
			if (menuItem.Name == LangHandler.GetFieldString(LangHandler.AllTills))
			{
				MainShop.ECRNo = 0;
			}
			else
			{
				if(MainShop.ECRNo == 0) MainShop.ECRNo = 1;
			}
			MainShopName = MainShop.Company;
			if (MainShop == null)
			{
				MainShop = new Shop();
				MainShop.Company = menuItem.Name;
				MainShop.ShopNo = Shops.ClientShops.Find(x => x.Company == MainShopName).ShopNo;
				MainShop.ECRNo = 0;
				MainShopName = MainShop.Company;
			}

			// Shows the company followed by the clicked item's text, e.g. "<Company>: <Lastname>".
			ShopLabel.Text = MainShopName + $": {menuItem.Text}";
			RefreshCalcAreas();
		}
		/// <summary>
		/// Items with a drop-down return here because their sub-items handle their own clicks. A
		/// plain item selects the shop whose Company equals its Name. When nothing matches, as for
		/// the "All" item unless a company has that name, MainShop becomes an all-shops Shop with
		/// ShopNo 0 and ECRNo 0.
		/// </summary>
		private void ShopsMenuItem_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			ToolStripItem item = e.ClickedItem;
			if (((ToolStripMenuItem)e.ClickedItem).DropDownItems.Count > 0) return;
			MainShop = Shops.ClientShops.Find(x => x.Company == item.Name);
			if (MainShop == null)
			{
				MainShop = new Shop();
				MainShop.Company = LangHandler.GetFieldString(LangHandler.AllShops);
				MainShop.ShopNo = 0;
				MainShop.ECRNo = 0;
			}
			ShopLabel.Text = MainShop.Company;
			RefreshCalcAreas();
		}
		/// <summary>
		/// Uses the same nesting as the Shops menu, but with no "All" item, with Lastname as Name
		/// and Company as Text on top-level items, and with journalMenu_ItemClick also wired to
		/// top-level items. toolStripIndex is taken from the item count after each top-level add.
		/// </summary>
		private void AddShopsToJournalItem()
		{
            // The menu is cleared only when there are several shops;
            // filialenToolStripMenuItem_Click clears it itself before rebuilding.
            if (Shops.ClientShops.Count > 1)
            {
                JournalMenuItem.DropDownItems.Clear();
            }
            int toolStripIndex = 0;
			Shop lastShopData = null;
			foreach (Shop shopData in Shops.ClientShops)
			{
				if(shopData.ECRNo > 1)
                {
					if (lastShopData != null)
					{
						ToolStripMenuItem subMenuItem = new ToolStripMenuItem();
						ToolStripMenuItem itm = (JournalMenuItem.DropDownItems[toolStripIndex] as ToolStripMenuItem);
						subMenuItem.Name = lastShopData.Company;
						subMenuItem.Text = lastShopData.Lastname;
						subMenuItem.Tag = lastShopData.API_Id;
						itm.DropDownItems.Add(subMenuItem);
						subMenuItem.Click += new EventHandler(journalMenu_ItemClick);
					}


					ToolStripMenuItem ECRMenuItem = new ToolStripMenuItem();
					ECRMenuItem.Name = shopData.Company;
					ECRMenuItem.Text = shopData.Lastname;
					ECRMenuItem.Tag = shopData.API_Id;
					(JournalMenuItem.DropDownItems[toolStripIndex] as ToolStripMenuItem).DropDownItems.Add(ECRMenuItem);
					ECRMenuItem.Click += new EventHandler(journalMenu_ItemClick);
					lastShopData = null;
				}
				else
                {
					ToolStripMenuItem toolStripItem = new ToolStripMenuItem();
					toolStripItem.Name = shopData.Lastname;
					toolStripItem.Text = shopData.Company;
					toolStripItem.Tag = shopData.API_Id;
					toolStripItem.Click += new EventHandler(journalMenu_ItemClick);
					JournalMenuItem.DropDownItems.Add(toolStripItem);
					lastShopData = shopData;
					toolStripIndex = JournalMenuItem.DropDownItems.Count-1;
				}
			}
        }

        /// <summary>
        /// A clicked entry with sub-items sets IsMenuJournalItem and returns. Otherwise MainShop
        /// becomes the shop whose Company equals the item's Name, or an all-shops Shop when none
        /// matches; top-level journal items carry Lastname in their Name.
        /// </summary>
        private void JournalMenuItem_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            ToolStripItem item = e.ClickedItem;
			ToolStripMenuItem toolStripMenuItem = (ToolStripMenuItem)e.ClickedItem;
            IsMenuJournalItem = false;
            if (toolStripMenuItem.DropDownItems.Count > 0)
			{
                IsMenuJournalItem = true;
                return;
			}
			MainShop = Shops.ClientShops.Find(x => x.Company == item.Name);
            if (MainShop == null)
            {
                MainShop = new Shop();
                MainShop.Company = LangHandler.GetFieldString(LangHandler.AllShops);
                MainShop.ShopNo = 0;
                MainShop.ECRNo = 0;
            }
        }

        /// <summary>
        /// Opens the journal for one register. After the lookup (exact match first, then by
        /// API_Id), an ECRNo of 0 becomes 1, the user picks a date, and GetCloudJMem is called with
        /// 20, the start date and MainShop while the wait form shows. Only a successful response
        /// opens JMemoWin with its SalesData.
        /// </summary>
        private void journalMenu_ItemClick(object sender, EventArgs e)
		{
			ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
            // If JournalMenuItem_DropDownItemClicked has flagged a click on an entry with
            // sub-items, this call clears the flag and returns.
            if (IsMenuJournalItem)
            {
				IsMenuJournalItem = false;
                return;
            }
            MainShop = Shops.ClientShops.Find(x => x.Lastname == menuItem.Text && x.Company == menuItem.Name && x.API_Id == (string)menuItem.Tag);
            if (MainShop == null)
            {
                MainShop = Shops.ClientShops.Find(x => x.API_Id == (string)menuItem.Tag);
            }
            if (MainShop.ECRNo == 0) MainShop.ECRNo = 1;
			if (MainShop != null)
			{
				DateSelect dateSelect = new DateSelect();
				if (dateSelect.ShowDialog() == DialogResult.OK)
				{
					#region wait 
					Thread thread1 = new Thread(() =>
					{
						new WaitForm().ShowDialog();
					});
					thread1.Start();
					#endregion wait 
					ClientHttp.SalesResponce salesResponce = new ClientHttp().GetCloudJMem(20, dateSelect.startdt, MainShop);
					SpinWait.SpinUntil(() => Application.OpenForms["WaitForm"] != null, 10000); // the wait form may not have appeared yet
					WaitForm waitForm = (WaitForm)Application.OpenForms["WaitForm"];
					waitForm.Invoke(new ThreadStart(() => waitForm.Close()));
					if (salesResponce.Success)
					{
						JMemoWin jmemo = new JMemoWin();
						jmemo.strings = salesResponce.SalesData;
						jmemo.MainShop = MainShop;
						jmemo.Show();
					}
				}
			}
		}

		/// <summary>
		/// Shared refresh path for the button, the timer thread, date changes and shop changes. In
		/// online cloud mode the temporary report is fetched first. Each visible pair of boxes is
		/// then refreshed with its report number and the whole date range, the elapsed time is
		/// shown, and the wait form is closed the same way as in the constructor.
		/// </summary>
		private void RefreshCalcAreas()
		{
            DateTime start = DateTime.Now;
            #region wait 
            Thread thread1 = new Thread(() =>
			{
				new WaitForm().ShowDialog();
			});
			thread1.Start();
			#endregion wait 
			if(CurDataInput == (int)Cloud.ClientOnline.DataInputType.onlineCloud)
            {
				ClientOnline.IsConnected = true;
				new ClientOnline().GetTemporaryReport();
			}
			if (ReportDisplay >= 2)
			{
				RepBox1.Refresh(ReportNum[0], startDateTime, endDateTime);
				RepBox2.Refresh(ReportNum[1], startDateTime, endDateTime);
			}
			if (ReportDisplay >= 4)
			{
				RepBox3.Refresh(ReportNum[2], startDateTime, endDateTime);
				RepBox4.Refresh(ReportNum[3], startDateTime, endDateTime);
			}
			if (ReportDisplay >= 6)
			{
				RepBox5.Refresh(ReportNum[4], startDateTime, endDateTime);
				RepBox6.Refresh(ReportNum[5], startDateTime, endDateTime);
			}
			var end = DateTime.Now - start;
			Time.Text = ((int)end.TotalMilliseconds).ToString() + "ms"; // set the trading time back to UI
			SpinWait.SpinUntil(() => Application.OpenForms["WaitForm"] != null, 10000); // the wait form may not have appeared yet
			WaitForm waitForm = (WaitForm)Application.OpenForms["WaitForm"];
			waitForm.Invoke(new ThreadStart(() => waitForm.Close()));
		}



		/// <summary>
		/// The first six texts come from consecutive language fields starting at MainPos, in this
		/// assignment order, so the order must match the language data. The Reports, Report Layout,
		/// Batch Report, Einstellungen and Filialen entries use fixed fields 66 to 70.
		/// </summary>
		private void PutLanguage()
		{
			int i = LangHandler.MainPos;
			Auswahl.Text = LangHandler.GetFieldString(i++);
			ShopsMenuItem.Text = LangHandler.GetFieldString(i++);
			Datum.Text = LangHandler.GetFieldString(i++);
			konfigurationToolStripMenuItem.Text = LangHandler.GetFieldString(i++);
			infoToolStripMenuItem.Text = LangHandler.GetFieldString(i++);
			RefreshButton.Text = LangHandler.GetFieldString(i++);

			reportsToolStripMenuItem.Text = LangHandler.GetFieldString(66);
			reportLayoutToolStripMenuItem.Text = LangHandler.GetFieldString(67);
			batchConfigToolStripMenuItem.Text = LangHandler.GetFieldString(68);
			einstellungenToolStripMenuItem.Text = LangHandler.GetFieldString(69);
			filialenToolStripMenuItem.Text = LangHandler.GetFieldString(70);

		}
        #endregion Event Handler Main

        #region ToolStrip

        private void infoToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Information info = new Views.Information();
			info.Show();
		}

        private void dashboardToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Configuration Config = new Views.Configuration();
			if (Config.ShowDialog() == DialogResult.OK)
			{
				ReportNum = Configuration.ReportNum;
				List <string> Line = FileHandler.ReadConfigFile();
				Line[0] = LangHandler.CurLanguagdeID.ToString();
				Line[1] = ReportNum[0].ToString() + "," +
						  ReportNum[1].ToString() + "," +
						  ReportNum[2].ToString() + "," +
						  ReportNum[3].ToString() + "," +
						  ReportNum[4].ToString() + "," +
						  ReportNum[5].ToString() + "," +
						  ReportNum[6].ToString() + "," +
						  ReportNum[7].ToString();
				Line[2] = startTime.ToString("HH:mm");
				Line[13] = TempReportDisplay.ToString();
				FileHandler.WriteConfigFile(Line);
				LangHandler.ReadCurrentLanguage();
				PutLanguage();
				// Box1 and Box2 are not checked for visibility, so each needs at least one child
				// control at this point.
				Box1.Controls.Remove(Box1.Controls[0]);
				Box2.Controls.Remove(Box2.Controls[0]);
				if (Box3.Visible) Box3.Controls.Remove(Box3.Controls[0]);
				if (Box4.Visible) Box4.Controls.Remove(Box4.Controls[0]);
				if (Box5.Visible) Box5.Controls.Remove(Box5.Controls[0]);
				if (Box6.Visible) Box6.Controls.Remove(Box6.Controls[0]);
				DateTime start = DateTime.Now;
				if (ReportDisplay >= 2)
				{
					RepBox1.Create(Box1, ReportNum[0], startDateTime);
					RepBox2.Create(Box2, ReportNum[1], startDateTime);
				}
				if (ReportDisplay >= 4)
				{
					RepBox3.Create(Box3, ReportNum[2], startDateTime);
					RepBox4.Create(Box4, ReportNum[3], startDateTime);
				}
				if (ReportDisplay >= 6)
				{
					RepBox5.Create(Box5, ReportNum[4], startDateTime);
					RepBox6.Create(Box6, ReportNum[5], startDateTime);
				}
				var end = DateTime.Now - start;
				Time.Text = ((int)end.TotalMilliseconds).ToString() + "ms";
			}
		}

		/// <summary>
		/// The account file Config\MailAccount.TXT is read whole, decoded with the system default
		/// encoding, decrypted by AESConverter and deserialized to SMTPData, which prefills
		/// MailSetting. Without the file, the dialog opens empty.
		/// </summary>
		private void eMailClientToolStripMenuItem_Click(object sender, EventArgs e)
		{
            var accountPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "MailAccount.TXT");
            FileStream fileStream;
			if (File.Exists(accountPath))
			{
				fileStream = new FileStream(accountPath, FileMode.Open);
				byte[] bytes = new byte[fileStream.Length];
				fileStream.Read(bytes, 0, bytes.Length);
				fileStream.Close();
				string strin = Encoding.Default.GetString(bytes);
				AESConverter converter = new AESConverter();
				strin = converter.Decrypt(strin);
                MailSetting.SMTPData data = JsonSerializer.Deserialize<MailSetting.SMTPData>(strin);
                MailSetting mailSetting = new MailSetting(data);
				mailSetting.ShowDialog();
			}
			else
			{
				MailSetting mailSetting = new MailSetting();
				mailSetting.ShowDialog();
			}
		}


		private void reportLayoutToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ReportLayout rl = new ReportLayout();
			rl.ShowDialog();
		}

		private void batchConfigToolStripMenuItem_Click(object sender, EventArgs e)
		{
			BatchConfig bc = new Views.BatchConfig();
			bc.ShowDialog();
		}

		/// <summary>
		/// Handles the Print and Mail sub-items built in Auswahl_Click, not a designer item. The
		/// parent drop-down's OwnerItem is the report entry whose Name is the .REP file name. Print
		/// entries pass PRINT_PAPER and Mail entries pass 2, both with the ShopLabel text.
		/// </summary>
		private void reportsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem item1 = sender as ToolStripMenuItem;
			ToolStripDropDown cms1 = item1.GetCurrentParent() as ToolStripDropDown;
			ToolStripMenuItem subMenuItem = (ToolStripMenuItem)cms1.OwnerItem;

			if (!item1.Name.StartsWith("Print"))
			{
				new ReportPrint(subMenuItem.Name).StartPrint(ShopLabel.Text, 2);
			}
			else
			{
				new ReportPrint(subMenuItem.Name).StartPrint(ShopLabel.Text, PRINT_PAPER);
			}
		}

        #endregion ToolStrip

        #region Menu Control Buttons
        /// <summary>
        /// Rebuilds the Reports submenu on every click of the Dashboard menu. Each .REP file gives
        /// an entry named by its file name and shown without the last four characters, e.g.
        /// "Daily.REP" shows as "Daily", with Print and Mail sub-items. Files with other endings
        /// are skipped and do not advance toolStripIndex, which keeps it equal to the new entry's
        /// index.
        /// </summary>
        private void Auswahl_Click(object sender, EventArgs e)
		{
			reportsToolStripMenuItem.DropDownItems.Clear();
			string[] files = FileHandler.GetBatchFiles();
			int toolStripIndex = 0;
			if (files != null)
			{
				foreach (string str in files)
				{
					if (str.EndsWith(".REP"))
					{
						ToolStripMenuItem TopItem1 = new ToolStripMenuItem();
						TopItem1.Name = FileHandler.GetFileName(str);
						TopItem1.Text = TopItem1.Name.Substring(0, FileHandler.GetFileName(str).Length - 4);
						reportsToolStripMenuItem.DropDownItems.Add(TopItem1);

						ToolStripMenuItem subMenuItem1 = new ToolStripMenuItem();
						subMenuItem1.Name = "Print";
						subMenuItem1.Text = LangHandler.GetFieldString(71);
						ToolStripMenuItem item1 = reportsToolStripMenuItem.DropDownItems[toolStripIndex] as ToolStripMenuItem;
						item1.DropDownItems.Add(subMenuItem1);
						subMenuItem1.Click += new EventHandler(reportsToolStripMenuItem_Click);


						ToolStripMenuItem subMenuItem2 = new ToolStripMenuItem();
						subMenuItem2.Name = "Mail";
						subMenuItem2.Text = "Mail";
						item1 = (ToolStripMenuItem)reportsToolStripMenuItem.DropDownItems[toolStripIndex];
						item1.DropDownItems.Add(subMenuItem2);
						subMenuItem2.Click += new EventHandler(reportsToolStripMenuItem_Click);
						toolStripIndex++;
					}
				}
			}
		}
        #endregion Menu Control Buttons

        #region Menu Configuration
        private void einstellungenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DataInput inputX = new DataInput();
            DialogResult dr = inputX.ShowDialog();
            if (dr == DialogResult.OK)
            {
                List<string> cfg = FileHandler.ReadConfigFile();
                cfg[14] = DataInput.DataInputSelect.ToString();
                cfg[15] = DataInput.IsAutoCheckIn.ToString();
                cfg[16] = DataInput.IsAutoRetrivial.ToString();
                FileHandler.WriteConfigFile(cfg);
            }
        }
        /// <summary>
        /// After the branch dialog confirms, the shop list is reloaded and both shop menus are
        /// cleared and rebuilt, because the build methods clear only when there is more than one
        /// shop.
        /// </summary>
        private void filialenToolStripMenuItem_Click(object sender, EventArgs e)
        {
			ShopPGM shopPGM = new ShopPGM();
			if(shopPGM.ShowDialog() == DialogResult.OK)
			{
                Shops shopSer = new Shops();
                shopSer.LoadNewClientShops();
                ShopsMenuItem.DropDownItems.Clear();
                JournalMenuItem.DropDownItems.Clear();
                AddShopsToMenuItem();
				AddShopsToJournalItem();
            }	
        }
        private void lizenzToolStripMenuItem_Click(object sender, EventArgs e)
        {
			LicenseInput licenseInput = new LicenseInput();
			licenseInput.ShowDialog();
        }
		#endregion Menu Configuration

		#region DATEV Konfiguration
		/// <summary>
		/// Datev.cfg is read; when it is missing, it is fetched through ClientOnline and saved
		/// before the dialog opens. On OK it is saved again with the dialog's edits.
		/// </summary>
		private void datevkonfigToolStripMenuItem_Click(object sender, EventArgs e)
		{
			List<string> config = new FileHandler().GetConfigFile("Datev.cfg");
            if (config == null)
			{
				config = new ClientOnline().GetDatevECRInfo();
				new FileHandler().SetConfigFile("Datev.cfg", config);
			}
			DatevConfig Config = new Views.DatevConfig();
			Config.config = config;
			if (Config.ShowDialog() == DialogResult.OK)
			{
				config = Config.config;
				new FileHandler().SetConfigFile("Datev.cfg", config);
			}
		}

		private void datevDashboardToolStripMenuItem_Click(object sender, EventArgs e)
		{
			DatevDashboard Dashboard = new Views.DatevDashboard();
			Dashboard.ShowDialog();
		}

		/// <summary>
		/// Connecting needs Datev.cfg to exist with no empty line; otherwise the
		/// configuration-missing message is shown. The handler form is shown with command 0, and
		/// its driver runs through StartThread.
		/// </summary>
		private void authorisationToolStripMenuItem_Click(object sender, EventArgs e)
		{
			List<string> datevConfig = new FileHandler().GetConfigFile("Datev.cfg");
            if (datevConfig == null)
			{
                string strErrMsg = new DatevErrMsg().GetDatevErrorMsg(DatevErrMsg.CLOUD_ARCHIVE_ERROR_CONFIGUTATION_MISSING);
                MessageBox.Show(strErrMsg, "Konfigurationsfehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
			foreach (string line in datevConfig)
			{
				if (string.IsNullOrEmpty(line))
				{
					string strErrMsg = new DatevErrMsg().GetDatevErrorMsg(DatevErrMsg.CLOUD_ARCHIVE_ERROR_CONFIGUTATION_MISSING);
					MessageBox.Show(strErrMsg, "Konfigurationsfehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
			}
			MeinFiscalHandler meinFiscalHandler = new MeinFiscalHandler();
			meinFiscalHandler.client_id = "YOUR_CLIENT_ID";
			meinFiscalHandler.client_secret = "YOUR_CLIENT_SECRET";
			meinFiscalHandler.command = 0;
			meinFiscalHandler.Show();
			StartThread(meinFiscalHandler);
		}

		/// <summary>
		/// The driver runs on a worker thread so the handler form stays responsive; its Close and
		/// the result message are marshalled to the UI thread (Mono crashes on a second UI loop).
		/// </summary>
		public Thread StartThread(MeinFiscalHandler meinFiscalHandler)
		{
			Thread thread = new Thread(delegate () {
				ExecuteMeinFiscal(meinFiscalHandler);
			});
			thread.Start();
			return thread;
		}

		/// <summary>
		/// Runs on the worker thread. A positive return code is an error: when no tenant id is
		/// stored, every code except missing subscription becomes the no-customer code, and the
		/// message is then logged and shown through Invoke on the UI thread. Zero or below counts
		/// as success.
		/// </summary>
		private void ExecuteMeinFiscal(MeinFiscalHandler meinFiscalHandler)
		{
			int iret = meinFiscalHandler.ExecuteDriver();
			
			if(this.InvokeRequired)
			{
				// Called from StartThread's worker, InvokeRequired is true, so Close runs on the
				// UI thread that showed the handler form.
				this.Invoke(new MethodInvoker(() => meinFiscalHandler.Close()));
			}	
            else
			{
				meinFiscalHandler.Close();
			}	
			if (iret > 0)
			{
				if(!DatevLogFile.existTenantID() && iret != DatevErrMsg.CLOUD_ARCHIVE_ERROR_HTTP_MISSING_SUBSCRIPTION)
                {
					iret = DatevErrMsg.CLOUD_ARCHIVE_ERROR_HTTP_NO_CUSTOMER; // Tenant id fehlt
                }
                DatevLogFile.CreateLogFileEntry(new DatevErrMsg().GetDatevErrorMsg(iret));
				string strErrMsg = new DatevErrMsg().GetDatevErrorMsg(iret);
				this.Invoke(new MethodInvoker(() => MessageBox.Show(strErrMsg, "Mit DATEV verbinden", MessageBoxButtons.OK, MessageBoxIcon.Error)));
			}
			else
			{
				DatevLogFile.CreateLogFileEntry("Die Kasse wurde erfolgreich mit dem Kassenarchiv online verbunden");
				this.Invoke(new MethodInvoker(() => MessageBox.Show("Die Kasse wurde erfolgreich mit dem Kassenarchiv online verbunden.", "Mit DATEV verbinden", MessageBoxButtons.OK, MessageBoxIcon.Information)));
			}
		}

		private void logfileToolStripMenuItem_Click(object sender, EventArgs e)
		{
			DatevLogView LogView = new Views.DatevLogView();
			LogView.Show();
		}

        #endregion DATEV Konfiguration

        #region Fiskal 
        /// <summary>
        /// The dialog filter offers only PDF files, and the chosen name is checked again, ignoring
        /// case. SendFile returns 0 on success; any other value is shown as the error code in the
        /// message caption.
        /// </summary>
        private async void dateienSendenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.InitialDirectory = Directory.GetCurrentDirectory();
                openFileDialog.Filter = "PDF Dokumente|*.PDF";
                openFileDialog.FilterIndex = 1;
                openFileDialog.RestoreDirectory = true;

                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    if (!openFileDialog.FileName.ToLower().EndsWith("pdf"))
                    {
                        MessageBox.Show("Nur PDF Dokumente sind erlaubt!",
                            "Auswahlfehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        int ret = await new ClientHttp().SendFile(openFileDialog.FileName);
                        if (ret == 0)
                        {
                            MessageBox.Show("Das Dokument " + FileHandler.GetFileName(openFileDialog.FileName) + " wurde erfolgreich gespeichert!",
                            "Dokument senden", MessageBoxButtons.OK, MessageBoxIcon.Information);

                        }
                        else
                        {
                            MessageBox.Show("Das Dokument " + FileHandler.GetFileName(openFileDialog.FileName) + " konnte nicht gespeichert werden!",
                            "Fehler Code: " + ret.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Exports fiscal data for a date range into a chosen folder; the start must not lie after
        /// the end. With inclArchiv, each file listed under "Archiv" is downloaded into
        /// &lt;folder&gt;\Archiv. Then, month by month, the protocol list for yyyyMM is fetched,
        /// and for each day the matching entries' DSFin and TAR files are downloaded from
        /// &lt;ShopNo&gt;\&lt;ECRNo&gt;\Fiscal\&lt;yyyyMMdd&gt; into
        /// &lt;folder&gt;\DSFinV-K\&lt;yyyyMMdd&gt;.
        /// </summary>
        private async void dSFinVKDatenEmpfangenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FiscalDateSelect fds = new FiscalDateSelect();
            if (fds.ShowDialog() == DialogResult.OK)
            {
                DateTime startdt = fds.startdt;
                DateTime enddt = fds.enddt;
                bool inclArchiv = fds.inclArchiv;
                if (startdt.ToFileTime() > enddt.ToFileTime())
                {
                    MessageBox.Show("Das Enddatum muß grüßer sein als das Startdatum!",
                    "Datumsauswahl", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                using (OpenFileDialog openFileDialog = new OpenFileDialog())
                {
                    using (var openFolderDialog = new FolderBrowserDialog())
                    {
                        openFolderDialog.RootFolder = Environment.SpecialFolder.MyComputer;
                        if (openFolderDialog.ShowDialog() == DialogResult.OK)
                        {
                            #region wait 
                            Thread thread = new Thread(() =>
                            {
                                new WaitForm().ShowDialog();
                            });
                            thread.Start();
                            #endregion wait 

                            string filePath = openFolderDialog.SelectedPath;
                            if (inclArchiv)
                            {
                                ClientHttp.SalesResponce salesResponce = await new ClientHttp().GetFileInfo("Archiv");
                                if (salesResponce.Success)
                                {
                                    string[] fileInfo = salesResponce.SalesData;
                                    foreach (string filename in fileInfo)
                                    {
                                        string strDir = Path.Combine(filePath, "Archiv");
                                        // Only the file name part of each listed archive entry is
                                        // used as the download name.
                                        await new ClientHttp().DownloadFile(FileHandler.GetFileName(filename), "Archiv", strDir);
                                    }
                                }
                            }
                            // The end is compared in ticks, time of day included. With a start at
                            // 14:00 and an end at 00:00, the end day itself is not processed,
                            // because its 14:00 lies after the end.
                            long enddtTicks = enddt.Ticks;
                            // The list grows across months and is never cleared, so entries from
                            // earlier months stay searchable.
                            List<DSFinKDashboard.dsfinprotocol> dsfinprotocols = new List<DSFinKDashboard.dsfinprotocol>();
                            do
                            {
                                string responce = await new ClientHttp().GetDsFinVKFileInfo(startdt.ToString("yyyyMM"));
                                if (!String.IsNullOrEmpty(responce))
                                {
                                    DSFinKDashboard.DsfinResponce dsfinResponce = JsonSerializer.Deserialize<DSFinKDashboard.DsfinResponce>(responce);
                                    dsfinprotocols.AddRange(dsfinResponce.InfoData);
                                }
                                int actMonth = startdt.Month;
                                // The day loop stops when the month changes or the end is passed.
                                // Trace for the 10th to the 12th of one month: days 10, 11 and 12
                                // are handled, startdt moves to the 13th, the next pass breaks on
                                // the end check, and the do-while ends. When startdt moves into a
                                // new month, its first day is searched once against the earlier
                                // months' entries; the month check then breaks, and the outer loop
                                // fetches the new month and handles that day again.
                                for (int day = 1; day <= 31; day++)
                                {
                                    if (startdt.Ticks > enddtTicks) break;
                                    long daytick = startdt.ToFileTime();
                                    // Every entry whose CurTime equals the FILETIME of startdt,
                                    // time of day included, counts as that day, one per register.
                                    // An entry stamped at another time of day is never found.
                                    foreach (DSFinKDashboard.dsfinprotocol Info in dsfinprotocols.Where(acc => acc.CurTime == startdt.ToFileTime()))
                                    {
                                        string archivePath = Path.Combine(filePath, "DSFinV-K", startdt.ToString("yyyyMMdd"));
                                        string loadPath = Path.Combine(Info.ShopNo.ToString(), Info.ECRNo.ToString(), "Fiscal", startdt.ToString("yyyyMMdd"));
                                        if (!String.IsNullOrEmpty(Info.DSFinFileName))
                                        {
                                            await new ClientHttp().DownloadFile(Info.DSFinFileName, loadPath, archivePath);
                                        }
                                        if (!String.IsNullOrEmpty(Info.TarFileName))
                                        {
                                            await new ClientHttp().DownloadFile(Info.TarFileName, loadPath, archivePath);
                                        }
                                    }
                                    if (actMonth != startdt.Month || startdt.Ticks > enddtTicks) break;
                                    startdt = startdt.AddDays(1);
                                }
                            }
                            while (startdt.Ticks <= enddtTicks);

                            // The wait form is closed as in the constructor, with any exception
                            // swallowed, before the completion message is shown.
                            try
                            {
                                SpinWait.SpinUntil(() => Application.OpenForms["WaitForm"] != null, 10000); // the wait form may not have appeared yet
                                WaitForm waitForm = (WaitForm)Application.OpenForms["WaitForm"];
                                waitForm.Invoke(new ThreadStart(() => waitForm.Close()));
                            }
                            catch (Exception ex)
                            {
                            }
                            MessageBox.Show("Die Daten wurden erfolgreich gesichert!", "Fiskalsicherung", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                }
            }
        }

        private void übersichtToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DSFinKDashboard dSFinKDashboard = new Views.DSFinKDashboard();
            dSFinKDashboard.ShowDialog();
        }

        /// <summary>
        /// Lists the "Archiv" files and shows their names in FileExplorer; if the listing fails, a
        /// not-found message is shown instead.
        /// </summary>
        private async void unterlagenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ClientHttp.SalesResponce salesResponce = await new ClientHttp().GetFileInfo("Archiv");
            if (salesResponce.Success)
            {
                FileExplorer fileExplorer = new FileExplorer();
                fileExplorer.fileNames = salesResponce.SalesData;
                if(fileExplorer.ShowDialog() == DialogResult.OK)
                {

                }
            }
            else
            {
                MessageBox.Show("Es konnten keine Unterlagen gefunden werden!", "Dokumente anzeigen", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }


        #endregion Fiskal
    }
}
