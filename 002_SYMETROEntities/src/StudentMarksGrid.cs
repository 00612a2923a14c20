/*
 * StudentMarksHashTable is a Hashtable that also keeps the marks passed to AddMark in its own
 * Marks collection, apart from the table's entries. StudentMarksRow is the abstract base for grid
 * rows: it supplies an empty visibility list and exposes the ID field that subclasses set.
 */
using System.Collections;


namespace SYMETRO.Entities
{
	public class StudentMarksHashTable : Hashtable
	{
        private Marks _marks;

        public StudentMarksHashTable()
        {
            _marks = new Marks();
        }

        public void AddMark(MarkBase mark)
        {
            _marks.Add(mark);
        }

        public void Add(int key1, int key2, object value)
        {        
        }
	}
	
    #region StudentMarksRow
	public abstract class StudentMarksRow : IGridAttributes
	{
		protected IntegerAttribute ID;
		
		public abstract AbstractAttribute[] Attributes { get; }

		#region IGridAttributes Members

		public AbstractAttribute[] CanChangeVisibilityAttributes
		{
			get { return new AbstractAttribute[] { }; }
		}

		public IntegerAttribute IDAttribute
		{
			get { return ID; }
		}

		#endregion
	}
	#endregion
}
