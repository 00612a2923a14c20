namespace SYMETRO.Entities
{
	/// <summary>
	/// The object which IGridAttributes containing ID of column and row,
	/// Comemnts and stat comments,Mark code and subcode,also ReadOnly indicator
	/// </summary>
	public interface IGridCellAttributes : IGridAttributes
	{
		/// <summary>
		/// row ID 
		/// </summary>
		IntegerAttribute RowIDAttribute {get;}
		/// <summary>
		/// column ID
		/// </summary>
		IntegerAttribute ColumnIDAttribute {get;}
		/// <summary>
		/// checkes whether column is read only
		/// </summary>
		bool isReadOnly{get;}
		/// <summary>
		/// checks whether input value is valid
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		bool IsValidValue(string value);

		/// <summary>
		/// checks whether Stat comments is required or not
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		bool IsStatCommentRequired(string value);

		/// <summary>
		/// overloaded
		/// </summary>
		/// <param name="value"></param>
		/// <param name="checkCount"></param>
		/// <returns></returns>
		bool lengthofValidExternalCode(string value, bool checkCount);

		/// <summary>
		/// Mark code value.
		/// </summary>
		StringAttribute AttendanceMark{get;set;}
		/// <summary>
		/// Mins Late property 
		/// </summary>
		IntegerAttribute MinutesLate{get;set;}
		/// <summary>
		/// Comments 
		/// </summary>
		StringAttribute  Comments{get;set;}
		/// <summary>
		/// Stat Comments
		/// </summary>
		StringAttribute StatComments{get;set;}
		/// <summary>
		/// Subcode
		/// </summary>
		StringAttribute SubCode{get;set;}
		/// <summary>
		/// Subcode description
		/// </summary>
		StringAttribute SubCodeDesc{get;set;}
		/// <summary>
		/// Mark is valued or blank
		/// </summary>
		bool Blank {get;}
		/// <summary>
		/// Stat comments relating to exceptional circumstance
		/// </summary>
		StringAttribute ExceptionalCircumstanceDescription{get; set;}

	}
}
