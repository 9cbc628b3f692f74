namespace ATouchWindows
{
    partial class Form1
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
            this.tb_log_view = new System.Windows.Forms.TextBox();
            this.cb_serial_port = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.bt_open_serial = new System.Windows.Forms.Button();
            this.bt_scan_all_hid = new System.Windows.Forms.Button();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.文件ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.关于ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.tssl_atouch = new System.Windows.Forms.ToolStripStatusLabel();
            this.tssl_capture = new System.Windows.Forms.ToolStripStatusLabel();
            this.bt_capture_mouse = new System.Windows.Forms.Button();
            this.bt_clear = new System.Windows.Forms.Button();
            this.bt_capture_keyboard = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.bt_flash_erase = new System.Windows.Forms.Button();
            this.bt_flash_write = new System.Windows.Forms.Button();
            this.bt_flash_select = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.tb_flash_path = new System.Windows.Forms.TextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.cb_log_atouch = new System.Windows.Forms.CheckBox();
            this.关于我ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.bt_reboot = new System.Windows.Forms.Button();
            this.menuStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tb_log_view
            // 
            this.tb_log_view.AllowDrop = true;
            this.tb_log_view.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tb_log_view.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.tb_log_view.Font = new System.Drawing.Font("黑体", 10.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.tb_log_view.ForeColor = System.Drawing.Color.Lime;
            this.tb_log_view.Location = new System.Drawing.Point(352, 39);
            this.tb_log_view.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tb_log_view.Multiline = true;
            this.tb_log_view.Name = "tb_log_view";
            this.tb_log_view.ReadOnly = true;
            this.tb_log_view.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tb_log_view.Size = new System.Drawing.Size(675, 521);
            this.tb_log_view.TabIndex = 0;
            // 
            // cb_serial_port
            // 
            this.cb_serial_port.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_serial_port.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.cb_serial_port.FormattingEnabled = true;
            this.cb_serial_port.Location = new System.Drawing.Point(10, 66);
            this.cb_serial_port.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.cb_serial_port.Name = "cb_serial_port";
            this.cb_serial_port.Size = new System.Drawing.Size(336, 28);
            this.cb_serial_port.TabIndex = 1;
            this.cb_serial_port.DropDown += new System.EventHandler(this.cb_serial_port_DropDown);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("黑体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.Location = new System.Drawing.Point(6, 40);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(99, 20);
            this.label1.TabIndex = 2;
            this.label1.Text = "串口设备:";
            // 
            // bt_open_serial
            // 
            this.bt_open_serial.Location = new System.Drawing.Point(233, 98);
            this.bt_open_serial.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.bt_open_serial.Name = "bt_open_serial";
            this.bt_open_serial.Size = new System.Drawing.Size(113, 32);
            this.bt_open_serial.TabIndex = 3;
            this.bt_open_serial.Text = "打开";
            this.bt_open_serial.UseVisualStyleBackColor = true;
            this.bt_open_serial.Click += new System.EventHandler(this.bt_open_serial_Click);
            // 
            // bt_scan_all_hid
            // 
            this.bt_scan_all_hid.Location = new System.Drawing.Point(217, 34);
            this.bt_scan_all_hid.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.bt_scan_all_hid.Name = "bt_scan_all_hid";
            this.bt_scan_all_hid.Size = new System.Drawing.Size(113, 32);
            this.bt_scan_all_hid.TabIndex = 4;
            this.bt_scan_all_hid.Text = "全局扫描设备";
            this.bt_scan_all_hid.UseVisualStyleBackColor = true;
            this.bt_scan_all_hid.Click += new System.EventHandler(this.bt_scan_all_hid_Click);
            // 
            // menuStrip1
            // 
            this.menuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.文件ToolStripMenuItem,
            this.关于ToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(1027, 28);
            this.menuStrip1.TabIndex = 5;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // 文件ToolStripMenuItem
            // 
            this.文件ToolStripMenuItem.Name = "文件ToolStripMenuItem";
            this.文件ToolStripMenuItem.Size = new System.Drawing.Size(51, 24);
            this.文件ToolStripMenuItem.Text = "文件";
            // 
            // 关于ToolStripMenuItem
            // 
            this.关于ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.关于我ToolStripMenuItem});
            this.关于ToolStripMenuItem.Name = "关于ToolStripMenuItem";
            this.关于ToolStripMenuItem.Size = new System.Drawing.Size(51, 24);
            this.关于ToolStripMenuItem.Text = "关于";
            // 
            // statusStrip1
            // 
            this.statusStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tssl_atouch,
            this.tssl_capture});
            this.statusStrip1.Location = new System.Drawing.Point(0, 559);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(1027, 25);
            this.statusStrip1.TabIndex = 6;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // tssl_atouch
            // 
            this.tssl_atouch.Name = "tssl_atouch";
            this.tssl_atouch.Size = new System.Drawing.Size(110, 20);
            this.tssl_atouch.Text = "ATouch未连接";
            // 
            // tssl_capture
            // 
            this.tssl_capture.ForeColor = System.Drawing.Color.Blue;
            this.tssl_capture.Name = "tssl_capture";
            this.tssl_capture.Size = new System.Drawing.Size(69, 20);
            this.tssl_capture.Text = "准备适配";
            // 
            // bt_capture_mouse
            // 
            this.bt_capture_mouse.Location = new System.Drawing.Point(15, 34);
            this.bt_capture_mouse.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.bt_capture_mouse.Name = "bt_capture_mouse";
            this.bt_capture_mouse.Size = new System.Drawing.Size(191, 71);
            this.bt_capture_mouse.TabIndex = 7;
            this.bt_capture_mouse.Text = "开始适配【鼠标】";
            this.bt_capture_mouse.UseVisualStyleBackColor = true;
            this.bt_capture_mouse.Click += new System.EventHandler(this.bt_capture_mouse_Click);
            // 
            // bt_clear
            // 
            this.bt_clear.Location = new System.Drawing.Point(233, 525);
            this.bt_clear.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.bt_clear.Name = "bt_clear";
            this.bt_clear.Size = new System.Drawing.Size(113, 32);
            this.bt_clear.TabIndex = 8;
            this.bt_clear.Text = "清空窗口";
            this.bt_clear.UseVisualStyleBackColor = true;
            this.bt_clear.Click += new System.EventHandler(this.bt_clear_Click);
            // 
            // bt_capture_keyboard
            // 
            this.bt_capture_keyboard.Location = new System.Drawing.Point(15, 120);
            this.bt_capture_keyboard.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.bt_capture_keyboard.Name = "bt_capture_keyboard";
            this.bt_capture_keyboard.Size = new System.Drawing.Size(191, 71);
            this.bt_capture_keyboard.TabIndex = 9;
            this.bt_capture_keyboard.Text = "开始适配【键盘】";
            this.bt_capture_keyboard.UseVisualStyleBackColor = true;
            this.bt_capture_keyboard.Click += new System.EventHandler(this.bt_capture_keyboard_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.bt_reboot);
            this.groupBox1.Controls.Add(this.bt_flash_erase);
            this.groupBox1.Controls.Add(this.bt_flash_write);
            this.groupBox1.Controls.Add(this.bt_flash_select);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.tb_flash_path);
            this.groupBox1.Location = new System.Drawing.Point(10, 348);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(336, 172);
            this.groupBox1.TabIndex = 10;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "固件更新";
            // 
            // bt_flash_erase
            // 
            this.bt_flash_erase.Location = new System.Drawing.Point(120, 135);
            this.bt_flash_erase.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.bt_flash_erase.Name = "bt_flash_erase";
            this.bt_flash_erase.Size = new System.Drawing.Size(91, 32);
            this.bt_flash_erase.TabIndex = 14;
            this.bt_flash_erase.Text = "擦除";
            this.bt_flash_erase.UseVisualStyleBackColor = true;
            this.bt_flash_erase.Click += new System.EventHandler(this.bt_flash_erase_Click);
            // 
            // bt_flash_write
            // 
            this.bt_flash_write.Location = new System.Drawing.Point(236, 135);
            this.bt_flash_write.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.bt_flash_write.Name = "bt_flash_write";
            this.bt_flash_write.Size = new System.Drawing.Size(94, 32);
            this.bt_flash_write.TabIndex = 13;
            this.bt_flash_write.Text = "烧写";
            this.bt_flash_write.UseVisualStyleBackColor = true;
            this.bt_flash_write.Click += new System.EventHandler(this.bt_flash_write_Click);
            // 
            // bt_flash_select
            // 
            this.bt_flash_select.Location = new System.Drawing.Point(217, 78);
            this.bt_flash_select.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.bt_flash_select.Name = "bt_flash_select";
            this.bt_flash_select.Size = new System.Drawing.Size(113, 32);
            this.bt_flash_select.TabIndex = 12;
            this.bt_flash_select.Text = "选择固件";
            this.bt_flash_select.UseVisualStyleBackColor = true;
            this.bt_flash_select.Click += new System.EventHandler(this.bt_flash_select_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 30);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(82, 15);
            this.label2.TabIndex = 1;
            this.label2.Text = "固件路径：";
            // 
            // tb_flash_path
            // 
            this.tb_flash_path.Location = new System.Drawing.Point(6, 48);
            this.tb_flash_path.Name = "tb_flash_path";
            this.tb_flash_path.Size = new System.Drawing.Size(324, 25);
            this.tb_flash_path.TabIndex = 0;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.bt_capture_keyboard);
            this.groupBox2.Controls.Add(this.bt_capture_mouse);
            this.groupBox2.Controls.Add(this.bt_scan_all_hid);
            this.groupBox2.Location = new System.Drawing.Point(10, 135);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(336, 207);
            this.groupBox2.TabIndex = 11;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "键鼠适配";
            // 
            // cb_log_atouch
            // 
            this.cb_log_atouch.AutoSize = true;
            this.cb_log_atouch.Location = new System.Drawing.Point(10, 533);
            this.cb_log_atouch.Name = "cb_log_atouch";
            this.cb_log_atouch.Size = new System.Drawing.Size(137, 19);
            this.cb_log_atouch.TabIndex = 12;
            this.cb_log_atouch.Text = "显示ATouch日志";
            this.cb_log_atouch.UseVisualStyleBackColor = true;
            // 
            // 关于我ToolStripMenuItem
            // 
            this.关于我ToolStripMenuItem.Name = "关于我ToolStripMenuItem";
            this.关于我ToolStripMenuItem.Size = new System.Drawing.Size(216, 26);
            this.关于我ToolStripMenuItem.Text = "关于我";
            this.关于我ToolStripMenuItem.Click += new System.EventHandler(this.关于我ToolStripMenuItem_Click);
            // 
            // bt_reboot
            // 
            this.bt_reboot.Location = new System.Drawing.Point(9, 135);
            this.bt_reboot.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.bt_reboot.Name = "bt_reboot";
            this.bt_reboot.Size = new System.Drawing.Size(91, 32);
            this.bt_reboot.TabIndex = 15;
            this.bt_reboot.Text = "设备重启";
            this.bt_reboot.UseVisualStyleBackColor = true;
            this.bt_reboot.Click += new System.EventHandler(this.bt_reboot_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1027, 584);
            this.Controls.Add(this.cb_log_atouch);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.bt_clear);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.bt_open_serial);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cb_serial_port);
            this.Controls.Add(this.tb_log_view);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Name = "Form1";
            this.Text = "ATouch";
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.TextBox tb_log_view;
        private System.Windows.Forms.ComboBox cb_serial_port;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button bt_open_serial;
        private System.Windows.Forms.Button bt_scan_all_hid;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem 文件ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 关于ToolStripMenuItem;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel tssl_atouch;
        private System.Windows.Forms.Button bt_capture_mouse;
        private System.Windows.Forms.Button bt_clear;
        private System.Windows.Forms.Button bt_capture_keyboard;
        private System.Windows.Forms.ToolStripStatusLabel tssl_capture;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button bt_flash_erase;
        private System.Windows.Forms.Button bt_flash_write;
        private System.Windows.Forms.Button bt_flash_select;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tb_flash_path;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.CheckBox cb_log_atouch;
        private System.Windows.Forms.ToolStripMenuItem 关于我ToolStripMenuItem;
        private System.Windows.Forms.Button bt_reboot;
    }
}
