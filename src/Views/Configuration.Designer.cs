namespace CloudReporter.Views
{
    /// <summary>
    /// configuration of reporting fields
    /// </summary>
    partial class Configuration
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label boxLabel1;
        private System.Windows.Forms.ComboBox reportBox1;
        private System.Windows.Forms.ComboBox reportBox3;
        private System.Windows.Forms.Label boxLabel3;
        private System.Windows.Forms.ComboBox reportBox5;
        private System.Windows.Forms.Label boxLabel5;
        private System.Windows.Forms.ComboBox reportBox2;
        private System.Windows.Forms.Label boxLabel2;
        private System.Windows.Forms.ComboBox reportBox4;
        private System.Windows.Forms.Label boxLabel4;
        private System.Windows.Forms.ComboBox reportBox6;
        private System.Windows.Forms.Label boxLabel6;
        private System.Windows.Forms.Button oKButton;
        private System.Windows.Forms.ComboBox languageBox;
        private System.Windows.Forms.Label languageLabel;
        private System.Windows.Forms.RadioButton radioButton6;
        private System.Windows.Forms.RadioButton radioButton4;
        private System.Windows.Forms.RadioButton radioButton2;
        private System.Windows.Forms.GroupBox groupBox1;

#pragma warning disable

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// initialize all components
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Configuration));
            this.boxLabel1 = new System.Windows.Forms.Label();
            this.reportBox1 = new System.Windows.Forms.ComboBox();
            this.reportBox3 = new System.Windows.Forms.ComboBox();
            this.boxLabel3 = new System.Windows.Forms.Label();
            this.reportBox5 = new System.Windows.Forms.ComboBox();
            this.boxLabel5 = new System.Windows.Forms.Label();
            this.reportBox2 = new System.Windows.Forms.ComboBox();
            this.boxLabel2 = new System.Windows.Forms.Label();
            this.reportBox4 = new System.Windows.Forms.ComboBox();
            this.boxLabel4 = new System.Windows.Forms.Label();
            this.reportBox6 = new System.Windows.Forms.ComboBox();
            this.boxLabel6 = new System.Windows.Forms.Label();
            this.oKButton = new System.Windows.Forms.Button();
            this.languageBox = new System.Windows.Forms.ComboBox();
            this.languageLabel = new System.Windows.Forms.Label();
            this.radioButton6 = new System.Windows.Forms.RadioButton();
            this.radioButton4 = new System.Windows.Forms.RadioButton();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            //
            // boxLabel1
            //
            this.boxLabel1.AutoSize = true;
            this.boxLabel1.Location = new System.Drawing.Point(34, 73);
            this.boxLabel1.Name = "boxLabel1";
            this.boxLabel1.Size = new System.Drawing.Size(91, 13);
            this.boxLabel1.TabIndex = 0;
            this.boxLabel1.Text = "Berichtsanzeige 1";
            //
            // reportBox1
            //
            this.reportBox1.FormattingEnabled = true;
            this.reportBox1.Location = new System.Drawing.Point(129, 70);
            this.reportBox1.Name = "reportBox1";
            this.reportBox1.Size = new System.Drawing.Size(212, 21);
            this.reportBox1.TabIndex = 1;
            //
            // reportBox3
            //
            this.reportBox3.FormattingEnabled = true;
            this.reportBox3.Location = new System.Drawing.Point(129, 110);
            this.reportBox3.Name = "reportBox3";
            this.reportBox3.Size = new System.Drawing.Size(212, 21);
            this.reportBox3.TabIndex = 3;
            //
            // boxLabel3
            //
            this.boxLabel3.AutoSize = true;
            this.boxLabel3.Location = new System.Drawing.Point(34, 113);
            this.boxLabel3.Name = "boxLabel3";
            this.boxLabel3.Size = new System.Drawing.Size(91, 13);
            this.boxLabel3.TabIndex = 2;
            this.boxLabel3.Text = "Berichtsanzeige 3";
            //
            // reportBox5
            //
            this.reportBox5.FormattingEnabled = true;
            this.reportBox5.Location = new System.Drawing.Point(129, 153);
            this.reportBox5.Name = "reportBox5";
            this.reportBox5.Size = new System.Drawing.Size(212, 21);
            this.reportBox5.TabIndex = 5;
            //
            // boxLabel5
            //
            this.boxLabel5.AutoSize = true;
            this.boxLabel5.Location = new System.Drawing.Point(34, 156);
            this.boxLabel5.Name = "boxLabel5";
            this.boxLabel5.Size = new System.Drawing.Size(91, 13);
            this.boxLabel5.TabIndex = 4;
            this.boxLabel5.Text = "Berichtsanzeige 5";
            //
            // reportBox2
            //
            this.reportBox2.FormattingEnabled = true;
            this.reportBox2.Location = new System.Drawing.Point(442, 70);
            this.reportBox2.Name = "reportBox2";
            this.reportBox2.Size = new System.Drawing.Size(212, 21);
            this.reportBox2.TabIndex = 9;
            //
            // boxLabel2
            //
            this.boxLabel2.AutoSize = true;
            this.boxLabel2.Location = new System.Drawing.Point(347, 73);
            this.boxLabel2.Name = "boxLabel2";
            this.boxLabel2.Size = new System.Drawing.Size(91, 13);
            this.boxLabel2.TabIndex = 8;
            this.boxLabel2.Text = "Berichtsanzeige 2";
            //
            // reportBox4
            //
            this.reportBox4.FormattingEnabled = true;
            this.reportBox4.Location = new System.Drawing.Point(442, 110);
            this.reportBox4.Name = "reportBox4";
            this.reportBox4.Size = new System.Drawing.Size(212, 21);
            this.reportBox4.TabIndex = 11;
            //
            // boxLabel4
            //
            this.boxLabel4.AutoSize = true;
            this.boxLabel4.Location = new System.Drawing.Point(347, 113);
            this.boxLabel4.Name = "boxLabel4";
            this.boxLabel4.Size = new System.Drawing.Size(91, 13);
            this.boxLabel4.TabIndex = 10;
            this.boxLabel4.Text = "Berichtsanzeige 4";
            //
            // reportBox6
            //
            this.reportBox6.FormattingEnabled = true;
            this.reportBox6.Location = new System.Drawing.Point(442, 153);
            this.reportBox6.Name = "reportBox6";
            this.reportBox6.Size = new System.Drawing.Size(212, 21);
            this.reportBox6.TabIndex = 13;
            //
            // boxLabel6
            //
            this.boxLabel6.AutoSize = true;
            this.boxLabel6.Location = new System.Drawing.Point(347, 156);
            this.boxLabel6.Name = "boxLabel6";
            this.boxLabel6.Size = new System.Drawing.Size(91, 13);
            this.boxLabel6.TabIndex = 12;
            this.boxLabel6.Text = "Berichtsanzeige 6";
            //
            // oKButton
            //
            this.oKButton.Location = new System.Drawing.Point(37, 197);
            this.oKButton.Name = "oKButton";
            this.oKButton.Size = new System.Drawing.Size(617, 50);
            this.oKButton.TabIndex = 16;
            this.oKButton.Text = "OK";
            this.oKButton.UseVisualStyleBackColor = true;
            this.oKButton.Click += new System.EventHandler(this.OKButton_Click);
            //
            // languageBox
            //
            this.languageBox.FormattingEnabled = true;
            this.languageBox.Location = new System.Drawing.Point(129, 30);
            this.languageBox.Name = "languageBox";
            this.languageBox.Size = new System.Drawing.Size(121, 21);
            this.languageBox.TabIndex = 18;
            //
            // languageLabel
            //
            this.languageLabel.AutoSize = true;
            this.languageLabel.Location = new System.Drawing.Point(34, 33);
            this.languageLabel.Name = "languageLabel";
            this.languageLabel.Size = new System.Drawing.Size(47, 13);
            this.languageLabel.TabIndex = 17;
            this.languageLabel.Text = "Sprache";
            //
            // radioButton6
            //
            this.radioButton6.AutoSize = true;
            this.radioButton6.Location = new System.Drawing.Point(22, 19);
            this.radioButton6.Name = "radioButton6";
            this.radioButton6.Size = new System.Drawing.Size(63, 17);
            this.radioButton6.TabIndex = 19;
            this.radioButton6.TabStop = true;
            this.radioButton6.Text = "6 Felder";
            this.radioButton6.UseVisualStyleBackColor = true;
            this.radioButton6.CheckedChanged += new System.EventHandler(this.radioButton6_CheckedChanged);
            //
            // radioButton4
            //
            this.radioButton4.AutoSize = true;
            this.radioButton4.Location = new System.Drawing.Point(131, 19);
            this.radioButton4.Name = "radioButton4";
            this.radioButton4.Size = new System.Drawing.Size(63, 17);
            this.radioButton4.TabIndex = 20;
            this.radioButton4.TabStop = true;
            this.radioButton4.Text = "4 Felder";
            this.radioButton4.UseVisualStyleBackColor = true;
            this.radioButton4.CheckedChanged += new System.EventHandler(this.radioButton4_CheckedChanged);
            //
            // radioButton2
            //
            this.radioButton2.AutoSize = true;
            this.radioButton2.Location = new System.Drawing.Point(255, 19);
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.Size = new System.Drawing.Size(63, 17);
            this.radioButton2.TabIndex = 21;
            this.radioButton2.TabStop = true;
            this.radioButton2.Text = "2 Felder";
            this.radioButton2.UseVisualStyleBackColor = true;
            this.radioButton2.CheckedChanged += new System.EventHandler(this.radioButton2_CheckedChanged);
            //
            // groupBox1
            //
            this.groupBox1.Controls.Add(this.radioButton6);
            this.groupBox1.Controls.Add(this.radioButton2);
            this.groupBox1.Controls.Add(this.radioButton4);
            this.groupBox1.Location = new System.Drawing.Point(284, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(370, 50);
            this.groupBox1.TabIndex = 22;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Berichtsanzeige";
            //
            // Configuration
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(690, 272);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.languageBox);
            this.Controls.Add(this.languageLabel);
            this.Controls.Add(this.oKButton);
            this.Controls.Add(this.reportBox6);
            this.Controls.Add(this.boxLabel6);
            this.Controls.Add(this.reportBox4);
            this.Controls.Add(this.boxLabel4);
            this.Controls.Add(this.reportBox2);
            this.Controls.Add(this.boxLabel2);
            this.Controls.Add(this.reportBox5);
            this.Controls.Add(this.boxLabel5);
            this.Controls.Add(this.reportBox3);
            this.Controls.Add(this.boxLabel3);
            this.Controls.Add(this.reportBox1);
            this.Controls.Add(this.boxLabel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Configuration";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Configuration";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

#pragma warning restore
}
