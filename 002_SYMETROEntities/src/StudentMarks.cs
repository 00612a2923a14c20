/*
 * Loads rows of student marks from a DataTable into a CollectionBase of StudentMark objects. Each
 * StudentMark binds seven named columns of one row into attribute objects and exposes each one as
 * an attribute and as a plain value. There is no change tracking or validation here.
 */
using System;
using System.Collections;
using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Summary description for StudentMarks.
	/// </summary>
	public class StudentMarks : System.Collections.CollectionBase
	{
		public StudentMarks()
		{
		}
		/// <summary>
		/// Appends to whatever is already held and does not clear first. A null table throws.
		/// </summary>
		public void Populate(DataTable data, InformationDomainEnum informationDomain)
		{
			if (data == null)	throw new ArgumentNullException("data");
			foreach (DataRow row in data.Rows)
			{
				StudentMark mark = new StudentMark(row, informationDomain);
				// Adding through InnerList skips CollectionBase's OnInsert and OnValidate hooks.
				InnerList.Add(mark);
			}
		}

		/// <summary>
		/// Returns the index at which the mark was stored.
		/// </summary>
		public int Add(StudentMark mark) 
		{
			return InnerList.Add(mark);
		}

		/// <summary>
		/// Read-only. An index outside the list throws ArgumentOutOfRangeException.
		/// </summary>
		public StudentMark this[int index]  
		{
			get  
			{
				return (StudentMark) InnerList[index];
			}
		}
	}

	public class StudentMark
	{
		IntegerAttribute personID;
		StringAttribute sessionORperiodNo;
		StringAttribute mark;
		DateTimeAttribute eventStart;
		DateTimeAttribute eventEnd;
		IntegerAttribute sessionNo;
		StringAttribute statMeaning;

		/// <summary>
		/// The attributes are created before binding because SqlBinding writes into existing
		/// objects. The column names must match the row's columns as written.
		/// </summary>
		public StudentMark(DataRow row, InformationDomainEnum informationDomain)
		{
			if (row == null)	throw new ArgumentNullException("row");
			personID = new IntegerAttribute(0,informationDomain);
			sessionORperiodNo = new StringAttribute(informationDomain);
			mark = new StringAttribute(informationDomain);
			eventStart = new DateTimeAttribute(informationDomain);
			eventEnd = new DateTimeAttribute(informationDomain);
			sessionNo = new IntegerAttribute(0,informationDomain);
			statMeaning = new StringAttribute(informationDomain);

			SqlBinding.BindAttribute(row,"personID",personID);
			SqlBinding.BindAttribute(row,"sessionORperiodNo",sessionORperiodNo);
			SqlBinding.BindAttribute(row,"mark",mark);
			SqlBinding.BindAttribute(row,"eventStart",eventStart);
			SqlBinding.BindAttribute(row,"eventEnd",eventEnd);
			SqlBinding.BindAttribute(row,"sessionNo",sessionNo);
			SqlBinding.BindAttribute(row,"statMeaning",statMeaning);
		}

		public IntegerAttribute PersonIDAttribute 
		{
			get
			{
				return personID;
			}
		} 
		/// <summary>
		/// Callers must use this lower-case name; the value property is SessionORperiodNo.
		/// </summary>
		public StringAttribute sessionORperiodNoAttribute 
		{
			get
			{
				return sessionORperiodNo;
			}
		} 
		public StringAttribute MarkAttribute
		{
			get
			{
				return mark;
			}
		}
		public DateTimeAttribute EventStartAttribute
		{
			get
			{
				return eventStart;
			}
		}
		public DateTimeAttribute EventEndAttribute
		{
			get
			{
				return eventEnd;
			}
		}

		public IntegerAttribute SessionNoAttribute
		{
			get
			{
				return sessionNo;
			}
		}
		public StringAttribute StatMeaningAttribute
		{
			get
			{
				return statMeaning;
			}
		}


		public int PersonID
		{
			get
			{
				return personID.Value;
			}
			set
			{
				personID.Value=value;
			}
		}

		public string SessionORperiodNo
		{
			get
			{
				return sessionORperiodNo.Value;
			}
			set
			{
				sessionORperiodNo.Value=value;
			}
		}

		public string Mark
		{
			get
			{
				return mark.Value;
			}
			set
			{
				mark.Value=value;
			}
		}
		public DateTime EventStart
		{
			get
			{
				return eventStart.Value;
			}
			set
			{
				eventStart.Value=value;
			}
		}
		public DateTime EventEnd
		{
			get
			{
				return eventEnd.Value;
			}
			set
			{
				eventEnd.Value=value;
			}
		}

		public int SessionNo
		{
			get
			{
				return sessionNo.Value;
			}
			set
			{
				sessionNo.Value=value;
			}
		}

		public string StatMeaning
		{
			get
			{
				return statMeaning.Value;
			}
			set
			{
				statMeaning.Value=value;
			}
		}
	}
}
