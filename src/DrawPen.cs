/*
 * Represents a freehand pen stroke as an ordered list of points drawn as connected line segments.
 * The constructor seeds the first two points and copies color and width from the shared
 * frmHUB.currentPen. AddPoint appends points as the stroke grows, and Move shifts all of them
 * together. Drawing and hit testing walk the same consecutive pairs of points, and only the first
 * and last points are exposed as handles.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;

namespace ScreenSnapr
{
	class DrawPen : DrawLine
	{
		/// <summary>
		/// Stroke vertices in drawing order; segment i joins element i to element i+1.
		/// </summary>
		private List<Point> m_PointList;

		public DrawPen(int x1, int y1, int x2, int y2)
			: base( x1, y1, x2, y2)
		{
			m_PointList = new List<Point>();

			// Add the points
			m_PointList.Add( new Point( x1, y1 ) );
			m_PointList.Add( new Point( x2, y2 ) );
            Color = frmHUB.currentPen.Color;
            PenWidth = (int)frmHUB.currentPen.Width;
		}

		public override int HandleCount
		{
			get { return 2; }
		}

		public override void Draw( Graphics g )
		{
			g.SmoothingMode = SmoothingMode.AntiAlias;
            // Stops before the last index, so n points give n-1 segments; a list of two points
            // draws a single line.
            for (int i = 0; i < m_PointList.Count; i++)
            {
                if (i + 1 == m_PointList.Count)
                {
                    break;
                }

                Pen pen = Pen;
                g.CompositingQuality = CompositingQuality.HighQuality;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.DrawLine(pen, m_PointList[i], m_PointList[i + 1]);
                pen.Dispose();
            }
		}
        
		/// <summary>
		/// Returns 0 as soon as any segment's widened outline contains the point, and -1 when none
		/// do or when building or testing a path throws.
		/// </summary>
		public override int HitTest( Point point )
		{
            try
            {
                for (int i = 0; i < m_PointList.Count; i++)
                {
                    // check if hit
                    if (i + 1 == m_PointList.Count)
                    {
                        return -1;
                    }

                    GraphicsPath graphicsPath = new GraphicsPath();
                    graphicsPath.AddLine(m_PointList[i], m_PointList[i + 1]);

                    // Each segment's outline is 7 pixels wide so thin strokes are easy to click
                    // (Mono's GraphicsPath.Widen does nothing).
                    Pen wide = new Pen(new SolidBrush(Color.Black), 7);
                    bool hit = graphicsPath.IsOutlineVisible(point, wide);

                    wide.Dispose();

                    graphicsPath.Dispose();

                    if (hit)
                    {
                        return 0;
                    }
                }
                return -1;
            }
            catch
            {
                return -1;
            }
		}

		public override void MoveHandleTo( Point point, int handleNumber )
		{
		}

		public override Point GetHandle( int handleNumber )
		{
			// Return the point associated with a handle

			if( handleNumber == 1 )
				return m_PointList[0];		// first point
			else if( handleNumber == 2 )
				return m_PointList[ m_PointList.Count - 1 ]; // last point

			// Handle numbers other than 1 and 2 fall through to Point.Empty.
			return Point.Empty;
		}

		/// <summary>
		/// Point is a value type, so each element is replaced with a new shifted Point rather than
		/// changed in place.
		/// </summary>
		public override void Move( int deltaX, int deltaY )
		{
			// Move the object
			for( int i = 0; i < m_PointList.Count; i++ )
				m_PointList[i] = new Point( m_PointList[i].X + deltaX,
					m_PointList[i].Y + deltaY );
		}

		public void AddPoint( Point p )
		{
			m_PointList.Add( p );
		}
	}
}
