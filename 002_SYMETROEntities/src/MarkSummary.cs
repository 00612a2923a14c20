/*
 * Holds one row of a mark summary: a code, its description, how many marks carry the code and
 * their percentage. Each value is bound once, in the constructor, from a named column of a data
 * row into a typed attribute. The class exposes both the attribute objects and their plain values
 * and offers no setters.
 */
using System;
using System.Data;

namespace SYMETRO.Entities
{
	public class MarkSummary
	{
        private StringAttribute code;
        private StringAttribute description;
        private IntegerAttribute markCount;
        private DoubleAttribute percent;

		public MarkSummary(DataRow row, InformationDomainEnum informationDomain)
		{
            // The row is checked before any attribute is created, so a null row leaves no partly
            // built object.
            if (row == null) throw new ArgumentNullException("row");
            this.code = new StringAttribute(0, 10, informationDomain);
            this.description = new StringAttribute(1, 32, informationDomain);
            this.markCount = new IntegerAttribute(0, informationDomain);
            this.percent = new DoubleAttribute(0.0, 100, informationDomain);
            // These column names must match the result columns of the summary query, because each
            // attribute is filled from the column of that name.
            SqlBinding.BindAttribute(row, "code", this.code);
            SqlBinding.BindAttribute(row, "description", this.description);
            SqlBinding.BindAttribute(row, "mark_count", this.markCount);
            SqlBinding.BindAttribute(row, "percent", this.percent);
		}

        public StringAttribute CodeAttribute { get { return this.code; } }
        public StringAttribute DescriptionAttribute { get { return this.description; } }
        public IntegerAttribute MarkCountAttribute { get { return this.markCount; } }
        public DoubleAttribute PercentAttribute { get { return this.percent; } }

        public string Code { get { return this.code.Value; } }
        public string Description { get { return this.description.Value; } }
        public int MarkCount { get { return this.markCount.Value; } }
        public double Percent { get { return this.percent.Value; } }
	}
}
