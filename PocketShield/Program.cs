/*
 * Launches PocketShield on a Windows CE device, or brings an already running instance forward. If
 * a window titled "PShield" exists, it is raised, made topmost and sent a click, and the program
 * exits. Otherwise a registry flag picks between opening the settings program and starting the
 * lock program.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Reflection;
using Microsoft.Win32;

namespace PocketShield
{
    class Program
    {
		[ DllImport("coredll") ]
		public static extern IntPtr FindWindow(string _ClassName, string _WindowName);

		[ DllImport("coredll") ]
		public static extern bool SetWindowPos(IntPtr hwnd, IntPtr hwnd2, int x, int y, int cx, int cy, SWP uFlags);

		static readonly IntPtr HWND_TOPMOST = new IntPtr(-1);
		static readonly IntPtr HWND_NOTOPMOST = new IntPtr(-2);
		static readonly IntPtr HWND_TOP = new IntPtr(0);
		static readonly IntPtr HWND_BOTTOM = new IntPtr(1);
		
		[Flags()]
		public enum SWP :int
		{
		    SWP_ASYNCWINDOWPOS = 0x4000,
		    SWP_DEFERERASE = 0x2000,
		    SWP_DRAWFRAME = 0x0020,
		    SWP_FRAMECHANGED = 0x0020,
		    SWP_HIDEWINDOW = 0x0080,
		    SWP_NOACTIVATE = 0x0010,
		    SWP_NOCOPYBITS = 0x0100,
		    SWP_NOMOVE = 0x0002,
		    SWP_NOOWNERZORDER = 0x0200,
		    SWP_NOREDRAW = 0x0008,
		    SWP_NOREPOSITION = 0x0200,
		    SWP_NOSENDCHANGING = 0x0400,
		    SWP_NOSIZE = 0x0001,
		    SWP_NOZORDER = 0x0004,
		    SWP_SHOWWINDOW = 0x0040,
		}
		
		[DllImport("coredll.dll")]
		static extern bool SetForegroundWindow(IntPtr hWnd);
		[DllImport("coredll.dll")]
		static extern IntPtr SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

		/// <summary>
		/// Handle of the running "PShield" window, or zero when none is open.
		/// </summary>
		static IntPtr win; 	
        static void Main()
        {
        	win = FindWindow(null, "PShield");
        	if(win != IntPtr.Zero) 
        	{
        		SetForegroundWindow(win);
        		SetWindowPos(win, HWND_TOPMOST, 0, 0, 0, 0,SWP.SWP_NOMOVE | SWP.SWP_NOSIZE | SWP.SWP_SHOWWINDOW);    		
				// Sends WM_LBUTTONUP with lParam 1, which is client point x=1, y=0.
				SendMessage(win, 0x0202, 0, 1);
				return;
        	}        	
        	
        	string path = Assembly.GetExecutingAssembly().Location;
        	// Cuts the path at its last separator to leave the folder, e.g. "\Program
        	// Files\PS\app.exe" becomes "\Program Files\PS".
        	path = path.Substring(0, path.LastIndexOf(System.IO.Path.DirectorySeparatorChar));
        	
        	RegistryKey sk = Registry.LocalMachine.CreateSubKey("SOFTWARE\\PocketShield\\");
    		// A missing value defaults to 1, so a fresh install counts as a first run.
    		if ((int)sk.GetValue("FirstTime", 1) == 1)
    		{
    			sk.Close();
    			MessageBox.Show("Welcome!\r\n\r\nPlease setup your settings first.", "PocketShield");
    			Process.Start(path +"\\pckshdControler.exe", "");
    			return;
    		}
    		sk.Close();
    		// Reached only once FirstTime holds something other than 1.
    		Process.Start(path + "\\pckshd.exe", "lock");
    				
        }
    }
}
