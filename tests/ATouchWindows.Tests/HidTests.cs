/*
 * Tests USBHID's scan of HID devices and its capture of a newly plugged keyboard or mouse, whose
 * report layout is then written to the adapter on COM3. The constructor clears the adapter's log
 * and points ATOUCH_HID_DIR at a fresh empty folder, so each test sees only the devices it plugs
 * there; plug copies a device's files from the devices folder beside the tests into a subfolder
 * under the given name. A capture starts listening, waits 1.5 s, plugs its devices, then polls up
 * to ten seconds until the UI callback has reported id 2 with empty text, and the adapter's log is
 * checked last.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace ATouchWindows.Tests
{
    public class HidTests : IClassFixture<AdapterLine>
    {
        AdapterLine line;
        /// <summary>
        /// xUnit builds a new instance per test, so every test gets its own device folder.
        /// </summary>
        string hid;

        public HidTests(AdapterLine line)
        {
            this.line = line;
            line.clear_log();
            hid = Path.Combine(line.folder, "hid-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(hid);
            // The scan looks in the folder named here, as the PATH line checked below shows.
            Environment.SetEnvironmentVariable("ATOUCH_HID_DIR", hid);
        }

        /// <summary>Plugs a stand-in device of stubs/hid/devices under the name given.</summary>
        void plug(string device, string name)
        {
            Directory.CreateDirectory(Path.Combine(hid, name));
            foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "devices", device)))
            {
                File.Copy(file, Path.Combine(hid, name, Path.GetFileName(file)));
            }
        }

        /// <summary>Lets the window's thread run its messages for a while.</summary>
        static void pump(int milliseconds)
        {
            // Runs milliseconds / 20 rounds, so 1500 gives 75 rounds of DoEvents and a 20 ms
            // sleep; anything under 20 runs none.
            for (int i = 0; i < milliseconds / 20; i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>Runs a capture as Form1 starts it, plugs the devices while it waits, and waits for its end.</summary>
        Adapter capture(HIDDEV.DEV_TYPE type, bool open, params string[] devices)
        {
            Adapter a = new Adapter();
            if (open)
            {
                a.serial.click_open();
            }
            USBHID usb_hid = new USBHID(a.log, a.serial);
            usb_hid.listen_device(type);
            // Plugging only after this pause lets the devices appear while the listener is already
            // running.
            Thread.Sleep(1500);
            foreach (string device in devices)
            {
                // A fresh GUID in each name keeps two plugs of the same device from landing in one
                // folder.
                plug(device, "plugged-" + device + "-" + Guid.NewGuid().ToString("N"));
            }
            // 100 rounds of 100 ms caps the wait at ten seconds; it ends early once "2:" appears.
            for (int i = 0; i < 100 && !a.ui.Contains("2:"); i++)
            {
                Thread.Sleep(100);
            }
            // Logged when the listener ends, whether the capture wrote a device or failed.
            Assert.Contains("扫描程序退出", a.log_box.Text);
            // Frees COM3 for the next test's open.
            a.serial.close();
            return a;
        }

        [Fact]
        public void scan_finds_keyboard_and_mouse_layouts()
        {
            // The "&mi_0a" part marks this keyboard as an interface of a composite device, which
            // the endpoint check at the end relies on.
            plug("keyboard", "scan-keyboard&mi_0a#1");
            plug("mouse", "scan-mouse");
            plug("mouse-xyz", "scan-mouse-xyz");
            Adapter a = new Adapter();
            List<HIDDEV> found = new USBHID(a.log, a.serial).scan_find(new List<string>(), HIDDEV.DEV_TYPE.ALL);

            // All three plugged devices are found when scanning for every type.
            Assert.Equal(3, found.Count);
            HIDDEV keyboard = found.Find(d => d.dev_type == HIDDEV.DEV_TYPE.KEYBOARD);
            Assert.Equal(new object[] { 0x1A2C, 0x2124, 0u, 8u, 8u, 8u },
                new object[] { keyboard.vid, keyboard.pid, keyboard.keyboard_key1_index, keyboard.keyboard_key1_size, keyboard.keyboard_key2_index, keyboard.keyboard_key2_size });
            // Report ID byte first, then 5 buttons and 3 bits of padding, X and Y of 16 bits, wheel of 8.
            HIDDEV mouse = found.Find(d => d.vid == 0x093A);
            // Worked offsets in bits: 8 + 5 buttons + 3 padding = 16 for X, 16 + 16 = 32 for Y, 32
            // + 16 = 48 for the wheel.
            Assert.Equal(new object[] { 0x093A, 0x2510, 8u, 5u, 16u, 16u, 32u, 16u, 48u, 8u },
                new object[] { mouse.vid, mouse.pid, mouse.mouse_key_index, mouse.mouse_key_size, mouse.mouse_x_index, mouse.mouse_x_size, mouse.mouse_y_index, mouse.mouse_y_size, mouse.mouse_wheel_index, mouse.mouse_wheel_size });
            // The log names each device by its folder under ATOUCH_HID_DIR with a trailing slash.
            Assert.Contains("PATH:" + hid + "/scan-mouse/", a.log_box.Text);
            // Buttons, padding of 5 bits, then X, Y and wheel of 8 bits listed in one Input item.
            HIDDEV xyz = found.Find(d => d.vid == 0x1BCF);
            // Buttons start at bit 0, so 0 + 3 + 5 = 8 for X, then 16 for Y and 24 for the wheel.
            Assert.Equal(new object[] { 0u, 3u, 8u, 8u, 16u, 8u, 24u, 8u },
                new object[] { xyz.mouse_key_index, xyz.mouse_key_size, xyz.mouse_x_index, xyz.mouse_x_size, xyz.mouse_y_index, xyz.mouse_y_size, xyz.mouse_wheel_index, xyz.mouse_wheel_size });
            // The interface number of a composite device's path is hex: mi_0a gives 0x0a + 0x81.
            Assert.Contains("endpoint: 8B", a.log_box.Text);
        }

        [Fact]
        public void capture_of_a_plugged_mouse_from_the_window_writes_it_to_the_adapter()
        {
            // This capture runs through the real window, so the test must pump its messages for
            // the button text to change.
            using (Form1 form = new Form1())
            {
                form.Show();
                Button capture_mouse = (Button)form.Controls.Find("bt_capture_mouse", true)[0];
                ((Button)form.Controls.Find("bt_open_serial", true)[0]).PerformClick();
                capture_mouse.PerformClick();
                // While a capture runs the button offers to stop it; it returns to its start text
                // when the capture ends.
                Assert.Equal("停止适配【鼠标】", capture_mouse.Text);
                pump(1500);
                plug("mouse", "mouse");
                // Up to 100 rounds of pump(100), about ten seconds.
                for (int i = 0; i < 100 && capture_mouse.Text != "开始适配【鼠标】"; i++)
                {
                    pump(100);
                }
                Assert.Equal("开始适配【鼠标】", capture_mouse.Text);
            }
            // The adapter line gives vid and pid in hex and the bit indexes and sizes in decimal,
            // the same values as the scan test's mouse.
            Assert.Equal("add mouse vid 093A pid 2510 key index 8 size 5 x index 16 size 16 y index 32 size 16 wheel index 48 size 8",
                line.wait_for("add mouse"));
        }

        [Fact]
        public void capture_of_a_plugged_keyboard_writes_it_to_the_adapter()
        {
            capture(HIDDEV.DEV_TYPE.KEYBOARD, true, "keyboard");
            // The same key1 and key2 layout the scan test reads from this keyboard.
            Assert.Equal("add keyboard vid 1A2C pid 2124 key1 index 0 size 8 key2 index 8 size 8", line.wait_for("add keyboard"));
        }

        [Fact]
        public void capture_fails_on_closed_port_rejected_or_several_devices()
        {
            // Without an open port the capture logs a write failure; a keyboard plugged during a
            // mouse capture gives no mouse; two mice make the capture fail.
            Assert.Contains("ATouch未连接！写入失败", capture(HIDDEV.DEV_TYPE.KEYBOARD, false, "keyboard").log_box.Text);
            Assert.Contains("未发现【鼠标】接口，扫描失败！", capture(HIDDEV.DEV_TYPE.MOUSE, true, "keyboard").log_box.Text);
            Assert.Contains("不止发现一个【鼠标】接口，扫描失败！", capture(HIDDEV.DEV_TYPE.MOUSE, true, "mouse", "mouse").log_box.Text);
            // The log was cleared only once at the start of this test, so this shows none of the
            // three captures reached the adapter.
            Assert.Null(line.wait_for("add"));
        }
    }
}
