/*
 * Freehand tool: a press adds a new stroke, left-button moves extend it point by point, and
 * release ends it so later moves are ignored.
 */
using System.Windows.Forms;

namespace ScreenSnapr
{
	class PenTool : ToolObject
	{
		private DrawPen pen;

		public override void OnMouseDown(frmHUB drawArea, MouseEventArgs e)
		{
			pen = new DrawPen(e.X, e.Y, e.X + 1, e.Y + 1);
			AddNewObject(drawArea, pen);
		}

		public override void OnMouseMove(frmHUB drawArea, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left && pen != null)
			{
				pen.AddPoint(e.Location);
				drawArea.Refresh();
			}
		}

		public override void OnMouseUp(frmHUB drawArea, MouseEventArgs e)
		{
			pen = null;
			base.OnMouseUp(drawArea, e);
		}
	}
}
