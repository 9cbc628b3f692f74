/*
 * Main window that connects the serial link, the log view and USB HID capture, and runs the
 * firmware tools. The constructor builds a Log over the text box, passes it to Serial with the
 * port picker, open button, log checkbox and an updateUI callback, then passes both to USBHID.
 * Button handlers forward to these objects. The is_captureing flag and button enabling keep only
 * one mouse or keyboard capture running at a time. Erase and flash close the serial port, then run
 * esptool through cmd.exe and wait for it.
 */
using System;
using System.Windows.Forms;
using System.Reflection;

namespace ATouchWindows
{
    public partial class Form1 : Form
    {
        private USBHID usb_hid;
        private Log log;
        private Serial serial;
        /// <summary>
        /// True while a capture started here is running. It picks the start or stop branch in both
        /// capture handlers, and updateUI id 2 clears it.
        /// </summary>
        private bool is_captureing;

        public Form1()
        {
            // Must run first, because Log and Serial are handed controls that exist only after it.
            InitializeComponent();
            // Turns off the WinForms exception raised when a control is touched from a thread
            // other than its creator. This lets code on other threads update these controls
            // directly.
            Control.CheckForIllegalCrossThreadCalls = false;
            log = new Log(this.tb_log_view);
            serial = new Serial(log,this.cb_serial_port,this.bt_open_serial,new UpdateUI(this.updateUI),this.cb_log_atouch);
            usb_hid = new USBHID(log, serial);
            this.Text = "ATouch_Win " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        public delegate void UpdateUI(int id, String str);
        /// <summary>
        /// Callback given to Serial. An id equal to Serial.Status.CONNECT puts str into the
        /// connection label. Id 2 resets every capture control and stops capture, the same as
        /// pressing stop. Any other id does nothing.
        /// </summary>
        public void updateUI(int id, String str)
        {
            if (id == (int)Serial.Status.CONNECT)
            {
                this.tssl_atouch.Text = str;
            }
            else if (id == 2)
            {
                this.bt_capture_mouse.Text = "开始适配【鼠标】";
                this.bt_capture_keyboard.Enabled = true;
                this.tssl_capture.Text = "准备适配设备";
                this.tssl_capture.ForeColor = System.Drawing.Color.Blue;
                this.bt_capture_keyboard.Text = "开始适配【键盘】";
                this.bt_capture_mouse.Enabled = true;
                this.bt_scan_all_hid.Enabled = true;
                is_captureing = false;
                usb_hid.stop_capture();
            }
        }

        

        private void bt_open_serial_Click(object sender, EventArgs e)
        {
            serial.click_open();
        }

        private void cb_serial_port_DropDown(object sender, EventArgs e)
        {
            serial.scan();
        }

        private void bt_scan_all_hid_Click(object sender, EventArgs e)
        {
            usb_hid.scan();
        }

        private void bt_capture_mouse_Click(object sender, EventArgs e)
        {
            // Starting disables the keyboard and scan buttons, so capture ends only through this
            // button's stop branch or updateUI id 2.
            if (!is_captureing)
            {
                log.WriteLine("请将要适配的【鼠标】插入USB端口(拔出5秒后再插入亦可)");
                this.tssl_capture.Text = "请将要适配的【鼠标】插入USB端口(拔出5秒后再插入亦可)";
                this.tssl_capture.ForeColor = System.Drawing.Color.Red;
                is_captureing = true;
                this.bt_capture_keyboard.Enabled = false;
                this.bt_scan_all_hid.Enabled = false;
                this.bt_capture_mouse.Text = "停止适配【鼠标】";
                usb_hid.listen_device(HIDDEV.DEV_TYPE.MOUSE);
            }
            else
            {
                log.WriteLine("停止适配【鼠标】");
                this.bt_capture_mouse.Text = "开始适配【鼠标】";
                this.bt_capture_keyboard.Enabled = true;
                this.bt_scan_all_hid.Enabled = true;
                this.tssl_capture.Text = "准备适配设备";
                this.tssl_capture.ForeColor = System.Drawing.Color.Blue;
                is_captureing = false;
                usb_hid.stop_capture();
                
            }
        }

        private void bt_capture_keyboard_Click(object sender, EventArgs e)
        {
            // Mirrors the mouse handler: starting locks the mouse and scan buttons until this
            // button or updateUI id 2 ends the capture.
            if (!is_captureing)
            {
                log.WriteLine("请将要适配的【键盘】插入USB端口(拔出5秒后再插入亦可)");
                this.tssl_capture.Text = "请将要适配的【键盘】插入USB端口(拔出5秒后再插入亦可)";
                this.tssl_capture.ForeColor = System.Drawing.Color.Red;
                is_captureing = true;
                this.bt_capture_mouse.Enabled = false;
                this.bt_scan_all_hid.Enabled = false;
                this.bt_capture_keyboard.Text = "停止适配【键盘】";
                usb_hid.listen_device(HIDDEV.DEV_TYPE.KEYBOARD);
            }
            else
            {
                log.WriteLine("停止适配【键盘】");
                this.bt_capture_keyboard.Text = "开始适配【键盘】";
                this.bt_capture_mouse.Enabled = true;
                this.bt_scan_all_hid.Enabled = true;
                this.tssl_capture.Text = "准备适配设备";
                this.tssl_capture.ForeColor = System.Drawing.Color.Blue;
                is_captureing = false;
                usb_hid.stop_capture();
                
            }
        }


        private void bt_clear_Click(object sender, EventArgs e)
        {
            this.tb_log_view.Clear();
        }
        
        private void bt_flash_select_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            // Opens in the firmware folder under the application base directory and lists only
            // .bin files. The path box changes only when the user confirms with OK.
            openFileDialog.InitialDirectory = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + @"ext\atouch_firmware";
            openFileDialog.Filter = "固件(*.bin)|*.bin";
            openFileDialog.FilterIndex = 0;
            openFileDialog.RestoreDirectory = true;
            openFileDialog.Title = "选择固件";

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                this.tb_flash_path.Text = openFileDialog.FileName;
            }
        }

