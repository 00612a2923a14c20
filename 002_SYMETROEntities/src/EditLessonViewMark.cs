/*
 * Adapts a single mark to the cell and grid interfaces used for editing lesson attendance, and
 * numbers the cells as they are added. EditLessonViewMark hands out the wrapped mark's own
 * attribute objects and forwards validation calls to it, so edits made through the grid land
 * directly on the mark. EditLessonViewMarks creates each wrapper with a fresh ID attribute taken
 * from a counter. It pairs that ID with row and column ID attributes supplied by the caller.
 */
using System;
using System.Collections;

namespace SYMETRO.Entities
{
	public class EditLessonViewMark : IGridCellAttributes, IGridAttributes 
    {
        private MarkBase mark;
        private IntegerAttribute rowID;
        private IntegerAttribute colID;
        private IntegerAttribute markID;

        public EditLessonViewMark(MarkBase mark, 
								IntegerAttribute markID,
								IntegerAttribute rowID,
								IntegerAttribute colID)
        {
            if (mark == null)
                throw new ArgumentNullException("mark");

            if (markID == null)
                throw new ArgumentNullException("markID");

            if (rowID == null)
				throw new ArgumentNullException("rowID");
				
			if (colID == null)
				throw new ArgumentNullException("colID");

            // Only lesson marks are made editable here; any other mark type keeps the ReadOnly
            // state it arrived with.
            if (mark is StudentLessonMark)
            {
                mark.MarkAttribute.ReadOnly = false;
			}

            this.mark = mark;
            this.markID = markID;
            this.rowID = rowID;
            this.colID = colID;
        }
		public MarkBase Mark {get{return mark;}}		
		public bool Blank {get {return mark.Blank;}}

		/// <summary>
		/// The setter is empty, so assigning this property has no effect; changes go through the
		/// returned attribute.
		/// </summary>
		public StringAttribute AttendanceMark
		{
			get {return mark.MarkAttribute;}
			set{}
		}
		public IntegerAttribute MinutesLate
		{
			get {return mark.MinutesLateAttribute;}
			set{}
		}		
		public StringAttribute Comments 
		{
			get {return mark.CommentsAttribute;}
			set{}
		}
		public StringAttribute StatComments 
		{
			get {return mark.StatCommentsAttribute;}
			set{}
		}
		public StringAttribute SubCode 
		{
			get {return mark.SubCodeAttribute;}
			set{}
		}
		public StringAttribute SubCodeDesc 
		{
			get {return mark.SubCodeDescAttribute;}
			set{}
		}
        public StringAttribute ExceptionalCircumstanceDescription
        {
            get { return mark.ExceptionalCircumstanceDescription; }
            set { }
        }
    	
		/// <summary>
		/// Returns a new empty array on every call, so no extra grid attributes are exposed.
		/// </summary>
		public AbstractAttribute[] Attributes {  get { return new AbstractAttribute[0];	} }
    	public AbstractAttribute[] CanChangeVisibilityAttributes { get { return new AbstractAttribute[0]; } }	
        public IntegerAttribute IDAttribute { get { return markID; } }

        public IntegerAttribute RowIDAttribute 
		{
			get {return rowID;} 
		}

		public IntegerAttribute ColumnIDAttribute 
		{
			get {return colID;} 
		}

        public bool isReadOnly
        {
            get
            {
                return mark.MarkAttribute.ReadOnly;
            }
        }

        public bool IsStatCommentRequired(string value)
        {
            return mark.IsStatCommentRequired(value);        
        }
    
        /// <summary>
        /// These checks pass unchanged to the mark, whose type decides the rules.
        /// </summary>
        public bool IsValidValue(string value)
        {
            return mark.IsValidValue(value);        
        }
        public bool lengthofValidExternalCode(string value, bool checkCount)
        {
            return mark.lengthofValidExternalCode(value, checkCount);
        }      
    }


	public class EditLessonViewMarks : System.Collections.CollectionBase
	{
        /// <summary>
        /// Holds the next ID to hand out; the post-increment gives the first cell 1, the second 2
        /// and so on, separately for each collection instance.
        /// </summary>
        private int lastID = 1;

        public void Add(MarkBase mark, 
				       IntegerAttribute rowID,
				       IntegerAttribute colID,
				       InformationDomainEnum informationDomain)
		{
			IntegerAttribute markID = new IntegerAttribute(1, informationDomain);
			markID.Value = lastID++;
			InnerList.Add(new EditLessonViewMark(mark,
											markID,
											rowID,
											colID));  
		}

        public EditLessonViewMark this[int index]
		{
			get	{	return (EditLessonViewMark)InnerList[index];  }	
		}

	}
}
