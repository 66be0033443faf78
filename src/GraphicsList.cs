using System.Drawing;
using System.Collections;
using System.Collections.Generic;

namespace ScreenSnapr
{
	public class GraphicsList
	{
		private ArrayList graphicsList;
        private Stack<DrawObject> redo;
        private const string entryCount = "Count";
        private const string entryType = "Type";

		public GraphicsList()
		{
			// Create an empty list
			graphicsList = new ArrayList();
            redo = new Stack<DrawObject>();
		}

        public void Redo()
        {
            if (redo.Count == 0) { return; }

            // Index 0 is the newest shape, so a redone shape goes back on top.
            graphicsList.Insert(0, redo.Pop());
        }

        public void Undo()
        {
            if (graphicsList.Count == 0) { return; }

            // Undo always takes index 0, the most recently added shape, and keeps it for Redo.
            redo.Push(this[0]);
            DeleteAtIndex(0);
        }

		public void Draw( Graphics g )
		{
			// Draw each object in the list
		
			int Count = graphicsList.Count;

			// Draw in reverse order to make sure that if a
			// shape is on top of another, the top one is drawn last
			for( int i = Count-1; i >= 0; i-- )
			{
				DrawObject obj = (DrawObject) graphicsList[i];
				obj.Draw( g );
				if( obj.Selected )
					obj.DrawHandles( g );
			}
		}

		public List<DrawObject> GetShapesInRect(Rectangle rectangle)
		{
			// List of all shapes that intersect with the given rectangle

            List<DrawObject> found = new List<DrawObject>();

			// Every shape is unselected here, even those outside the rectangle; callers select
			// from the returned list.
			UnselectAll();

			// Get all objects in our list.
			foreach( DrawObject obj in graphicsList )
			{
				// see if it intersects the rectangle
				if( obj.IntersectsWith( rectangle ) )
				{
					found.Add( obj );
				}
			}

			return found;
		}

		public bool Clear()
		{
			// Reports whether anything was removed; the redo stack is left as it is.
			bool result = ( graphicsList.Count > 0 );

			// Clear all objects in the list
			graphicsList.Clear();

			return result;
		}

		public int Count
		{
			get { return graphicsList.Count; }
		}

		public DrawObject this[ int index ]
		{
			get 
			{ 
				// Index into the list of objects

				if( index < 0 || index >= graphicsList.Count )
					return null;

				return (DrawObject) graphicsList[ index ];
			}
		}

		// Selection
        public int SelectionCount
        {
            get {
                // Get a count of how many objects are selected

                int count = 0;

                foreach (DrawObject obj in graphicsList)
                {
                    if (obj.Selected)
                        count++;
                }

                return count;
            }
        }
        
        public DrawObject GetSelectedObject( int index )
		{
			// Get the nth selected object
			int currIndex = -1;

			foreach( DrawObject obj in graphicsList )
			{
				if( obj.Selected )
				{
					currIndex++;
					if( currIndex == index )
						return obj;
				}
			}

			return null;
		}

		public void Add( DrawObject obj )
		{
			// Add a shape to our list
			graphicsList.Insert(0,obj);
            // Any new shape clears the redo history, so redo only restores shapes removed since
            // the last add.
            redo.Clear();
		}

		public List<DrawObject> GetSelected()
		{
			// Get all selected objects

			int Count = graphicsList.Count;

            List<DrawObject> result = new List<DrawObject>();

			for( int i = Count-1; i >= 0; i-- )
			{
				if( ((DrawObject)graphicsList[i]).Selected )
				{
					result.Add( (DrawObject) graphicsList[i] );
				}
			}

			return result;
		}

		public void UnselectAll()
		{
			// Make all objects unselected
			foreach( DrawObject obj in graphicsList )
				obj.Selected = false;
		}
		

		public bool DeleteSelection()
		{
			// Remove all selected objects

			bool RemovedSomething = false;

			int Count = graphicsList.Count;

			// Walking backwards keeps the remaining indexes valid while items are removed.
			for( int i = Count-1; i >= 0; i-- )
			{
				if( ((DrawObject)graphicsList[i]).Selected )
				{
                    // A text shape owns a live control, which must be hidden because removing the
                    // shape alone would leave it on screen.
                    if (graphicsList[i].GetType() == typeof(DrawText))
                    {
                        (graphicsList[i] as DrawText).Parent.Visible = false;
                    }

                    // Deleted shapes go onto the redo stack, so Redo can bring them back.
                    redo.Push((DrawObject)graphicsList[i]);
					graphicsList.RemoveAt( i );
					RemovedSomething = true;
                }
			}

			return RemovedSomething;
		}

        /// <summary>
        /// Removes without touching the redo stack; an out-of-range index throws.
        /// </summary>
        public void DeleteAtIndex(int i)
        {
            graphicsList.RemoveAt(i);
        }
	}
}
