/*
 * Checks Form1's startup and log clearing and Serial.scan, with the port list built from the PnP
 * names that the WMI stub reads from pnp_devices.txt.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ATouchWindows.Tests
{
    public class FormTests
    {
        [Fact]
        public void start_lists_com_ports_and_picks_the_cp210x()
        {
            using (Form1 form = new Form1())
            {
                ComboBox ports = (ComboBox)form.Controls.Find("cb_serial_port", true)[0];
                Assert.StartsWith("ATouch_Win ", form.Text);
                // Each item is "(COMn) " plus the device name and a trailing space.
                Assert.Equal(new[] { "(COM3) Silicon Labs CP210x USB to UART Bridge ", "(COM4) USB-SERIAL CH340 " }, ports.Items.Cast<string>());
                // Startup picks the CP210x entry, index 0, and logs that choice.
                Assert.Equal(0, ports.SelectedIndex);
                Assert.Contains("自动选择 (COM3)", form.Controls.Find("tb_log_view", true)[0].Text);
            }
        }

        [Fact]
        public void clear_empties_the_log()
        {
            using (Form1 form = new Form1())
            {
                form.Show();
                ((Button)form.Controls.Find("bt_clear", true)[0]).PerformClick();
                Assert.Equal("", form.Controls.Find("tb_log_view", true)[0].Text);
            }
        }

        [Fact]
        public void scan_lists_the_ports_again_without_picking()
        {
            Adapter a = new Adapter();
            a.serial.scan();
            Assert.Equal(2, a.cb_com.Items.Count);
            // Unlike startup, a rescan with the port closed refills the list without selecting
            // anything.
            Assert.Equal(-1, a.cb_com.SelectedIndex);
        }
    }
}
