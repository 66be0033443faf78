/*
 * Abstract base for shapes given by two end points, deriving from DrawObject.
 */
namespace ScreenSnapr
{
	abstract class DrawLine : DrawObject
	{
		protected DrawLine(int x1, int y1, int x2, int y2)
		{
		}
	}
}
