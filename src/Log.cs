/*
 * Writes formatted text to a Windows Forms text box and echoes it to the console. Calls made off
 * the box's UI thread are passed to that thread.
 */
using System;
using System.Windows.Forms;

namespace ATouchWindows
{
    class Log
    {
        private TextBox tb_log;
        public Log(TextBox tb)
        {
            tb_log = tb;
        }

        public void Write(string format, params Object[] arg)
        {
            string str = string.Format(format, arg);
            // Bare newlines become the platform line ending so the text box shows real line
            // breaks.
            str = str.Replace("\n", Environment.NewLine);

            // A write from a worker thread (the capture) is handed to the box's own thread.
            if (tb_log.InvokeRequired)
            {
                // BeginInvoke returns at once, so the text appears only when the UI thread gets to
                // it.
                tb_log.BeginInvoke(new Action<string>(tb_log.AppendText), str);
            }
            else
            {
                tb_log.AppendText(str);
            }
            Console.Write(str);
        }
        public void WriteLine(string format, params Object[] arg)
        {
            Write(format + Environment.NewLine, arg);
        }
    }
}
