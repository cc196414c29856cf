namespace USBBL
{
    partial class FormUSBBL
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.buttonOpenHEX = new System.Windows.Forms.Button();
            this.buttonReloadHEX = new System.Windows.Forms.Button();
            this.buttonSaveHEX = new System.Windows.Forms.Button();
            this.buttonRead = new System.Windows.Forms.Button();
            this.buttonErase = new System.Windows.Forms.Button();
            this.buttonWrite = new System.Windows.Forms.Button();
            this.buttonExecute = new System.Windows.Forms.Button();
            this.checkBoxEEPROM = new System.Windows.Forms.CheckBox();
            this.checkBoxIDLocs = new System.Windows.Forms.CheckBox();
            this.checkBoxConfig = new System.Windows.Forms.CheckBox();
            this.textBoxMain = new System.Windows.Forms.TextBox();
            this.labelConnectionStatus = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.labelStatus = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // buttonOpenHEX
            // 
            this.buttonOpenHEX.Location = new System.Drawing.Point(12, 30);
            this.buttonOpenHEX.Name = "buttonOpenHEX";
            this.buttonOpenHEX.Size = new System.Drawing.Size(75, 23);
            this.buttonOpenHEX.TabIndex = 0;
            this.buttonOpenHEX.Text = "Open HEX";
            this.buttonOpenHEX.UseVisualStyleBackColor = true;
            this.buttonOpenHEX.Click += new System.EventHandler(this.buttonOpenHEX_Click);
            // 
            // buttonReloadHEX
            // 
            this.buttonReloadHEX.Location = new System.Drawing.Point(93, 30);
            this.buttonReloadHEX.Name = "buttonReloadHEX";
            this.buttonReloadHEX.Size = new System.Drawing.Size(75, 23);
            this.buttonReloadHEX.TabIndex = 1;
            this.buttonReloadHEX.Text = "Reload HEX";
            this.buttonReloadHEX.UseVisualStyleBackColor = true;
            this.buttonReloadHEX.Click += new System.EventHandler(this.buttonReloadHEX_Click);
            // 
            // buttonSaveHEX
            // 
            this.buttonSaveHEX.Location = new System.Drawing.Point(174, 30);
            this.buttonSaveHEX.Name = "buttonSaveHEX";
            this.buttonSaveHEX.Size = new System.Drawing.Size(75, 23);
            this.buttonSaveHEX.TabIndex = 2;
            this.buttonSaveHEX.Text = "Save HEX";
            this.buttonSaveHEX.UseVisualStyleBackColor = true;
            this.buttonSaveHEX.Click += new System.EventHandler(this.buttonSaveHEX_Click);
            // 
            // buttonRead
            // 
            this.buttonRead.Enabled = false;
            this.buttonRead.Location = new System.Drawing.Point(12, 59);
            this.buttonRead.Name = "buttonRead";
            this.buttonRead.Size = new System.Drawing.Size(75, 23);
            this.buttonRead.TabIndex = 3;
            this.buttonRead.Text = "Read";
            this.buttonRead.UseVisualStyleBackColor = true;
            this.buttonRead.Click += new System.EventHandler(this.buttonRead_Click);
            // 
            // buttonErase
            // 
            this.buttonErase.Enabled = false;
            this.buttonErase.Location = new System.Drawing.Point(93, 59);
            this.buttonErase.Name = "buttonErase";
            this.buttonErase.Size = new System.Drawing.Size(75, 23);
            this.buttonErase.TabIndex = 4;
            this.buttonErase.Text = "Erase";
            this.buttonErase.UseVisualStyleBackColor = true;
            this.buttonErase.Click += new System.EventHandler(this.buttonErase_Click);
            // 
            // buttonWrite
            // 
            this.buttonWrite.Enabled = false;
            this.buttonWrite.Location = new System.Drawing.Point(174, 59);
            this.buttonWrite.Name = "buttonWrite";
            this.buttonWrite.Size = new System.Drawing.Size(75, 23);
            this.buttonWrite.TabIndex = 5;
            this.buttonWrite.Text = "Write";
            this.buttonWrite.UseVisualStyleBackColor = true;
            this.buttonWrite.Click += new System.EventHandler(this.buttonWrite_Click);
            // 
            // buttonExecute
            // 
            this.buttonExecute.Enabled = false;
            this.buttonExecute.Location = new System.Drawing.Point(255, 59);
            this.buttonExecute.Name = "buttonExecute";
            this.buttonExecute.Size = new System.Drawing.Size(75, 23);
            this.buttonExecute.TabIndex = 6;
            this.buttonExecute.Text = "Execute";
            this.buttonExecute.UseVisualStyleBackColor = true;
            this.buttonExecute.Click += new System.EventHandler(this.buttonExecute_Click);
            // 
            // checkBoxEEPROM
            // 
            this.checkBoxEEPROM.AutoSize = true;
            this.checkBoxEEPROM.Location = new System.Drawing.Point(338, 12);
            this.checkBoxEEPROM.Name = "checkBoxEEPROM";
            this.checkBoxEEPROM.Size = new System.Drawing.Size(72, 17);
            this.checkBoxEEPROM.TabIndex = 7;
            this.checkBoxEEPROM.Text = "EEPROM";
            this.checkBoxEEPROM.UseVisualStyleBackColor = true;
            // 
            // checkBoxIDLocs
            // 
            this.checkBoxIDLocs.AutoSize = true;
            this.checkBoxIDLocs.Location = new System.Drawing.Point(338, 35);
            this.checkBoxIDLocs.Name = "checkBoxIDLocs";
            this.checkBoxIDLocs.Size = new System.Drawing.Size(37, 17);
            this.checkBoxIDLocs.TabIndex = 8;
            this.checkBoxIDLocs.Text = "ID";
            this.checkBoxIDLocs.UseVisualStyleBackColor = true;
            // 
            // checkBoxConfig
            // 
            this.checkBoxConfig.AutoSize = true;
            this.checkBoxConfig.Location = new System.Drawing.Point(338, 58);
            this.checkBoxConfig.Name = "checkBoxConfig";
            this.checkBoxConfig.Size = new System.Drawing.Size(56, 17);
            this.checkBoxConfig.TabIndex = 9;
            this.checkBoxConfig.Text = "Config";
            this.checkBoxConfig.UseVisualStyleBackColor = true;
            // 
            // textBoxMain
            // 
            this.textBoxMain.Font = new System.Drawing.Font("Lucida Console", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxMain.Location = new System.Drawing.Point(12, 89);
            this.textBoxMain.Multiline = true;
            this.textBoxMain.Name = "textBoxMain";
            this.textBoxMain.ReadOnly = true;
            this.textBoxMain.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxMain.Size = new System.Drawing.Size(398, 383);
            this.textBoxMain.TabIndex = 10;
            // 
            // labelConnectionStatus
            // 
            this.labelConnectionStatus.AutoSize = true;
            this.labelConnectionStatus.Location = new System.Drawing.Point(12, 9);
            this.labelConnectionStatus.Name = "labelConnectionStatus";
            this.labelConnectionStatus.Size = new System.Drawing.Size(86, 13);
            this.labelConnectionStatus.TabIndex = 11;
            this.labelConnectionStatus.Text = "No PIC detected";
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // labelStatus
            // 
            this.labelStatus.AutoSize = true;
            this.labelStatus.Location = new System.Drawing.Point(174, 8);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(24, 13);
            this.labelStatus.TabIndex = 12;
            this.labelStatus.Text = "Idle";
            // 
            // FormUSBBL
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(422, 485);
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.labelConnectionStatus);
            this.Controls.Add(this.textBoxMain);
            this.Controls.Add(this.checkBoxConfig);
            this.Controls.Add(this.checkBoxIDLocs);
            this.Controls.Add(this.checkBoxEEPROM);
            this.Controls.Add(this.buttonExecute);
            this.Controls.Add(this.buttonWrite);
            this.Controls.Add(this.buttonErase);
            this.Controls.Add(this.buttonRead);
            this.Controls.Add(this.buttonSaveHEX);
            this.Controls.Add(this.buttonReloadHEX);
            this.Controls.Add(this.buttonOpenHEX);
            this.Name = "FormUSBBL";
            this.Text = "USB Bootloader";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Button buttonOpenHEX;
        private System.Windows.Forms.Button buttonReloadHEX;
        private System.Windows.Forms.Button buttonSaveHEX;
        private System.Windows.Forms.Button buttonRead;
        private System.Windows.Forms.Button buttonErase;
        private System.Windows.Forms.Button buttonWrite;
        private System.Windows.Forms.Button buttonExecute;
        private System.Windows.Forms.CheckBox checkBoxEEPROM;
        private System.Windows.Forms.CheckBox checkBoxIDLocs;
        private System.Windows.Forms.CheckBox checkBoxConfig;
        private System.Windows.Forms.TextBox textBoxMain;
        private System.Windows.Forms.Label labelConnectionStatus;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Label labelStatus;
    }
}
