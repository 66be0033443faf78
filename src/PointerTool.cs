/*
 * State from the press carries through the drag. The press records the start point and any grabbed
 * handle, moves apply deltas since the last event, and the release turns a rubber-band drag into a
 * selection.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ScreenSnapr
{
	/// <summary>
	/// A click selects the shape hit; dragging moves the selection, or a handle, or on empty
	/// space selects the shapes in the rectangle dragged.
	/// </summary>
	class PointerTool : ToolObject
	{
		/// <summary>
		/// start is where the press was; last is the previous mouse position, used for deltas.
		/// </summary>
		private Point start, last;
		private DrawObject handleObject;
		private int handle;
		private bool selecting;

		public override void OnMouseDown(frmHUB drawArea, MouseEventArgs e)
		{
			GraphicsList list = drawArea.GraphicsList;
			start = last = e.Location;
			handleObject = null;
			selecting = false;

			for (int i = 0; i < list.Count; i++)
			{
				handle = list[i].HitTest(e.Location);
				if (handle < 0)
					continue;
				// Pressing an already selected shape keeps the rest of the selection, so a drag
				// moves all of them together.
				if (!list[i].Selected)
				{
					list.UnselectAll();
					list[i].Selected = true;
				}
				if (handle > 0)
					handleObject = list[i];
				drawArea.Refresh();
				return;
			}

			list.UnselectAll();
			selecting = true;
			drawArea.Refresh();
		}

		public override void OnMouseMove(frmHUB drawArea, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left || selecting)
				return;
			if (handleObject != null)
				handleObject.MoveHandleTo(e.Location, handle);
			else
				foreach (DrawObject o in drawArea.GraphicsList.GetSelected())
					o.Move(e.X - last.X, e.Y - last.Y);
			// last advances on every move: a press at (5, 5) then a move to (15, 15) moves each
			// selected shape by (10, 10).
			last = e.Location;
			drawArea.Refresh();
		}

		public override void OnMouseUp(frmHUB drawArea, MouseEventArgs e)
		{
			if (selecting)
			{
				Rectangle r = Rectangle.FromLTRB(Math.Min(start.X, e.X), Math.Min(start.Y, e.Y),
					Math.Max(start.X, e.X), Math.Max(start.Y, e.Y));
				foreach (DrawObject o in drawArea.GraphicsList.GetShapesInRect(r))
					o.Selected = true;
				selecting = false;
			}
			base.OnMouseUp(drawArea, e);
		}
	}
}
