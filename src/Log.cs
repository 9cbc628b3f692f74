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
            str = str.Replace("\n", Environment.NewLine);

            tb_log.AppendText(str);
            Console.Write(str);
        }
        public void WriteLine(string format, params Object[] arg)
        {
            Write(format + Environment.NewLine, arg);
        }
    }
}
