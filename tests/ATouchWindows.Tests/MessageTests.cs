/*
 * Checks Message's framing of outgoing commands and its parsing of incoming frames: a whole or
 * split version reply, a write acknowledgement and frames with wrong checksums.
 */
using Xunit;

namespace ATouchWindows.Tests
{
    public class MessageTests
    {
        [Fact]
        public void creat_frames_version_request_and_reboot_with_checksum()
        {
            Message message = new Adapter().serial.message;
            // The length byte counts the command and its data, and the last byte is the low byte
            // of length + command + data: 0x01 + 0xFF = 0x100 gives 0x00, and 0x03 + 0x00 + 0x01 +
            // 0x01 gives 0x05.
            Assert.Equal(new byte[] { 0xCC, 0xDD, 0x01, 0xFF, 0x00 }, message.creat(255, new byte[0]));
            Assert.Equal(new byte[] { 0xCC, 0xDD, 0x03, 0x00, 0x01, 0x01, 0x05 }, message.creat(0, new byte[] { 0x01, 0x01 }));
        }

        [Fact]
        public void recv_version_frame_whole_or_split_sets_status()
        {
            // 0x04 + 0xFF + 0x01 + 0x02 + 0x03 = 0x109, low byte 0x09; the payload 1, 2, 3 becomes
            // version 1.2.3.
            byte[] frame = { 0xAA, 0xBB, 0x04, 0xFF, 0x01, 0x02, 0x03, 0x09 };
            Adapter whole = new Adapter();
            whole.serial.message.recv(frame);
            Assert.Equal(new[] { "1:ATouch已连接 版本: 1.2.3" }, whole.ui);

            Adapter split = new Adapter();
            // The stray 0x55 before the header is skipped and the half frame is kept until the
            // next call completes it.
            split.serial.message.recv(new byte[] { 0x55, 0xAA, 0xBB, 0x04, 0xFF });
            split.serial.message.recv(new byte[] { 0x01, 0x02, 0x03, 0x09 });
            Assert.Equal(new[] { "1:ATouch已连接 版本: 1.2.3" }, split.ui);
        }

        [Fact]
        public void recv_write_ack_logs_success()
        {
            Adapter a = new Adapter();
            a.serial.message.recv(new byte[] { 0xAA, 0xBB, 0x01, 0xFE, 0xFF });
            Assert.Contains("ATouch 写入成功！", a.log_box.Text);
        }

        [Fact]
        public void recv_drops_frame_with_bad_checksum()
        {
            Adapter a = new Adapter();
            // Both checksums are off by design: the first should be 0x09, the second 0x01 + 0xFE =
            // 0xFF.
            a.serial.message.recv(new byte[] { 0xAA, 0xBB, 0x04, 0xFF, 0x01, 0x02, 0x03, 0x0A, 0xAA, 0xBB, 0x01, 0xFE, 0x00 });
            Assert.Empty(a.ui);
            Assert.DoesNotContain("写入成功", a.log_box.Text);
        }
    }
}
