namespace CloudReporter.Views
{
    partial class SignOn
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SignOn));
            this.MailBox = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.Password = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.SignOnButton = new System.Windows.Forms.Button();
            this.PasswordReset = new System.Windows.Forms.Label();
            this.breakLabel = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // MailBox
            // 
            this.MailBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.MailBox.Font = new System.Drawing.Font("Arial", 20F);
            this.MailBox.Location = new System.Drawing.Point(5, 19);
            this.MailBox.Name = "MailBox";
            this.MailBox.Size = new System.Drawing.Size(476, 31);
            this.MailBox.TabIndex = 0;
            this.MailBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MailBox_KeyDown);
            this.MailBox.Leave += new System.EventHandler(this.MailBoxLeave);
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.SystemColors.Window;
            this.groupBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.groupBox1.Controls.Add(this.MailBox);
            this.groupBox1.ForeColor = System.Drawing.SystemColors.InfoText;
            this.groupBox1.Location = new System.Drawing.Point(78, 79);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(505, 62);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "E-Mail";
            // 
            // groupBox2
            // 
            this.groupBox2.BackColor = System.Drawing.SystemColors.Window;
            this.groupBox2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.groupBox2.Controls.Add(this.Password);
            this.groupBox2.ForeColor = System.Drawing.SystemColors.InfoText;
            this.groupBox2.Location = new System.Drawing.Point(78, 166);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(505, 62);
            this.groupBox2.TabIndex = 2;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Password";
            // 
            // Password
            // 
            this.Password.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.Password.Font = new System.Drawing.Font("Arial", 20F);
            this.Password.Location = new System.Drawing.Point(5, 19);
            this.Password.Name = "Password";
            this.Password.Size = new System.Drawing.Size(476, 31);
            this.Password.TabIndex = 0;
            this.Password.UseSystemPasswordChar = true;
            this.Password.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Password_KeyDown);
            this.Password.Leave += new System.EventHandler(this.PasswordLeave);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Arial", 20F);
            this.label1.ForeColor = System.Drawing.SystemColors.InfoText;
            this.label1.Location = new System.Drawing.Point(78, 30);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(338, 32);
            this.label1.TabIndex = 3;
            this.label1.Text = "EltaRo Cloud  Reporter";
            // 
            // SignOnButton
            // 
            this.SignOnButton.BackColor = System.Drawing.SystemColors.MenuHighlight;
            this.SignOnButton.Font = new System.Drawing.Font("Arial", 18F);
            this.SignOnButton.Location = new System.Drawing.Point(78, 262);
            this.SignOnButton.Name = "SignOnButton";
            this.SignOnButton.Size = new System.Drawing.Size(505, 53);
            this.SignOnButton.TabIndex = 4;
            this.SignOnButton.Text = "Sign On";
            this.SignOnButton.UseVisualStyleBackColor = false;
            this.SignOnButton.Click += new System.EventHandler(this.SignOnButton_Click);
            // 
            // PasswordReset
            // 
            this.PasswordReset.AutoSize = true;
            this.PasswordReset.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.PasswordReset.Location = new System.Drawing.Point(576, 328);
            this.PasswordReset.Name = "PasswordReset";
            this.PasswordReset.Size = new System.Drawing.Size(84, 13);
            this.PasswordReset.TabIndex = 5;
            this.PasswordReset.Text = "Password Reset";
            this.PasswordReset.Click += new System.EventHandler(this.PasswordReset_Click);
            // 
            // breakLabel
            // 
            this.breakLabel.AutoSize = true;
            this.breakLabel.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.breakLabel.Location = new System.Drawing.Point(12, 328);
            this.breakLabel.Name = "breakLabel";
            this.breakLabel.Size = new System.Drawing.Size(47, 13);
            this.breakLabel.TabIndex = 6;
            this.breakLabel.Text = "Abbruch";
            this.breakLabel.Click += new System.EventHandler(this.breakLabel_Click);
            // 
            // SignOn
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Menu;
            this.ClientSize = new System.Drawing.Size(681, 357);
            this.Controls.Add(this.breakLabel);
            this.Controls.Add(this.PasswordReset);
            this.Controls.Add(this.SignOnButton);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.ForeColor = System.Drawing.SystemColors.Window;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "SignOn";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "EltaRo Cloud Sign On";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.SignOn_FormClosed);
            this.Load += new System.EventHandler(this.SignOn_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox MailBox;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TextBox Password;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button SignOnButton;
        private System.Windows.Forms.Label PasswordReset;
        private System.Windows.Forms.Label breakLabel;
    }
}
