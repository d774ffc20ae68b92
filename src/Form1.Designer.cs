namespace RedisSetup
{
    public partial class Form1
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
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
        private void InitializeComponent()
        {
            this.txtRedisPortNo = new System.Windows.Forms.TextBox();
            this.lblRedisPortNo = new System.Windows.Forms.Label();
            this.btnInstall = new System.Windows.Forms.Button();
            this.lblRedisHost = new System.Windows.Forms.Label();
            this.lblRedisHostName = new System.Windows.Forms.Label();
            this.btnClose = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtRedisPortNo
            // 
            this.txtRedisPortNo.Location = new System.Drawing.Point(74, 35);
            this.txtRedisPortNo.Name = "txtRedisPortNo";
            this.txtRedisPortNo.Size = new System.Drawing.Size(146, 20);
            this.txtRedisPortNo.TabIndex = 0;
            this.txtRedisPortNo.Text = "6379";
            this.txtRedisPortNo.Visible = false;
            // 
            // lblRedisPortNo
            // 
            this.lblRedisPortNo.AutoSize = true;
            this.lblRedisPortNo.Location = new System.Drawing.Point(3, 38);
            this.lblRedisPortNo.Name = "lblRedisPortNo";
            this.lblRedisPortNo.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lblRedisPortNo.Size = new System.Drawing.Size(49, 13);
            this.lblRedisPortNo.TabIndex = 1;
            this.lblRedisPortNo.Text = "Port No.:";
            this.lblRedisPortNo.Visible = false;
            // 
            // btnInstall
            // 
            this.btnInstall.Location = new System.Drawing.Point(94, 78);
            this.btnInstall.Name = "btnInstall";
            this.btnInstall.Size = new System.Drawing.Size(75, 23);
            this.btnInstall.TabIndex = 1;
            this.btnInstall.Text = "Install Redis";
            this.btnInstall.UseVisualStyleBackColor = true;
            this.btnInstall.Click += new System.EventHandler(this.btnInstall_Click);
            // 
            // lblRedisHost
            // 
            this.lblRedisHost.AutoSize = true;
            this.lblRedisHost.Location = new System.Drawing.Point(3, 14);
            this.lblRedisHost.Name = "lblRedisHost";
            this.lblRedisHost.Size = new System.Drawing.Size(62, 13);
            this.lblRedisHost.TabIndex = 3;
            this.lblRedisHost.Text = "Redis Host:";
            // 
            // lblRedisHostName
            // 
            this.lblRedisHostName.AutoSize = true;
            this.lblRedisHostName.Location = new System.Drawing.Point(71, 14);
            this.lblRedisHostName.Name = "lblRedisHostName";
            this.lblRedisHostName.Size = new System.Drawing.Size(58, 13);
            this.lblRedisHostName.TabIndex = 4;
            this.lblRedisHostName.Text = "Local Host";
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(175, 78);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 2;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.txtRedisPortNo);
            this.panel1.Controls.Add(this.lblRedisPortNo);
            this.panel1.Controls.Add(this.lblRedisHostName);
            this.panel1.Controls.Add(this.lblRedisHost);
            this.panel1.Location = new System.Drawing.Point(12, 12);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(238, 60);
            this.panel1.TabIndex = 7;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(264, 119);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnInstall);
            this.Controls.Add(this.btnClose);
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Redis Installation";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
