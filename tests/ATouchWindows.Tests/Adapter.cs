using System.Collections.Generic;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ATouchWindows.Tests
{
    /// <summary>
    /// Builds Log and Serial on the controls Form1 hands them, and records what Serial hands to
    /// Form1.updateUI.
    /// </summary>
    class Adapter
    {
        public TextBox log_box = new TextBox();
        public ComboBox cb_com = new ComboBox();
        public Button bt_open = new Button();
        public CheckBox cb_log = new CheckBox();
        public List<string> ui = new List<string>();
        public Log log;
        public Serial serial;

        public Adapter()
        {
            log = new Log(log_box);
            serial = new Serial(log, cb_com, bt_open, (id, str) => ui.Add(id + ":" + str), cb_log);
        }
    }
}
