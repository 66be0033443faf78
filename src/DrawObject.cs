/*
 * Base for every shape in the editor. A shape draws itself, hit-tests points, and reports and
 * moves handles numbered from 1. The shared members here build a pen from the shape's colour and
 * width, draw those handles, and test a selection rectangle against the handles alone.
 */
using System.Drawing;

namespace ScreenSnapr
{
	public abstract class DrawObject
	{
		public bool Selected { get; set; }
		public Color Color { get; set; }
		public int PenWidth { get; set; }

		public Pen Pen
		{
			// A new Pen is built on every read, so each caller gets its own Pen to dispose.
			get { return new Pen(Color, PenWidth); }
		}

		public abstract int HandleCount { get; }
		public abstract void Draw(Graphics g);

		/// <summary>
		/// -1 for a miss, 0 for the body, or the number of the handle hit.
		/// </summary>
		public abstract int HitTest(Point point);
		public abstract Point GetHandle(int handleNumber);
		public abstract void MoveHandleTo(Point point, int handleNumber);
		public abstract void Move(int deltaX, int deltaY);

		public virtual bool IntersectsWith(Rectangle rectangle)
		{
			for (int i = 1; i <= HandleCount; i++)
				if (rectangle.Contains(GetHandle(i)))
					return true;
			return false;
		}

		public void DrawHandles(Graphics g)
		{
			for (int i = 1; i <= HandleCount; i++)
			{
				g.FillRectangle(Brushes.Black, GetHandleRectangle(i));
				g.DrawRectangle(Pens.White, GetHandleRectangle(i));
			}
		}

		protected Rectangle GetHandleRectangle(int handleNumber)
		{
			Point p = GetHandle(handleNumber);
			// A 7 by 7 square centred on the handle: a handle at (10, 10) gives left 7, top 7,
			// width and height 7.
			return new Rectangle(p.X - 3, p.Y - 3, 7, 7);
		}
	}
}
