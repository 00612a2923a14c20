/*
 * Reads the header of a scanned sheet from one data row: two sheet IDs with their sheet numbers, a
 * global mark, the group type and name, the teacher's full name and the room. Values are fixed at
 * construction and exposed both as attribute objects and as read-only typed values.
 */
using System;
using System.Data;
using SYMETRO.Entities;

namespace SYMETRO.Entities
{
	/// <summary>
	/// The header of a scanned sheet.
	/// </summary>
	public class OMRHeader
	{
		private IntegerAttribute	sheetID;
		/// <summary>
		/// The second ID and number come from the _2 columns and sit beside the first pair.
		/// </summary>
		private IntegerAttribute	sheetID2;
		private IntegerAttribute	sheetNumber;
		private IntegerAttribute	sheetNumber2;
		private StringAttribute		globalMark;
		private StringAttribute		groupTypeAndName;
		private StringAttribute		teacher;
		private StringAttribute     room;

		public OMRHeader(DataRow row, InformationDomainEnum informationDomain)
		{
			if (row == null) 
			{
				throw new ArgumentNullException("row");
			}
			// The attributes are created before binding so the row's values can be written into
			// them.
			this.sheetID            = new IntegerAttribute(informationDomain);
			this.sheetID2           = new IntegerAttribute(informationDomain);
			this.sheetNumber		= new IntegerAttribute(informationDomain);
			this.sheetNumber2		= new IntegerAttribute(informationDomain);
			this.globalMark			= new StringAttribute(0, 200, informationDomain);
			this.groupTypeAndName	= new StringAttribute(0, 200, informationDomain);
			this.teacher			= new StringAttribute(0, 200, informationDomain);
			this.room			    = new StringAttribute(0, 200, informationDomain);

			SqlBinding.BindAttribute(row, "att_omr_sheet_id", sheetID);
			SqlBinding.BindAttribute(row, "att_omr_sheet_id_2", sheetID2);
			SqlBinding.BindAttribute(row, "sheet_number", sheetNumber);
			SqlBinding.BindAttribute(row, "sheet_number_2", sheetNumber2);
			SqlBinding.BindAttribute(row, "global_mark", globalMark);
			SqlBinding.BindAttribute(row, "GroupTypeAndName", groupTypeAndName);
			// Teacher holds the value of the TeacherFullName column.
			SqlBinding.BindAttribute(row, "TeacherFullName", teacher);
			SqlBinding.BindAttribute(row, "Room", room);
		}
		public IntegerAttribute SheetIDAttribute
		{
			get 
			{
				return this.sheetID;
			}
		}
		public IntegerAttribute SheetID2Attribute
		{
			get 
			{
				return this.sheetID2;
			}
		}
		public IntegerAttribute SheetNumberAttribute
		{
			get 
			{
				return this.sheetNumber;
			}
		}
		public IntegerAttribute SheetNumber2Attribute
		{
			get 
			{
				return this.sheetNumber2;
			}
		}
		public StringAttribute GlobalMarkAttribute
		{
			get 
			{
				return this.globalMark;
			}
		}
		public StringAttribute GroupTypeAndNameAttribute
		{
			get 
			{
				return this.groupTypeAndName;
			}
		}
		public StringAttribute TeacherAttribute
		{
			get 
			{
				return this.teacher;
			}
		}
		public StringAttribute RoomAttribute
		{
			get 
			{
				return this.room;
			}
		}


		/// <summary>
		/// No setters: values change only through the attribute objects.
		/// </summary>
		public int SheetID 
		{
			get 
			{
				return this.sheetID.Value;
			}
		}
		public int SheetID2
		{
			get 
			{
				return this.sheetID2.Value;
			}
		}
		public int SheetNumber 
		{
			get 
			{
				return this.sheetNumber.Value;
			}
		}
		public int SheetNumber2 
		{
			get 
			{
				return this.sheetNumber2.Value;
			}
		}
		public string GlobalMark 
		{
			get 
			{
				return this.globalMark.Value;
			}
		}
		public string GroupTypeAndName 
		{
			get 
			{
				return this.groupTypeAndName.Value;
			}
		}
		public string Teacher 
		{
			get 
			{
				return this.teacher.Value;
			}
		}
		public string Room 
		{
			get 
			{
				return this.room.Value;
			}
		}
		
	}
}
