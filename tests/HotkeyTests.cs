/*
 * Sends real key presses through xdotool. Checks that the global hotkey opens an editor and that
 * SystemHotkey keeps only one registration at a time.
 */
using System.Threading;
using System.Windows.Forms;
using ScreenSnapr;
using Xunit;

namespace Tests
{
	public class HotkeyTests
	{
		[Fact]
		public void PressingTheHotkeyOpensTheEditor()
		{
			int editors = App.Editors().Length;
			App.Xdotool("key ctrl+shift+c");
			App.Until(() => App.Editors().Length == editors + 1);
			App.Do(() => App.Editors()[editors].Close());
		}

		[Fact]
		public void SecondRegistrationReplacesTheFirstAndATakenOneIsRefused()
		{
			SystemHotkey hotkey = App.Do(() => new SystemHotkey());
			int presses = 0;
			hotkey.Pressed += delegate { presses++; };
			// Refused because the main window already holds Ctrl+Shift+C.
			Assert.False(App.Do(() => hotkey.RegisterHotkey(Keys.Control | Keys.Shift | Keys.C)));
			Assert.True(App.Do(() => hotkey.RegisterHotkey(Keys.Control | Keys.Alt | Keys.A)));
			Assert.True(App.Do(() => hotkey.RegisterHotkey(Keys.Control | Keys.Alt | Keys.B)));

			App.Xdotool("key ctrl+alt+a ctrl+alt+b");
			App.Until(() => presses > 0);
			// Waits a little longer so that a late press for the replaced Ctrl+Alt+A would still
			// be counted.
			Thread.Sleep(500);
			Assert.Equal(1, presses);
			App.Do(() => hotkey.Dispose());
			Assert.True(App.Do(() => App.Main.Visible));
		}
	}
}
