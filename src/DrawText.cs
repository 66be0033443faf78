/*
 * Presents a RichTextBox on the editor panel as a shape. Its Bounds are the shape's rectangle, so
 * moving, resizing and hit-testing act on the control itself, and Draw paints its text in its own
 * font and colour.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ScreenSnapr
{
	/// <summary>
	/// A text box on the editor's panel; handles 1 to 8 run clockwise from its top-left corner.
	/// </summary>
	class DrawText : DrawObject
	{
		public RichTextBox Parent { get; private set; }

		public DrawText(RichTextBox text, int x, int y, int width, int height)
		{
			Parent = text;
			Parent.Bounds = new Rectangle(x, y, width, height);
		}

		public override int HandleCount
		{
			get { return 8; }
		}

		public override void Draw(Graphics g)
		{
			using (Brush brush = new SolidBrush(Parent.ForeColor))
				g.DrawString(Parent.Text, Parent.Font, brush, Parent.Bounds);
		}

		public override int HitTest(Point point)
		{
			// Handles count only while the shape is selected; otherwise a point on a handle falls
			// through to the body test.
			for (int i = 1; Selected && i <= HandleCount; i++)
				if (GetHandleRectangle(i).Contains(point))
					return i;
			return Parent.Bounds.Contains(point) ? 0 : -1;
		}

		public override Point GetHandle(int handleNumber)
		{
			Rectangle r = Parent.Bounds;
			int n = handleNumber;
			// For bounds (100, 100, 80, 50), handle 4 gives x = Right = 180 and y = 100 + 25 =
			// 125.
			int x = n == 1 || n >= 7 ? r.Left : n == 2 || n == 6 ? r.Left + r.Width / 2 : r.Right;
			int y = n <= 3 ? r.Top : n == 4 || n == 8 ? r.Top + r.Height / 2 : r.Bottom;
			return new Point(x, y);
		}

		public override void MoveHandleTo(Point point, int handleNumber)
		{
			Rectangle r = Parent.Bounds;
			int n = handleNumber, left = r.Left, top = r.Top, right = r.Right, bottom = r.Bottom;
			// Each edge is clamped to stay a pixel past the opposite one; handle 5 of a 40 by 20
			// box at (110, 110), dragged to (170, 150), gives a 60 by 40 box.
			if (n == 1 || n >= 7) left = Math.Min(point.X, right - 1);
			if (n >= 3 && n <= 5) right = Math.Max(point.X, left + 1);
			if (n <= 3) top = Math.Min(point.Y, bottom - 1);
			if (n >= 5 && n <= 7) bottom = Math.Max(point.Y, top + 1);
			Parent.Bounds = Rectangle.FromLTRB(left, top, right, bottom);
		}

		public override void Move(int deltaX, int deltaY)
		{
			Parent.Location = new Point(Parent.Left + deltaX, Parent.Top + deltaY);
		}

		public override bool IntersectsWith(Rectangle rectangle)
		{
			return Parent.Bounds.IntersectsWith(rectangle);
		}
	}
}
