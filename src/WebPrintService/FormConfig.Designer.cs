namespace WebPrintService
{
    partial class FormConfig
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
            this.components = new System.ComponentModel.Container();
            this.checkBoxNotifyIcon = new System.Windows.Forms.CheckBox();
            this.checkBoxCompatibleMode = new System.Windows.Forms.CheckBox();
            this.checkBoxRunWhenStart = new System.Windows.Forms.CheckBox();
            this.checkBoxManualPrint = new System.Windows.Forms.CheckBox();
            this.labelPrinterName = new System.Windows.Forms.Label();
            this.comboBoxPrinterName = new System.Windows.Forms.ComboBox();
            this.labelOfficeTemplateUrl = new System.Windows.Forms.Label();
            this.textBoxOfficeTemplateUrl = new System.Windows.Forms.TextBox();
            this.labelPort = new System.Windows.Forms.Label();
            this.numericUpDownPort = new System.Windows.Forms.NumericUpDown();
            this.labelTimeout = new System.Windows.Forms.Label();
            this.numericUpDownTimeout = new System.Windows.Forms.NumericUpDown();
            this.buttonSave = new System.Windows.Forms.Button();
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemExit = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTimeout)).BeginInit();
            this.SuspendLayout();
            // 
            // checkBoxNotifyIcon
            // 
            this.checkBoxNotifyIcon.AutoSize = true;
            this.checkBoxNotifyIcon.Location = new System.Drawing.Point(12, 12);
            this.checkBoxNotifyIcon.Name = "checkBoxNotifyIcon";
            this.checkBoxNotifyIcon.TabIndex = 0;
            this.checkBoxNotifyIcon.Text = "显示托盘图标";
            this.checkBoxNotifyIcon.UseVisualStyleBackColor = true;
            // 
            // checkBoxCompatibleMode
            // 
            this.checkBoxCompatibleMode.AutoSize = true;
            this.checkBoxCompatibleMode.Location = new System.Drawing.Point(12, 40);
            this.checkBoxCompatibleMode.Name = "checkBoxCompatibleMode";
            this.checkBoxCompatibleMode.TabIndex = 1;
            this.checkBoxCompatibleMode.Text = "兼容模式（另存为 .doc/.xls，由系统打印）";
            this.checkBoxCompatibleMode.UseVisualStyleBackColor = true;
            // 
            // checkBoxRunWhenStart
            // 
            this.checkBoxRunWhenStart.AutoSize = true;
            this.checkBoxRunWhenStart.Location = new System.Drawing.Point(12, 68);
            this.checkBoxRunWhenStart.Name = "checkBoxRunWhenStart";
            this.checkBoxRunWhenStart.TabIndex = 2;
            this.checkBoxRunWhenStart.Text = "开机时自动启动";
            this.checkBoxRunWhenStart.UseVisualStyleBackColor = true;
            // 
            // checkBoxManualPrint
            // 
            this.checkBoxManualPrint.AutoSize = true;
            this.checkBoxManualPrint.Location = new System.Drawing.Point(12, 96);
            this.checkBoxManualPrint.Name = "checkBoxManualPrint";
            this.checkBoxManualPrint.TabIndex = 3;
            this.checkBoxManualPrint.Text = "手动打印（先显示打印预览）";
            this.checkBoxManualPrint.UseVisualStyleBackColor = true;
            // 
            // labelPrinterName
            // 
            this.labelPrinterName.AutoSize = true;
            this.labelPrinterName.Location = new System.Drawing.Point(12, 135);
            this.labelPrinterName.Name = "labelPrinterName";
            this.labelPrinterName.TabIndex = 4;
            this.labelPrinterName.Text = "打印机：";
            // 
            // comboBoxPrinterName
            // 
            this.comboBoxPrinterName.Location = new System.Drawing.Point(110, 132);
            this.comboBoxPrinterName.Name = "comboBoxPrinterName";
            this.comboBoxPrinterName.Size = new System.Drawing.Size(300, 25);
            this.comboBoxPrinterName.TabIndex = 5;
            // 
            // labelOfficeTemplateUrl
            // 
            this.labelOfficeTemplateUrl.AutoSize = true;
            this.labelOfficeTemplateUrl.Location = new System.Drawing.Point(12, 169);
            this.labelOfficeTemplateUrl.Name = "labelOfficeTemplateUrl";
            this.labelOfficeTemplateUrl.TabIndex = 6;
            this.labelOfficeTemplateUrl.Text = "模板地址：";
            // 
            // textBoxOfficeTemplateUrl
            // 
            this.textBoxOfficeTemplateUrl.Location = new System.Drawing.Point(110, 166);
            this.textBoxOfficeTemplateUrl.Name = "textBoxOfficeTemplateUrl";
            this.textBoxOfficeTemplateUrl.Size = new System.Drawing.Size(300, 25);
            this.textBoxOfficeTemplateUrl.TabIndex = 7;
            // 
            // labelPort
            // 
            this.labelPort.AutoSize = true;
            this.labelPort.Location = new System.Drawing.Point(12, 203);
            this.labelPort.Name = "labelPort";
            this.labelPort.TabIndex = 8;
            this.labelPort.Text = "端口：";
            // 
            // numericUpDownPort
            // 
            this.numericUpDownPort.Location = new System.Drawing.Point(110, 200);
            this.numericUpDownPort.Name = "numericUpDownPort";
            this.numericUpDownPort.Size = new System.Drawing.Size(100, 25);
            this.numericUpDownPort.TabIndex = 9;
            this.numericUpDownPort.Maximum = new decimal(new int[] { 65534, 0, 0, 0 });
            this.numericUpDownPort.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // labelTimeout
            // 
            this.labelTimeout.AutoSize = true;
            this.labelTimeout.Location = new System.Drawing.Point(12, 237);
            this.labelTimeout.Name = "labelTimeout";
            this.labelTimeout.TabIndex = 10;
            this.labelTimeout.Text = "超时（秒）：";
            // 
            // numericUpDownTimeout
            // 
            this.numericUpDownTimeout.Location = new System.Drawing.Point(110, 234);
            this.numericUpDownTimeout.Name = "numericUpDownTimeout";
            this.numericUpDownTimeout.Size = new System.Drawing.Size(100, 25);
            this.numericUpDownTimeout.TabIndex = 11;
            this.numericUpDownTimeout.Maximum = new decimal(new int[] { 3600, 0, 0, 0 });
            this.numericUpDownTimeout.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // buttonSave
            // 
            this.buttonSave.Location = new System.Drawing.Point(310, 274);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(100, 30);
            this.buttonSave.TabIndex = 12;
            this.buttonSave.Text = "保存";
            this.buttonSave.UseVisualStyleBackColor = true;
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // notifyIcon
            // 
            this.notifyIcon.ContextMenuStrip = this.contextMenuStrip;
            this.notifyIcon.Text = "网页打印服务";
            this.notifyIcon.DoubleClick += new System.EventHandler(this.toolStripMenuItemOpen_Click);
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemOpen,
            this.toolStripMenuItemExit});
            this.contextMenuStrip.Name = "contextMenuStrip";
            // 
            // toolStripMenuItemOpen
            // 
            this.toolStripMenuItemOpen.Name = "toolStripMenuItemOpen";
            this.toolStripMenuItemOpen.Text = "打开设置";
            this.toolStripMenuItemOpen.Click += new System.EventHandler(this.toolStripMenuItemOpen_Click);
            // 
            // toolStripMenuItemExit
            // 
            this.toolStripMenuItemExit.Name = "toolStripMenuItemExit";
            this.toolStripMenuItemExit.Text = "退出";
            this.toolStripMenuItemExit.Click += new System.EventHandler(this.toolStripMenuItemExit_Click);
            // 
            // FormConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(422, 316);
            this.Controls.Add(this.checkBoxNotifyIcon);
            this.Controls.Add(this.checkBoxCompatibleMode);
            this.Controls.Add(this.checkBoxRunWhenStart);
            this.Controls.Add(this.checkBoxManualPrint);
            this.Controls.Add(this.labelPrinterName);
            this.Controls.Add(this.comboBoxPrinterName);
            this.Controls.Add(this.labelOfficeTemplateUrl);
            this.Controls.Add(this.textBoxOfficeTemplateUrl);
            this.Controls.Add(this.labelPort);
            this.Controls.Add(this.numericUpDownPort);
            this.Controls.Add(this.labelTimeout);
            this.Controls.Add(this.numericUpDownTimeout);
            this.Controls.Add(this.buttonSave);
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.Name = "FormConfig";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "网页打印服务设置";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormConfig_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormConfig_FormClosed);
            this.contextMenuStrip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTimeout)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        internal System.Windows.Forms.CheckBox checkBoxNotifyIcon;
        internal System.Windows.Forms.CheckBox checkBoxCompatibleMode;
        internal System.Windows.Forms.CheckBox checkBoxRunWhenStart;
        internal System.Windows.Forms.CheckBox checkBoxManualPrint;
        private System.Windows.Forms.Label labelPrinterName;
        internal System.Windows.Forms.ComboBox comboBoxPrinterName;
        private System.Windows.Forms.Label labelOfficeTemplateUrl;
        internal System.Windows.Forms.TextBox textBoxOfficeTemplateUrl;
        private System.Windows.Forms.Label labelPort;
        internal System.Windows.Forms.NumericUpDown numericUpDownPort;
        private System.Windows.Forms.Label labelTimeout;
        internal System.Windows.Forms.NumericUpDown numericUpDownTimeout;
        internal System.Windows.Forms.Button buttonSave;
        private System.Windows.Forms.NotifyIcon notifyIcon;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemOpen;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemExit;
    }
}
