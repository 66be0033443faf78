/*
 * Starts the program once for all tests by invoking its private Main on a background STA thread,
 * then waits for its first form to show. Test collections run one at a time because they share
 * that instance and its settings. Do runs code on the form's thread with Invoke, and Until polls a
 * condition. Drag and Mouse raise mouse events by calling Control's protected handlers through
 * reflection, while Xdotool sends real input through the external tool.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ScreenSnapr;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// The program, started by its own Main on a UI thread of its own; tests act on that thread.
	/// </summary>
	static class App
	{
		public static readonly frmMain Main = Start();

		static frmMain Start()
		{
			Thread ui = new Thread(() => typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null));
			ui.SetApartmentState(ApartmentState.STA);
			ui.IsBackground = true;
			ui.Start();
			Until(() => Application.OpenForms.Count > 0 && Application.OpenForms[0].Visible);
			return (frmMain)Application.OpenForms[0];
		}

		public static T Do<T>(Func<T> f) { return (T)Main.Invoke(f); }
		public static void Do(Action a) { Main.Invoke(a); }

		public static void Until(Func<bool> done)
		{
			// Polls up to 100 times at 100 ms, about ten seconds, then asserts the condition once
			// more.
			for (int i = 0; i < 100 && !done(); i++)
				Thread.Sleep(100);
			Assert.True(done());
		}

		public static frmHUB[] Editors()
		{
			return Do(() => Application.OpenForms.OfType<frmHUB>().ToArray());
		}

		public static void Click(frmHUB hub, string item)
		{
			Do(() => hub.bar.Items.Cast<ToolStripItem>().First(i => i.Text == item).PerformClick());
		}

		/// <summary>
		/// Presses the left button at the first point, moves through the others, releases at the last.
		/// </summary>
		public static void Drag(Control c, params int[] xy)
		{
			Do(() =>
			{
				// Points (10, 10, 40, 10, 60, 10) give a press at (10, 10), moves to (40, 10) and
				// (60, 10), and a release at (60, 10).
				for (int i = 0; i < xy.Length; i += 2)
				{
					string step = i == 0 ? "Down" : "Move";
					Mouse(c, step, xy[i], xy[i + 1]);
				}
				Mouse(c, "Up", xy[xy.Length - 2], xy[xy.Length - 1]);
			});
		}

		static void Mouse(Control c, string step, int x, int y)
		{
			typeof(Control).GetMethod("OnMouse" + step, BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(c, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
		}

		public static int Pixel(Image image, int x, int y)
		{
			return ((Bitmap)image).GetPixel(x, y).ToArgb();
		}

		public static void Xdotool(string args)
		{
			Process.Start("xdotool", args).WaitForExit();
		}
	}
}
