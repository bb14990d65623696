using System;
using System.Windows.Forms;

namespace RENDATOR
{
    static class Program
    {
        /// <summary>
        /// The program's start: Form1 asks for the input files in its Load handler.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
