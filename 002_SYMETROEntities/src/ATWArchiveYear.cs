/*
 * Holds one archived attendance year read from a data row. The base attendance-year fields are
 * bound first, then this class binds the archive's event instance id, archive date, user id and
 * login name. Changed and ClearChangeFlags both delegate to one attributes collection created over
 * this object. ToXml writes a single "year" element, which the archive-years collection uses when
 * writing all years or only changed ones.
 */
namespace SYMETRO.Entities
{
	#region Using Statements
	using System.Data;
	using System.Xml;
	#endregion

	public class ATWArchiveYear : ATWAttendanceYear
	{
		#region Construcor and Destructor

		public ATWArchiveYear(DataRow row, InformationDomainEnum informationDomain) : base(row, informationDomain)
		{
			this.yearID = new IntegerAttribute(informationDomain);
			this.archivedDate = new DateTimeAttribute(informationDomain);
			this.userID = new IntegerAttribute(informationDomain);
			this.userName = new StringAttribute(1, 32, informationDomain);
			// Change tracking for this object goes through this collection, so Changed and
			// ClearChangeFlags both answer from it.
			this.attributes = new AttributesCollection(this);

			SqlBinding.BindAttribute(row, "event_instance_id", this.yearID);
			SqlBinding.BindAttribute(row, "archived_date", this.archivedDate);
			SqlBinding.BindAttribute(row, "user_id", this.userID);
			SqlBinding.BindAttribute(row, "login_name", this.userName);
			// Flags are cleared after binding so the loaded values become the baseline; a freshly
			// read year then reports no change and is skipped by ChangesToXml.
			this.ClearChangeFlags();
		}
		#endregion

		#region Public methods
		public void ClearChangeFlags()
		{
			this.attributes.ClearChangeFlags();
		}

		public bool Changed()
		{
			return this.attributes.Changed();
		}

		#endregion

		#region Xml writing methods

		public void ToXml(XmlTextWriter writer)
		{
			writer.WriteStartElement("year");

			writer.WriteAttributeString("event_instance_id", this.yearID.Value.ToString());
			// user_id is written only when it holds a value, while event_instance_id is written
			// unconditionally.
			if (!this.userID.IsNull)
			{
				writer.WriteAttributeString("user_id", this.userID.Value.ToString());
			}
			writer.WriteEndElement();
		}
		#endregion

		#region Public Properties / attributes
		public override string ToString()
		{
			return this.YearDescAttribute.Value;
		}

		#region Private fields
		private IntegerAttribute yearID;
		private DateTimeAttribute archivedDate;
		private IntegerAttribute userID;
		private StringAttribute userName;
		private AttributesCollection attributes;
		#endregion

		#region Public Attributes
		public IntegerAttribute YearIDAttribute
		{
			get {return this.yearID;}
		}

		public DateTimeAttribute ArchivedDateAttribute
		{
			get {return this.archivedDate;}
		}

		public IntegerAttribute UserIDAttribute
		{
			get {return this.userID;}
		}

		public StringAttribute UserNameAttribute
		{
			get {return this.userName;}
		}
		#endregion

		#endregion
	}
}
