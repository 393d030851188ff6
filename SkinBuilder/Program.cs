using System;
using System.Windows.Forms;

namespace SkinBuilder
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [MTAThread]
        static void Main()
        {
            // Runs the skin editor form until the program exits after Save or Cancel.
            Application.Run(new Form1());
        }
    }
}
