/*
 * Drives one new editor per test, closed in Dispose, through toolbar clicks and simulated drags,
 * then checks shapes, text boxes and snapshot pixels.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ScreenSnapr;
using Xunit;

namespace Tests
{
	public class EditorTests : IDisposable
	{
		frmHUB hub = App.Do(() => App.Main.CaptureScreen());

		public void Dispose()
		{
			App.Do(() => hub.Close());
		}

		RichTextBox TextBox(int x, int y, int x2, int y2)
		{
			App.Click(hub, "Text");
			App.Drag(hub.panelFill, x, y, x2, y2);
			// The newest text box is expected at index 0 of the panel's controls.
			return App.Do(() => (RichTextBox)hub.panelFill.Controls[0]);
		}

		[Fact]
		public void StrokeKeepsThePenItWasDrawnWith()
		{
			frmHUB.currentPen.Color = Color.Blue;
			// The width combo is the fifth toolbar item. Width 5 and blue are picked before the
			// stroke, then the shared pen is changed to show that the stroke kept its own pen.
			App.Do(() => ((ToolStripComboBox)hub.bar.Items[4]).SelectedItem = 5);
			App.Click(hub, "Pen");
			App.Drag(hub.panelFill, 10, 10, 40, 10, 60, 10);
			frmHUB.currentPen.Color = Color.Lime;
			frmHUB.currentPen.Width = 1;

			Image image = App.Do(() => hub.Snapshot());
			// (50, 12) lies within the 5-wide blue stroke along y = 10, while (50, 15) lies
			// outside it and must match the capture.
			Assert.Equal(Color.Blue.ToArgb(), App.Pixel(image, 50, 12));
			Assert.Equal(App.Pixel(hub.panelFill.Image, 50, 15), App.Pixel(image, 50, 15));
		}

		[Fact]
		public void TextBoxIsSizedByDraggingAndDrawnInItsFontAndColour()
		{
			RichTextBox box = TextBox(100, 100, 180, 150);
			Assert.Equal(new Rectangle(100, 100, 80, 50), box.Bounds);
			Assert.Equal("Font", box.ContextMenu.MenuItems[0].Text);

			App.Do(() => { box.Text = "WW"; box.ForeColor = Color.Blue; box.Font = new Font(box.Font.FontFamily, 20); });
			Image image = App.Do(() => hub.Snapshot());
			int blue = 0;
			for (int x = 100; x < 180; x++)
				for (int y = 100; y < 150; y++)
					blue += App.Pixel(image, x, y) == Color.Blue.ToArgb() ? 1 : 0;
			Assert.True(blue > 50);
		}

		[Fact]
		public void PointerSelectsMovesResizesAndDeletes()
		{
			GraphicsList list = hub.GraphicsList;
			// Pen is the starting tool, so this draws a stroke along y = 200.
			App.Drag(hub.panelFill, 10, 200, 60, 200);
			RichTextBox box = TextBox(100, 100, 140, 120);
			App.Click(hub, "Pointer");

			// The rubber band covers both shapes; a press and release at the same empty point then
			// clears the selection.
			App.Drag(hub.panelFill, 0, 90, 300, 300);
			Assert.Equal(2, list.SelectionCount);
			App.Drag(hub.panelFill, 200, 250, 200, 250);
			Assert.Equal(0, list.SelectionCount);
			// Pressing on the stroke selects it and moves it by (10, 10). New shapes sit before
			// older ones in the list, so the stroke is list[1].
			App.Drag(hub.panelFill, 35, 201, 45, 211);
			Assert.IsType<DrawPen>(list.GetSelected().Single());
			Assert.Equal(0, list[1].HitTest(new Point(45, 210)));
			Assert.Equal(-1, list[1].HitTest(new Point(35, 200)));

			// Forwarded through the text box, this moves the box by (10, 10) to (110, 110), making
			// its bounds 110 to 150 across and 110 to 130 down.
			App.Drag(box, 5, 5, 15, 15);
			Assert.Same(box, ((DrawText)list.GetSelected().Single()).Parent);
			Assert.Equal(new Point(110, 110), box.Location);
			// The press lands on handle 5 at (150, 130), and the drag puts the bottom-right corner
			// at (170, 150).
			App.Drag(hub.panelFill, 151, 131, 170, 150);
			Assert.Equal(new Size(60, 40), box.Size);

			App.Click(hub, "Delete");
			Assert.False(box.Visible);
			Assert.IsType<DrawPen>(list[0]);
			Assert.Equal(1, list.Count);
		}

		[Fact]
		public void UndoRedoAndClear()
		{
			GraphicsList list = hub.GraphicsList;
			App.Drag(hub.panelFill, 10, 10, 20, 20);
			RichTextBox box = TextBox(100, 100, 140, 120);

			App.Click(hub, "Undo");
			Assert.False(box.Visible);
			Assert.IsType<DrawPen>(list[0]);
			App.Click(hub, "Redo");
			Assert.True(box.Visible);
			Assert.Equal(2, list.Count);

			App.Click(hub, "Undo");
			// A new stroke after an undo leaves nothing to redo, so the count stays at 2.
			App.Drag(hub.panelFill, 30, 30, 40, 40);
			App.Click(hub, "Redo");
			Assert.Equal(2, list.Count);

			App.Click(hub, "Clear");
			Assert.Equal(0, list.Count);
			Assert.False(box.Visible);
		}

		[Fact]
		public void FontMenuEditsTheTextBoxWhoseMenuWasUsed()
		{
			RichTextBox first = TextBox(100, 100, 180, 150);
			App.Drag(hub.panelFill, 300, 100, 380, 150);
			RichTextBox second = App.Do(() => (RichTextBox)hub.panelFill.Controls[0]);
			App.Do(() => first.Font = new Font(first.Font.FontFamily, 20));
			Point p = App.Do(() => first.PointToScreen(new Point(10, 10)));
			// Right-clicks the first box, moves onto the menu that opened and left-clicks there,
			// which is expected to open the Font dialog.
			App.Xdotool("mousemove " + p.X + " " + p.Y + " click 3 sleep 0.5 mousemove_relative 20 12 click 1");
			Form dialog = null;
			App.Until(() => (dialog = App.Do(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Font"))) != null);
			App.Do(() =>
			{
				dialog.Controls.OfType<ListBox>().First(l => l.Items.Contains("Bold")).SelectedItem = "Bold";
				dialog.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick();
			});
			App.Until(() => App.Do(() => first.Font.Bold));
			Assert.Equal(20, first.Font.Size);
			Assert.False(second.Font.Bold);
		}
	}
}
