/*
 * Base for the editor tools that frmHUB feeds mouse events to; by default only release repaints,
 * and AddNewObject clears the selection before adding a shape and repainting.
 */
using System.Windows.Forms;

namespace ScreenSnapr
{
	abstract class ToolObject
	{
		public virtual void OnMouseDown(frmHUB drawArea, MouseEventArgs e)
		{
		}

		public virtual void OnMouseMove(frmHUB drawArea, MouseEventArgs e)
		{
		}

		public virtual void OnMouseUp(frmHUB drawArea, MouseEventArgs e)
		{
			drawArea.Refresh();
		}

		protected void AddNewObject(frmHUB drawArea, DrawObject o)
		{
			drawArea.GraphicsList.UnselectAll();
			drawArea.GraphicsList.Add(o);
			drawArea.Refresh();
		}
	}
}
