/*
 * Checks the version in the title and that the capture button opens an editor whose image matches
 * the screen.
 */
using System.Drawing;
using System.Windows.Forms;
using ScreenSnapr;
using Xunit;

namespace Tests
{
	public class StartTests
	{
		[Fact]
		public void MainWindowShowsTheVersion()
		{
			Assert.Equal(typeof(Program).Assembly.GetName().Version.ToString(), Updater.AppVersion);
			Assert.Equal("Capture " + Updater.AppVersion, App.Do(() => App.Main.Text));
		}

		[Fact]
		public void CaptureOpensTheEditorWithTheScreen()
		{
			Point p = App.Do(() => App.Main.PointToScreen(new Point(5, 5)));
			Bitmap screen = new Bitmap(1, 1);
			using (Graphics g = Graphics.FromImage(screen))
				g.CopyFromScreen(p, Point.Empty, screen.Size);
			int editors = App.Editors().Length;

			App.Do(() => ((Button)App.Main.Controls[0]).PerformClick());

			Assert.Equal(editors + 1, App.Editors().Length);
			frmHUB hub = App.Editors()[editors];
			Assert.Equal(Screen.PrimaryScreen.Bounds.Size, hub.panelFill.Image.Size);
			// A non-black sample makes the match below meaningful.
			Assert.NotEqual(Color.Black.ToArgb(), screen.GetPixel(0, 0).ToArgb());
			// Image coordinates equal screen ones only when the primary screen sits at the origin,
			// which this comparison assumes.
			Assert.Equal(screen.GetPixel(0, 0).ToArgb(), App.Pixel(hub.panelFill.Image, p.X, p.Y));
			App.Do(() => hub.Close());
		}
	}
}