        private void bt_flash_erase_Click(object sender, EventArgs e)
        {
            String cmd = "";
            // A port name longer than three characters, such as "COM3", counts as a chosen port.
            // Anything shorter gets the no-port message.
            if (this.serial.serialPort.PortName.Length > 3)
            {
                if (MessageBox.Show("端口：" + this.serial.serialPort.PortName + "\n确认擦除？", "擦除", MessageBoxButtons.OKCancel) ==DialogResult.OK)
                {
                    // The port is closed first so that esptool can open it.
                    if (this.serial.isOpen)
                    {
                        this.serial.close();
                    }
                    cmd = string.Format("\"{0}ext\\tool\\esptool.exe\" --chip esp32 -p {1} erase_flash", AppDomain.CurrentDomain.SetupInformation.ApplicationBase, this.serial.serialPort.PortName);
                    System.Diagnostics.Process p = new System.Diagnostics.Process();
                    p.StartInfo.FileName = "cmd.exe";//设定需要执行的命令
                    p.StartInfo.Arguments = "/k \"" + cmd + "\"";//“/C”表示执行完命令后马上退出   “cmd /k“ 表示不退出
                    p.StartInfo.UseShellExecute = false;
                    p.StartInfo.CreateNoWindow = false;
                    p.Start();//启动程序
                    // With /k the console stays open after esptool finishes, so the UI thread is
                    // blocked until the user closes that window.
                    p.WaitForExit();//等待程序执行完退出进程
                    p.Close();
                }
            }
            else
            {
                MessageBox.Show("未发现端口", "提示");
            }
        }

        private void bt_flash_write_Click(object sender, EventArgs e)
        {
            String cmd = "";
            // Needs a port name as above and a path longer than four characters, so "a.bin" (5)
            // passes. When the path is too short, the else branch asks for firmware even if the
            // port is also missing.
            if (this.serial.serialPort.PortName.Length > 3 && this.tb_flash_path.TextLength > 4 )
            {
                if (MessageBox.Show("固件：" + this.tb_flash_path.Text + "\n端口：" + this.serial.serialPort.PortName + "\n确认烧写？" , "固件烧写", MessageBoxButtons.OKCancel) == DialogResult.OK)
                {
                    if (this.serial.isOpen)
                    {
                        this.serial.close();
                    }
                    String fw_path = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
                    // Quotes are removed because the command wraps the path in its own quotes.
                    String fw_file = this.tb_flash_path.Text.Replace("\"", "");
                    // Writes at 921600 baud with compression: bootloader at 0x1000, partition
                    // table at 0x8000, OTA data at 0xd000 and the chosen image at 0x10000. The
                    // chip is then hard-reset.
                    cmd = string.Format("\"{0}ext\\tool\\esptool.exe\" --chip esp32 -p {1} -b 921600 --before=default_reset --after=hard_reset write_flash -z --flash_size detect 0x1000 \"{0}ext\\esp32_bin\\bootloader.bin\" 0x8000 \"{0}ext\\esp32_bin\\partition-table.bin\" 0xd000 \"{0}ext\\esp32_bin\\ota_data_initial.bin\" 0x10000 \"{2}\"", fw_path, this.serial.serialPort.PortName, fw_file);
                    System.Diagnostics.Process p = new System.Diagnostics.Process();
                    p.StartInfo.FileName = "cmd.exe";//设定需要执行的命令
                    p.StartInfo.Arguments = "/k \"" + cmd + "\"";//“/C”表示执行完命令后马上退出   “cmd /k“ 表示不退出
                    p.StartInfo.UseShellExecute = false;
                    p.StartInfo.CreateNoWindow = false;
                    p.Start();//启动程序
                    p.WaitForExit();//等待程序执行完退出进程
                    p.Close();
                }
            }
            else
            {
                if (this.tb_flash_path.TextLength > 4)
                {
                    MessageBox.Show("未发现端口", "提示");
                }
                else
                {
                    MessageBox.Show("请选择烧写的固件", "提示");
                }
            }
        }

        private void 关于我ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MessageBox.Show("当前版本： "  + Assembly.GetExecutingAssembly().GetName().Version.ToString() + "\n示例公司\nwww.vendor.example", "关于");
        }

        private void bt_reboot_Click(object sender, EventArgs e)
        {
            // Sends the reboot command through the serial object's message helper. Unlike erase
            // and flash, it leaves the port open.
            this.serial.message.send_reboot();
        }

        
    }
}
