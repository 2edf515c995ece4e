using System.Drawing;
using CloudReporter.Language;

namespace CloudReporter.Views
{
    partial class ShopPGM
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShopPGM));
            this.tillComboBox = new System.Windows.Forms.ComboBox();
            this.ipEntryBox = new System.Windows.Forms.TextBox();
            this.tillGroupBox = new System.Windows.Forms.GroupBox();
            this.tillNameLabel = new System.Windows.Forms.Label();
            this.tillNameTextBox = new System.Windows.Forms.TextBox();
            this.keyIDTextBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.okButton = new System.Windows.Forms.Button();
            this.checkedListBox = new System.Windows.Forms.CheckedListBox();
            this.label3 = new System.Windows.Forms.Label();
            this.tillGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // tillComboBox
            // 
            this.tillComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tillComboBox.FormattingEnabled = true;
            this.tillComboBox.Items.AddRange(new object[] {
            "Kasse 1"});
            this.tillComboBox.Location = new System.Drawing.Point(23, 12);
            this.tillComboBox.Name = "tillComboBox";
            this.tillComboBox.Size = new System.Drawing.Size(121, 21);
            this.tillComboBox.TabIndex = 0;
            // 
            // ipEntryBox
            // 
            this.ipEntryBox.Location = new System.Drawing.Point(143, 48);
            this.ipEntryBox.Name = "ipEntryBox";
            this.ipEntryBox.Size = new System.Drawing.Size(100, 20);
            this.ipEntryBox.TabIndex = 2;
            this.ipEntryBox.Validating += new System.ComponentModel.CancelEventHandler(this.ipEntryBox_Validating);
            // 
            // tillGroupBox
            // 
            this.tillGroupBox.Controls.Add(this.label3);
            this.tillGroupBox.Controls.Add(this.checkedListBox);
            this.tillGroupBox.Controls.Add(this.tillNameLabel);
            this.tillGroupBox.Controls.Add(this.tillNameTextBox);
            this.tillGroupBox.Controls.Add(this.keyIDTextBox);
            this.tillGroupBox.Controls.Add(this.label2);
            this.tillGroupBox.Controls.Add(this.label1);
            this.tillGroupBox.Controls.Add(this.ipEntryBox);
            this.tillGroupBox.Location = new System.Drawing.Point(23, 41);
            this.tillGroupBox.Name = "tillGroupBox";
            this.tillGroupBox.Size = new System.Drawing.Size(272, 194);
            this.tillGroupBox.TabIndex = 3;
            this.tillGroupBox.TabStop = false;
            this.tillGroupBox.Text = "Kasse 1";
            // 
            // tillNameLabel
            // 
            this.tillNameLabel.AutoSize = true;
            this.tillNameLabel.Location = new System.Drawing.Point(28, 25);
            this.tillNameLabel.Name = "tillNameLabel";
            this.tillNameLabel.Size = new System.Drawing.Size(73, 13);
            this.tillNameLabel.TabIndex = 7;
            this.tillNameLabel.Text = "Kassen Name";
            // 
            // tillNameTextBox
            // 
            this.tillNameTextBox.Location = new System.Drawing.Point(143, 22);
            this.tillNameTextBox.Name = "tillNameTextBox";
            this.tillNameTextBox.Size = new System.Drawing.Size(100, 20);
            this.tillNameTextBox.TabIndex = 6;
            this.tillNameTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.tillNameTextBox_Validating);
            // 
            // keyIDTextBox
            // 
            this.keyIDTextBox.Location = new System.Drawing.Point(143, 78);
            this.keyIDTextBox.Name = "keyIDTextBox";
            this.keyIDTextBox.Size = new System.Drawing.Size(100, 20);
            this.keyIDTextBox.TabIndex = 5;
            this.keyIDTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.keyIDTextBox_Validating);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(28, 81);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(94, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "ID der Taste #411";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(28, 51);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(58, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "IP Adresse";
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(23, 241);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(272, 40);
            this.okButton.TabIndex = 4;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // checkedListBox
            // 
            this.checkedListBox.FormattingEnabled = true;
            this.checkedListBox.Items.AddRange(new object[] {
            "Sonntag",
            "Montag",
            "Dienstag",
            "Mittwoch",
            "Donnerstag",
            "Freitag",
            "Samstag"});
            this.checkedListBox.Location = new System.Drawing.Point(143, 113);
            this.checkedListBox.Name = "checkedListBox";
            this.checkedListBox.Size = new System.Drawing.Size(120, 64);
            this.checkedListBox.TabIndex = 8;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(31, 113);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(76, 13);
            this.label3.TabIndex = 9;
            this.label3.Text = "Kein Abruf am:";
            // 
            // ShopPGM
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(320, 293);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.tillGroupBox);
            this.Controls.Add(this.tillComboBox);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ShopPGM";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Kassen Anlage";
            this.Load += new System.EventHandler(this.ShopPGM_Load);
            this.tillGroupBox.ResumeLayout(false);
            this.tillGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.ComboBox tillComboBox;
        private System.Windows.Forms.TextBox ipEntryBox;
        private System.Windows.Forms.GroupBox tillGroupBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox keyIDTextBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Label tillNameLabel;
        private System.Windows.Forms.TextBox tillNameTextBox;
        private System.Windows.Forms.CheckedListBox checkedListBox;
        private System.Windows.Forms.Label label3;
    }
}
