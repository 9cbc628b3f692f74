/*
 * Connects the app to the ATouch device over a serial port chosen in a combo box, and passes
 * received bytes to a Message parser. The constructor lists serial ports found through WMI, then
 * builds the Message object, which sends through this class and is fed by it. click_open switches
 * between opening the port at fixed 115200 8N1 settings and closing it; after a successful open it
 * asks the device for its version. A failed write ends in close, which clears isOpen and resets
 * the button text and the connection status through updateUI.
 */
using System;
using System.IO.Ports;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Management;

namespace ATouchWindows
{
    class Serial
    {
        /// <summary>
        /// The ids handed to Form1.updateUI; CONNECT sets the ATouch status label.
        /// </summary>
        public enum Status
        {
            CONNECT = 1
        }
        
        public SerialPort serialPort = new SerialPort();
        Log log;
        Button bt_open;
        ComboBox cb_com;
        /// <summary>
        /// Set only after Open succeeds and cleared by close; USBHID reads it before sending
        /// anything.
        /// </summary>
        public bool isOpen;
        public Message message;
        public Form1.UpdateUI updateUI;
        CheckBox cb_log;
        public Serial(Log log, ComboBox cb_com, Button bt_open, Form1.UpdateUI updateUI, CheckBox cb_log)
        {
            this.log = log;
            this.cb_com = cb_com;
            this.bt_open = bt_open;
            this.updateUI = updateUI;
            this.cb_log = cb_log;
            // The handler is attached once here, so reopening the same SerialPort object keeps
            // using it.
            serialPort.DataReceived += SerialDataReceived;
            getPortDeviceName();
            
            // Message is built last, after the port list, and gets this object to send through.
            message = new Message(this, updateUI, log);
        }
        string select_port = "";
        
        /// <summary>
        /// Automatic port selection in getPortDeviceName happens only during the first listing.
        /// </summary>
        bool isFirstScan = true;
        public void scan()
        {
            // The list is left alone while a port is open, so the shown selection keeps matching
            // the open port.
            if (!isOpen)
            {
                cb_com.Items.Clear();
                getPortDeviceName();
            }
        }
        public void click_open()
        {
            if (!isOpen)
            {
                object select = cb_com.SelectedItem;
                if (select == null)
                {
                    log.WriteLine("not select serial.");
                    return;
                }

                try
                {
                    select_port = select.ToString();
                    // The greedy pattern keeps only the text between the last '(' and the last
                    // ')', so an entry such as "(COM3) USB Serial Device" gives "COM3".
                    serialPort.PortName = Regex.Replace(select_port, "(.*\\()(.*)(\\).*)", "$2");
                    serialPort.BaudRate = 115200;//FIX BAUD RATE
                    serialPort.Parity = Parity.None;
                    serialPort.DataBits = 8;
                    serialPort.StopBits = StopBits.One;
                    serialPort.Open();
                    isOpen = true;
                    bt_open.Text = "关闭";
                    log.WriteLine(select_port + " serial open");
                    message.send_get_version();
                }
                catch
                {
                    log.WriteLine(select_port + " serial open fail");
                }
            }
            else
            {
                try
                {

                    serialPort.Close();
                    log.WriteLine(select_port + " serial close");
                }
                catch
                {
                    log.WriteLine(select_port + " serial close fail");
                    // When Close throws, isOpen and the button stay as they are and close is not
                    // run.
                    return;
                }
                close();
            }
        }
        private void SerialDataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // The buffer is sized from BytesToRead at this moment and cut to what Read returns;
            // bytes that arrive later raise another event.
            byte[] data = new byte[serialPort.BytesToRead];
            Array.Resize(ref data, serialPort.Read(data, 0, data.Length));
            // Message gets each chunk in arrival order, and one device message may be split across
            // several events.
            message.recv(data);
            if (cb_log.Checked)
            {
                log.Write(System.Text.Encoding.UTF8.GetString(data));
            }

        }
        public void send(byte[] msg)
        {
            try
            {
                serialPort.Write(msg, 0, msg.Length);
            }
            catch
            {
                // A failed write is treated as a lost connection: the port is closed and the
                // status label reset.
                close();
            }
        }
        public void close()
        {
            try
            {

                // Exceptions are ignored so the flag and UI below are reset even when the port is
                // already gone.
                serialPort.Close();
            }
            catch
            {

            }
            isOpen = false;
            bt_open.Text = "打开";
            updateUI((int)Status.CONNECT, "ATouch未连接");
        }


        private void getPortDeviceName()
        {
            int index = 0;
            // Serial ports are taken to be the Plug and Play entities whose name contains "(COM".
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("select * from Win32_PnPEntity where Name like '%(COM%'"))
            {
                foreach (ManagementObject mo in searcher.Get())
                {
                    if (mo.Properties["Name"].Value != null)
                    {
                        string info = mo.Properties["Name"].Value.ToString();
                        string portname = Regex.Replace(info, "(.*\\()(.*)(\\).*)", "$2");
                        // Only names that split into exactly two parts are listed; "USB Serial
                        // Device (COM3)" gives "USB Serial Device " and "3)" and is listed as
                        // "(COM3) USB Serial Device ".
                        string[] split_rslt = info.Split(new string[] { "(COM" }, StringSplitOptions.RemoveEmptyEntries);
                        if (split_rslt.Length == 2)
                        {
                            info = "(" + portname + ") " + split_rslt[0];
                            cb_com.Items.Add(info);
                            if (isFirstScan)
                            {
                                // The match ignores case; if several entries match, the last one
                                // stays selected.
                                if (info.IndexOf("Silicon Labs CP210x", StringComparison.OrdinalIgnoreCase) >= 0)
                                {
                                    log.WriteLine("自动选择 " + info);
                                    serialPort.PortName = Regex.Replace(info, "(.*\\()(.*)(\\).*)", "$2");
                                    cb_com.SelectedIndex = index;
                                }
                                // index tracks the position of the entry just added and only moves
                                // during the first scan, the only time it is read.
                                index++;
                            }

                        }
                    }
                }
            }
            if (isFirstScan)
            {
                isFirstScan = false;
            }
        }
    }
}
