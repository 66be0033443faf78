/*
 * Sets Updater.AppVersion from the assembly version before frmMain is built, since the form's
 * title reads it, then runs the message loop.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace ScreenSnapr
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Updater.AppVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
			Application.EnableVisualStyles();
			Application.Run(new frmMain());
		}
	}
}
