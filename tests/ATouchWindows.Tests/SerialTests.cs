/*
 * Runs Serial against the adapter behind COM3 from the AdapterLine fixture, whose log shows what
 * arrived; the constructor clears that log so each test sees only its own lines. Covers opening
 * and closing through click_open, sending reboot, and the failures when no port is selected or the
 * chosen one cannot be opened.
 */
using Xunit;

namespace ATouchWindows.Tests
{
    public class SerialTests : IClassFixture<AdapterLine>
    {
        AdapterLine line;

        public SerialTests(AdapterLine line)
        {
            this.line = line;
            line.clear_log();
        }

        [Fact]
        public void open_sends_version_request_and_close_disconnects()
        {
            Adapter a = new Adapter();
            a.serial.click_open();
            // The first click_open opens the port and sends a version request; a second click
            // closes it.
            Assert.True(a.serial.isOpen);
            Assert.Equal("关闭", a.bt_open.Text);
            Assert.Equal("version request", line.wait_for("version request"));

            // Unlike the rescan with the port closed in FormTests, which leaves -1, a rescan while
            // open keeps the open port selected at index 0.
            a.serial.scan();
            Assert.Equal(0, a.cb_com.SelectedIndex);

            a.serial.click_open();
            Assert.False(a.serial.isOpen);
            Assert.Equal("打开", a.bt_open.Text);
            // Closing reports id 1 with the disconnected text as the last UI update.
            Assert.Equal("1:ATouch未连接", a.ui[a.ui.Count - 1]);
        }

        [Fact]
        public void reboot_is_sent_only_while_open()
        {
            Adapter a = new Adapter();
            // With the port closed, send_reboot only logs that the port is not connected.
            a.serial.message.send_reboot();
            Assert.Contains("串口未连接", a.log_box.Text);

            a.serial.click_open();
            a.serial.message.send_reboot();
            Assert.Equal("reboot 01 01", line.wait_for("reboot"));
            // Frees COM3 for the next test.
            a.serial.close();
        }

        [Fact]
        public void open_without_selection_or_port_fails()
        {
            Adapter a = new Adapter();
            a.cb_com.SelectedIndex = -1;
            a.serial.click_open();
            Assert.Contains("not select serial.", a.log_box.Text);

            // Index 1 is COM4, which the fixture never links, so opening fails and the log shows
            // the item text followed by the failure.
            a.cb_com.SelectedIndex = 1;
            a.serial.click_open();
            Assert.Contains("(COM4) USB-SERIAL CH340  serial open fail", a.log_box.Text);
            Assert.False(a.serial.isOpen);
        }
    }
}
