using System;
using System.Windows.Forms;
using WorkSystem;

namespace Designer
{
    /// <summary>
    /// The program's start: one main window for the AppType named on the command line
    /// (EZDesign when none is named).
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            AppType app = AppType.EZDesign;
            if (args.Length > 0)
            {
                app = (AppType)Enum.Parse(typeof(AppType), args[0], true);
            }
            Application.EnableVisualStyles();
            Application.Run(new MainForm(app));
        }
    }
}
