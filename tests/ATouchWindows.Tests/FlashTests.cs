/*
 * Drives Form1's flash buttons against the COM3 line of the AdapterLine fixture and checks the
 * esptool command line the form hands to cmd.exe. The constructor writes a shell script named
 * cmd.exe into the fixture folder, makes it executable and puts that folder first on PATH, so
 * launching cmd.exe runs the script, which writes each argument on its own line to args.txt. Each
 * test opens the form, clicks a button through its confirm dialogs with click_and_accept, then
 * reads args.txt.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace ATouchWindows.Tests
{
    public class FlashTests : IClassFixture<AdapterLine>
    {
        AdapterLine line;

        public FlashTests(AdapterLine line)
        {
            this.line = line;
            // A cmd.exe that records its command line, first on PATH, in place of stubs/bin's.
            File.WriteAllText(Path.Combine(line.folder, "cmd.exe"), "#!/bin/sh\nprintf '%s\\n' \"$@\" > \"$(dirname \"$0\")/args.txt\"\n");
            // The script can only be started once it is executable, so the test waits for chmod to
            // finish before any click can launch it.
            System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(line.folder, "cmd.exe")).WaitForExit();
            // Unix PATH uses ':' as separator; prepending makes this script win over any other
            // cmd.exe further along PATH.
            Environment.SetEnvironmentVariable("PATH", line.folder + ":" + Environment.GetEnvironmentVariable("PATH"));
        }

        /// <summary>Clicks a button of the form and answers OK to the dialogs it opens.</summary>
        static void click_and_accept(Form1 form, string button)
        {
            // PerformClick blocks inside the dialog's modal loop, which still pumps messages, so
            // this timer ticks on the UI thread every 200 ms while the dialog is up.
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (Form open in Application.OpenForms)
                {
                    if (open != form && open.Modal)
                    {
                        open.DialogResult = DialogResult.OK;
                        // At most one dialog closes per tick; a second dialog opened by the same
                        // click is closed on a later tick.
                        return;
                    }
                }
            };
            timer.Start();
            ((Button)form.Controls.Find(button, true)[0]).PerformClick();
            // Reached only after the click handler returns, so every dialog it opened is already
            // closed.
            timer.Stop();
        }

        [Fact]
        public void write_closes_the_port_and_runs_esptool_write_flash()
        {
            using (Form1 form = new Form1())
            {
                form.Show();
                ((Button)form.Controls.Find("bt_open_serial", true)[0]).PerformClick();
                Assert.Equal("关闭", form.Controls.Find("bt_open_serial", true)[0].Text);
                form.Controls.Find("tb_flash_path", true)[0].Text = "/tmp/app.bin";
                click_and_accept(form, "bt_flash_write");
                Assert.Equal("打开", form.Controls.Find("bt_open_serial", true)[0].Text);
                string args = File.ReadAllText(Path.Combine(line.folder, "args.txt"));
                // printf writes one argument per line, so "/k" followed by a newline means /k was
                // the first argument.
                Assert.StartsWith("/k\n", args);
                Assert.Contains("-p COM3 -b 921600", args);
                Assert.Contains("write_flash -z", args);
                Assert.Contains("0x10000 /tmp/app.bin", args);
            }
        }

        [Fact]
        public void erase_runs_esptool_erase_flash()
        {
            using (Form1 form = new Form1())
            {
                form.Show();
                click_and_accept(form, "bt_flash_erase");
                Assert.Contains("--chip esp32 -p COM3 erase_flash", File.ReadAllText(Path.Combine(line.folder, "args.txt")));
            }
        }
    }
}
