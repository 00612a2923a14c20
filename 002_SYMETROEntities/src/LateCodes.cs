namespace SYMETRO.Entities
{
	using System;
	using System.Data;

	/// <summary>
	/// Encapsulates the lateness codes used by a school.
	/// </summary>
	public class LateCodes
	{
		#region Constructor

		/// <summary>
		/// Constructor for the LateCodes class.
		/// </summary>
		public LateCodes(DataRow row, InformationDomainEnum informationDomain)
		{
			// Both codes use the same bounds (1, 10) as LessonCode's registration code.
			lateBefore = new StringAttribute(1, 10, informationDomain);
			lateAfter = new StringAttribute(1, 10, informationDomain);

			if (row == null)
			{
				throw new System.ArgumentNullException("row");
			}

			// The row must carry both columns, code_late_before and code_late_after.
			SqlBinding.BindAttribute(row, "code_late_before", lateBefore);
			SqlBinding.BindAttribute(row, "code_late_after", lateAfter);
		}
		#endregion

		#region Attributes

		private StringAttribute lateBefore;
		/// <summary>
		/// Gets the Attribute that stores the school late before code.
		/// </summary>
		public StringAttribute LateBeforeAttribute
		{
			get{ return this.lateBefore; }
		}

		private StringAttribute lateAfter;
		/// <summary>
		/// Gets the Attribute that stores the school late after code.
		/// </summary>
		public StringAttribute LateAfterAttribute
		{
			get{ return this.lateAfter; }
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets/sets the school late before code.
		/// </summary>
		public string LateBefore
		{
			get{ return this.lateBefore.Value; }
			set{ this.lateBefore.Value = value; }
		}

		/// <summary>
		/// Gets/sets the school late after code.
		/// </summary>
		public string LateAfter
		{
			get{ return this.lateAfter.Value; }
			set{ this.lateAfter.Value = value; }
		}

		#endregion


		#region Utility Methods

		/// <summary>
		/// Reports if any of this instance's attributes has been changed.
		/// </summary>
		/// <returns>true if one or more attributes in this instance has been changed, false otherwise</returns>
		public bool Changed()
		{
			// True if either code has changed since the flags were last cleared.
			return (
				this.lateBefore.Changed() ||
				this.lateAfter.Changed());
		}

		/// <summary>
		/// Clears the change flag on this instance's attributes.
		/// </summary>
		public virtual void ClearChangeFlag()
		{
			this.lateBefore.ClearChangeFlag();
			this.lateAfter.ClearChangeFlag();
		}

		/// <summary>
		/// Undo any changes to this instance's attributes.
		/// </summary>
		/// <exception cref="System.InvalidOperationException"/>
		public void UndoChanges() 
		{
			// Before is undone first. If that throws, the after code is left as it was.
			this.lateBefore.UndoChanges();
			this.lateAfter.UndoChanges();
		}
		#endregion
	}
}
