namespace CloudReporter
{
	partial class Main
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Main));
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.Auswahl = new System.Windows.Forms.ToolStripMenuItem();
			this.reportsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.datevDashboardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.dSFinVKToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.übersichtToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.unterlagenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.ShopsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.Datum = new System.Windows.Forms.ToolStripMenuItem();
			this.konfigurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.dashboardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.reportLayoutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.eMailClientToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.batchConfigToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.einstellungenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.filialenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.lizenzToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.JournalMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.datevToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.datevkonfigToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.authorisationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.logfileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.fiskalToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.dateienSendenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.dSFinVKDatenEmpfangenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.infoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.panel = new System.Windows.Forms.Panel();
			this.backGoundLayout = new System.Windows.Forms.TableLayoutPanel();
			this.Box4 = new System.Windows.Forms.GroupBox();
			this.Box3 = new System.Windows.Forms.GroupBox();
			this.Box2 = new System.Windows.Forms.GroupBox();
			this.Box1 = new System.Windows.Forms.GroupBox();
			this.Box5 = new System.Windows.Forms.GroupBox();
			this.Box6 = new System.Windows.Forms.GroupBox();
			this.copyRigth = new System.Windows.Forms.Label();
			this.RefreshButton = new System.Windows.Forms.Button();
			this.ShopLabel = new System.Windows.Forms.Label();
			this.DateLabel = new System.Windows.Forms.Label();
			this.TimeLabel = new System.Windows.Forms.Label();
			this.UserLabel = new System.Windows.Forms.Label();
			this.Time = new System.Windows.Forms.Label();
			this.menuStrip1.SuspendLayout();
			this.panel.SuspendLayout();
			this.backGoundLayout.SuspendLayout();
			this.SuspendLayout();
			// 
			// menuStrip1
			// 
			this.menuStrip1.BackColor = System.Drawing.SystemColors.ScrollBar;
			this.menuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.Auswahl,
			this.ShopsMenuItem,
			this.Datum,
			this.konfigurationToolStripMenuItem,
			this.JournalMenuItem,
			this.datevToolStripMenuItem,
			this.fiskalToolStripMenuItem,
			this.infoToolStripMenuItem});
			this.menuStrip1.Location = new System.Drawing.Point(0, 0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Padding = new System.Windows.Forms.Padding(5, 2, 0, 2);
			this.menuStrip1.Size = new System.Drawing.Size(1008, 29);
			this.menuStrip1.TabIndex = 1;
			this.menuStrip1.Text = "menuStrip1";
			// 
			// Auswahl
			// 
			this.Auswahl.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.reportsToolStripMenuItem,
			this.datevDashboardToolStripMenuItem,
			this.dSFinVKToolStripMenuItem});
			this.Auswahl.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Auswahl.Name = "Auswahl";
			this.Auswahl.Size = new System.Drawing.Size(98, 25);
			this.Auswahl.Text = "Dashboard";
			this.Auswahl.Click += new System.EventHandler(this.Auswahl_Click);
			// 
			// reportsToolStripMenuItem
			// 
			this.reportsToolStripMenuItem.Name = "reportsToolStripMenuItem";
			this.reportsToolStripMenuItem.Size = new System.Drawing.Size(146, 26);
			this.reportsToolStripMenuItem.Text = "Reports";
			// 
			// datevDashboardToolStripMenuItem
			// 
			this.datevDashboardToolStripMenuItem.Name = "datevDashboardToolStripMenuItem";
			this.datevDashboardToolStripMenuItem.Size = new System.Drawing.Size(146, 26);
			this.datevDashboardToolStripMenuItem.Text = "DATEV";
			this.datevDashboardToolStripMenuItem.Click += new System.EventHandler(this.datevDashboardToolStripMenuItem_Click);
			// 
			// dSFinVKToolStripMenuItem
			// 
			this.dSFinVKToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.übersichtToolStripMenuItem,
			this.unterlagenToolStripMenuItem});
			this.dSFinVKToolStripMenuItem.Name = "dSFinVKToolStripMenuItem";
			this.dSFinVKToolStripMenuItem.Size = new System.Drawing.Size(146, 26);
			this.dSFinVKToolStripMenuItem.Text = "DSFinV-K";
			// 
			// übersichtToolStripMenuItem
			// 
			this.übersichtToolStripMenuItem.Name = "übersichtToolStripMenuItem";
			this.übersichtToolStripMenuItem.Size = new System.Drawing.Size(157, 26);
			this.übersichtToolStripMenuItem.Text = "Übersicht";
			this.übersichtToolStripMenuItem.Click += new System.EventHandler(this.übersichtToolStripMenuItem_Click);
			// 
			// unterlagenToolStripMenuItem
			// 
			this.unterlagenToolStripMenuItem.Name = "unterlagenToolStripMenuItem";
			this.unterlagenToolStripMenuItem.Size = new System.Drawing.Size(157, 26);
			this.unterlagenToolStripMenuItem.Text = "Unterlagen";
			this.unterlagenToolStripMenuItem.Click += new System.EventHandler(this.unterlagenToolStripMenuItem_Click);
			// 
			// ShopsMenuItem
			// 
			this.ShopsMenuItem.Font = new System.Drawing.Font("Segoe UI", 12F);
			this.ShopsMenuItem.Name = "ShopsMenuItem";
			this.ShopsMenuItem.Size = new System.Drawing.Size(65, 25);
			this.ShopsMenuItem.Text = "Shops";
			this.ShopsMenuItem.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.ShopsMenuItem_ItemClicked);
			// 
			// Datum
			// 
			this.Datum.Font = new System.Drawing.Font("Segoe UI", 12F);
			this.Datum.Name = "Datum";
			this.Datum.Size = new System.Drawing.Size(69, 25);
			this.Datum.Text = "Datum";
			this.Datum.Click += new System.EventHandler(this.Datum_Click);
			// 
			// konfigurationToolStripMenuItem
			// 
			this.konfigurationToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.dashboardToolStripMenuItem,
			this.reportLayoutToolStripMenuItem,
			this.eMailClientToolStripMenuItem,
			this.batchConfigToolStripMenuItem,
			this.einstellungenToolStripMenuItem,
			this.filialenToolStripMenuItem,
			this.lizenzToolStripMenuItem});
			this.konfigurationToolStripMenuItem.Font = new System.Drawing.Font("Segoe UI", 12F);
			this.konfigurationToolStripMenuItem.Name = "konfigurationToolStripMenuItem";
			this.konfigurationToolStripMenuItem.Size = new System.Drawing.Size(117, 25);
			this.konfigurationToolStripMenuItem.Text = "Konfiguration";
			// 
			// dashboardToolStripMenuItem
			// 
			this.dashboardToolStripMenuItem.Name = "dashboardToolStripMenuItem";
			this.dashboardToolStripMenuItem.Size = new System.Drawing.Size(178, 26);
			this.dashboardToolStripMenuItem.Text = "Dashboard";
			this.dashboardToolStripMenuItem.Click += new System.EventHandler(this.dashboardToolStripMenuItem_Click);
			// 
			// reportLayoutToolStripMenuItem
			// 
			this.reportLayoutToolStripMenuItem.Name = "reportLayoutToolStripMenuItem";
			this.reportLayoutToolStripMenuItem.Size = new System.Drawing.Size(178, 26);
			this.reportLayoutToolStripMenuItem.Text = "Report Layout";
			this.reportLayoutToolStripMenuItem.Click += new System.EventHandler(this.reportLayoutToolStripMenuItem_Click);
			// 
			// eMailClientToolStripMenuItem
			// 
			this.eMailClientToolStripMenuItem.Name = "eMailClientToolStripMenuItem";
			this.eMailClientToolStripMenuItem.Size = new System.Drawing.Size(178, 26);
			this.eMailClientToolStripMenuItem.Text = "E-Mail Client";
			this.eMailClientToolStripMenuItem.Click += new System.EventHandler(this.eMailClientToolStripMenuItem_Click);
			// 
			// batchConfigToolStripMenuItem
			// 
			this.batchConfigToolStripMenuItem.Name = "batchConfigToolStripMenuItem";
			this.batchConfigToolStripMenuItem.Size = new System.Drawing.Size(178, 26);
			this.batchConfigToolStripMenuItem.Text = "Batch Report";
			this.batchConfigToolStripMenuItem.Click += new System.EventHandler(this.batchConfigToolStripMenuItem_Click);
			// 
			// einstellungenToolStripMenuItem
			// 
			this.einstellungenToolStripMenuItem.Name = "einstellungenToolStripMenuItem";
			this.einstellungenToolStripMenuItem.Size = new System.Drawing.Size(178, 26);
			this.einstellungenToolStripMenuItem.Text = "Einstellungen";
			this.einstellungenToolStripMenuItem.Click += new System.EventHandler(this.einstellungenToolStripMenuItem_Click);
			// 
			// filialenToolStripMenuItem
			// 
			this.filialenToolStripMenuItem.Name = "filialenToolStripMenuItem";
			this.filialenToolStripMenuItem.Size = new System.Drawing.Size(178, 26);
			this.filialenToolStripMenuItem.Text = "Filialen";
			this.filialenToolStripMenuItem.Click += new System.EventHandler(this.filialenToolStripMenuItem_Click);
			// 
			// lizenzToolStripMenuItem
			// 
			this.lizenzToolStripMenuItem.Name = "lizenzToolStripMenuItem";
			this.lizenzToolStripMenuItem.Size = new System.Drawing.Size(178, 26);
			this.lizenzToolStripMenuItem.Text = "Lizenz";
			this.lizenzToolStripMenuItem.Click += new System.EventHandler(this.lizenzToolStripMenuItem_Click);
			// 
			// JournalMenuItem
			// 
			this.JournalMenuItem.Font = new System.Drawing.Font("Segoe UI", 12F);
			this.JournalMenuItem.Name = "JournalMenuItem";
			this.JournalMenuItem.Size = new System.Drawing.Size(73, 25);
			this.JournalMenuItem.Text = "Journal";
			this.JournalMenuItem.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.JournalMenuItem_DropDownItemClicked);
			// 
			// datevToolStripMenuItem
			// 
			this.datevToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.datevkonfigToolStripMenuItem1,
			this.authorisationToolStripMenuItem,
			this.logfileToolStripMenuItem});
			this.datevToolStripMenuItem.Font = new System.Drawing.Font("Segoe UI", 12F);
			this.datevToolStripMenuItem.Name = "datevToolStripMenuItem";
			this.datevToolStripMenuItem.Size = new System.Drawing.Size(68, 25);
			this.datevToolStripMenuItem.Text = "DATEV";
			// 
			// datevkonfigToolStripMenuItem1
			// 
			this.datevkonfigToolStripMenuItem1.Name = "datevkonfigToolStripMenuItem1";
			this.datevkonfigToolStripMenuItem1.Size = new System.Drawing.Size(227, 26);
			this.datevkonfigToolStripMenuItem1.Text = "Konfiguration";
			this.datevkonfigToolStripMenuItem1.Click += new System.EventHandler(this.datevkonfigToolStripMenuItem_Click);
			// 
			// authorisationToolStripMenuItem
			// 
			this.authorisationToolStripMenuItem.Name = "authorisationToolStripMenuItem";
			this.authorisationToolStripMenuItem.Size = new System.Drawing.Size(227, 26);
			this.authorisationToolStripMenuItem.Text = "Mit DATEV verbinden";
			this.authorisationToolStripMenuItem.Click += new System.EventHandler(this.authorisationToolStripMenuItem_Click);
			// 
			// logfileToolStripMenuItem
			// 
			this.logfileToolStripMenuItem.Name = "logfileToolStripMenuItem";
			this.logfileToolStripMenuItem.Size = new System.Drawing.Size(227, 26);
			this.logfileToolStripMenuItem.Text = "Log Datei";
			this.logfileToolStripMenuItem.Click += new System.EventHandler(this.logfileToolStripMenuItem_Click);
			// 
			// fiskalToolStripMenuItem
			// 
			this.fiskalToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.dateienSendenToolStripMenuItem,
			this.dSFinVKDatenEmpfangenToolStripMenuItem});
			this.fiskalToolStripMenuItem.Font = new System.Drawing.Font("Segoe UI", 12F);
			this.fiskalToolStripMenuItem.Name = "fiskalToolStripMenuItem";
			this.fiskalToolStripMenuItem.Size = new System.Drawing.Size(61, 25);
			this.fiskalToolStripMenuItem.Text = "Fiskal";
			// 
			// dateienSendenToolStripMenuItem
			// 
			this.dateienSendenToolStripMenuItem.Name = "dateienSendenToolStripMenuItem";
			this.dateienSendenToolStripMenuItem.Size = new System.Drawing.Size(221, 26);
			this.dateienSendenToolStripMenuItem.Text = "Unterlagen senden";
			this.dateienSendenToolStripMenuItem.Click += new System.EventHandler(this.dateienSendenToolStripMenuItem_Click);
			// 
			// dSFinVKDatenEmpfangenToolStripMenuItem
			// 
			this.dSFinVKDatenEmpfangenToolStripMenuItem.Name = "dSFinVKDatenEmpfangenToolStripMenuItem";
			this.dSFinVKDatenEmpfangenToolStripMenuItem.Size = new System.Drawing.Size(221, 26);
			this.dSFinVKDatenEmpfangenToolStripMenuItem.Text = "Fiskaldaten erstellen";
			this.dSFinVKDatenEmpfangenToolStripMenuItem.Click += new System.EventHandler(this.dSFinVKDatenEmpfangenToolStripMenuItem_Click);
			// 
			// infoToolStripMenuItem
			// 
			this.infoToolStripMenuItem.Font = new System.Drawing.Font("Segoe UI", 12F);
			this.infoToolStripMenuItem.Name = "infoToolStripMenuItem";
			this.infoToolStripMenuItem.Size = new System.Drawing.Size(49, 25);
			this.infoToolStripMenuItem.Text = "Info";
			this.infoToolStripMenuItem.Click += new System.EventHandler(this.infoToolStripMenuItem_Click);
			// 
			// panel
			// 
			this.panel.AutoScroll = true;
			this.panel.AutoScrollMinSize = new System.Drawing.Size(1, 200);
			this.panel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panel.Controls.Add(this.backGoundLayout);
			this.panel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel.Location = new System.Drawing.Point(0, 29);
			this.panel.Name = "panel";
			this.panel.Size = new System.Drawing.Size(1008, 732);
			this.panel.TabIndex = 3;
			// 
			// backGoundLayout
			// 
			this.backGoundLayout.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.backGoundLayout.AutoScroll = true;
			this.backGoundLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.backGoundLayout.ColumnCount = 2;
			this.backGoundLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.backGoundLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.backGoundLayout.Controls.Add(this.Box4, 1, 1);
			this.backGoundLayout.Controls.Add(this.Box3, 0, 1);
			this.backGoundLayout.Controls.Add(this.Box2, 1, 0);
			this.backGoundLayout.Controls.Add(this.Box1, 0, 0);
			this.backGoundLayout.Controls.Add(this.Box5, 0, 2);
			this.backGoundLayout.Controls.Add(this.Box6, 1, 2);
			this.backGoundLayout.Controls.Add(this.copyRigth, 1, 3);
			this.backGoundLayout.Location = new System.Drawing.Point(4, 3);
			this.backGoundLayout.Name = "backGoundLayout";
			this.backGoundLayout.RowCount = 4;
			this.backGoundLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 31F));
			this.backGoundLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 31F));
			this.backGoundLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 31F));
			this.backGoundLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 7F));
			this.backGoundLayout.Size = new System.Drawing.Size(889, 726);
			this.backGoundLayout.TabIndex = 4;
			// 
			// Box4
			// 
			this.Box4.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.Box4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Box4.Location = new System.Drawing.Point(447, 228);
			this.Box4.Name = "Box4";
			this.Box4.Size = new System.Drawing.Size(439, 219);
			this.Box4.TabIndex = 3;
			this.Box4.TabStop = false;
			this.Box4.Text = "Monatsumsatz";
			// 
			// Box3
			// 
			this.Box3.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.Box3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Box3.Location = new System.Drawing.Point(3, 228);
			this.Box3.Name = "Box3";
			this.Box3.Size = new System.Drawing.Size(438, 219);
			this.Box3.TabIndex = 2;
			this.Box3.TabStop = false;
			this.Box3.Text = "Stundenumsatz";
			// 
			// Box2
			// 
			this.Box2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.Box2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Box2.BackColor = System.Drawing.SystemColors.Control;
			this.Box2.Location = new System.Drawing.Point(447, 3);
			this.Box2.Name = "Box2";
			this.Box2.Size = new System.Drawing.Size(439, 219);
			this.Box2.TabIndex = 1;
			this.Box2.TabStop = false;
			this.Box2.Text = "Monatsbericht";
			// 
			// Box1
			// 
			this.Box1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.Box1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Box1.Location = new System.Drawing.Point(3, 3);
			this.Box1.Name = "Box1";
			this.Box1.Size = new System.Drawing.Size(438, 219);
			this.Box1.TabIndex = 0;
			this.Box1.TabStop = false;
			this.Box1.Text = "Tagesbericht";
			// 
			// Box5
			// 
			this.Box5.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.Box5.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Box5.Location = new System.Drawing.Point(3, 453);
			this.Box5.Name = "Box5";
			this.Box5.Size = new System.Drawing.Size(438, 219);
			this.Box5.TabIndex = 6;
			this.Box5.TabStop = false;
			this.Box5.Text = "Warengruppen";
			// 
			// Box6
			// 
			this.Box6.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.Box6.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Box6.Location = new System.Drawing.Point(447, 453);
			this.Box6.Name = "Box6";
			this.Box6.Size = new System.Drawing.Size(439, 219);
			this.Box6.TabIndex = 7;
			this.Box6.TabStop = false;
			this.Box6.Text = "Funktionen";
			// 
			// copyRigth
			// 
			this.copyRigth.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.copyRigth.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.copyRigth.Location = new System.Drawing.Point(650, 687);
			this.copyRigth.Name = "copyRigth";
			this.copyRigth.Size = new System.Drawing.Size(236, 26);
			this.copyRigth.TabIndex = 9;
			this.copyRigth.Text = "©2022 - Northwind Labs";
			this.copyRigth.UseMnemonic = false;
			// 
			// RefreshButton
			// 
			this.RefreshButton.Location = new System.Drawing.Point(1330, 4);
			this.RefreshButton.Name = "RefreshButton";
			this.RefreshButton.Size = new System.Drawing.Size(75, 23);
			this.RefreshButton.TabIndex = 4;
			this.RefreshButton.Text = "Refresh";
			this.RefreshButton.UseVisualStyleBackColor = true;
			this.RefreshButton.Click += new System.EventHandler(this.RefreshButton_Click);
			// 
			// ShopLabel
			// 
			this.ShopLabel.AutoSize = true;
			this.ShopLabel.BackColor = System.Drawing.SystemColors.ScrollBar;
			this.ShopLabel.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ShopLabel.Location = new System.Drawing.Point(631, 4);
			this.ShopLabel.Name = "ShopLabel";
			this.ShopLabel.Size = new System.Drawing.Size(71, 20);
			this.ShopLabel.TabIndex = 5;
			this.ShopLabel.Text = "All Shops";
			// 
			// DateLabel
			// 
			this.DateLabel.AutoSize = true;
			this.DateLabel.BackColor = System.Drawing.SystemColors.ScrollBar;
			this.DateLabel.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.DateLabel.Location = new System.Drawing.Point(1495, 6);
			this.DateLabel.Name = "DateLabel";
			this.DateLabel.Size = new System.Drawing.Size(41, 20);
			this.DateLabel.TabIndex = 6;
			this.DateLabel.Text = "Date";
			this.DateLabel.DoubleClick += new System.EventHandler(this.DateLabel_DoubleClick);
			// 
			// TimeLabel
			// 
			this.TimeLabel.AutoSize = true;
			this.TimeLabel.BackColor = System.Drawing.SystemColors.ScrollBar;
			this.TimeLabel.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.TimeLabel.Location = new System.Drawing.Point(1622, 3);
			this.TimeLabel.Name = "TimeLabel";
			this.TimeLabel.Size = new System.Drawing.Size(42, 20);
			this.TimeLabel.TabIndex = 7;
			this.TimeLabel.Text = "Time";
			this.TimeLabel.DoubleClick += new System.EventHandler(this.TimeLabel_DoubleClick);
			// 
			// UserLabel
			// 
			this.UserLabel.AutoSize = true;
			this.UserLabel.BackColor = System.Drawing.SystemColors.ScrollBar;
			this.UserLabel.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.UserLabel.Location = new System.Drawing.Point(1054, 4);
			this.UserLabel.Name = "UserLabel";
			this.UserLabel.Size = new System.Drawing.Size(38, 20);
			this.UserLabel.TabIndex = 8;
			this.UserLabel.Text = "User";
			// 
			// Time
			// 
			this.Time.AutoSize = true;
			this.Time.Location = new System.Drawing.Point(1411, 9);
			this.Time.Name = "Time";
			this.Time.Size = new System.Drawing.Size(29, 13);
			this.Time.TabIndex = 9;
			this.Time.Text = "time";
			// 
			// Main
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.ClientSize = new System.Drawing.Size(1008, 761);
			this.Controls.Add(this.Time);
			this.Controls.Add(this.UserLabel);
			this.Controls.Add(this.TimeLabel);
			this.Controls.Add(this.DateLabel);
			this.Controls.Add(this.ShopLabel);
			this.Controls.Add(this.RefreshButton);
			this.Controls.Add(this.panel);
			this.Controls.Add(this.menuStrip1);
			this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MainMenuStrip = this.menuStrip1;
			this.Name = "Main";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "EltaRo easyReporter";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainWin_FormClosed);
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.panel.ResumeLayout(false);
			this.backGoundLayout.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.MenuStrip menuStrip1;
		private System.Windows.Forms.ToolStripMenuItem Auswahl;
		private System.Windows.Forms.Panel panel;
		private System.Windows.Forms.TableLayoutPanel backGoundLayout;
		private System.Windows.Forms.GroupBox Box4;
		private System.Windows.Forms.GroupBox Box3;
		private System.Windows.Forms.GroupBox Box2;
		private System.Windows.Forms.GroupBox Box1;
		private System.Windows.Forms.GroupBox Box5;
		private System.Windows.Forms.GroupBox Box6;
		private System.Windows.Forms.Label copyRigth;
		private System.Windows.Forms.ToolStripMenuItem ShopsMenuItem;
		private System.Windows.Forms.ToolStripMenuItem konfigurationToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem infoToolStripMenuItem;
		private System.Windows.Forms.Button RefreshButton;
		private System.Windows.Forms.Label ShopLabel;
		private System.Windows.Forms.Label DateLabel;
		private System.Windows.Forms.Label TimeLabel;
		private System.Windows.Forms.Label UserLabel;
		private System.Windows.Forms.ToolStripMenuItem Datum;
		private System.Windows.Forms.Label Time;
		private System.Windows.Forms.ToolStripMenuItem dashboardToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem batchConfigToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem eMailClientToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem reportLayoutToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem reportsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem JournalMenuItem;
		private System.Windows.Forms.ToolStripMenuItem einstellungenToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem filialenToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem lizenzToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem datevToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem datevDashboardToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem datevkonfigToolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem authorisationToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem logfileToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem fiskalToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem dateienSendenToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem dSFinVKDatenEmpfangenToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem dSFinVKToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem übersichtToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem unterlagenToolStripMenuItem;
	}
}
