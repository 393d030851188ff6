// Stand-in for the suite's lock screen, pckshd.exe, which is not in this source: a window titled
// PShield that prints its arguments when it starts and a line for each tap with its position.
using System;
using System.Windows.Forms;

namespace PocketShield
{
    class Pckshd
    {
        static void Main(string[] args)
        {
            Console.WriteLine("pckshd started: " + string.Join(" ", args));
            Form window = new Form();
            window.Text = "PShield";
            window.MouseUp += delegate(object sender, MouseEventArgs e) { Console.WriteLine("tap at " + e.X + "," + e.Y); };
            Application.Run(window);
        }
    }
}
