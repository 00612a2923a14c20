/*
 * Wraps one attendance-code row as typed attributes bound by column name. It exposes ID, code and
 * description through IIDCodeDescriptionEntity, plus the statistical-mapping description. The
 * constructor rejects a null row before building anything, then creates each attribute and lets
 * SqlBinding read the att_code_id, code, description and statistical_mapping_description columns
 * into it.
 */
using System;
using System.Data;

using SYMETRO.Entities;

namespace SYMETRO.Entities
{
    public class AttendanceCode : IIDCodeDescriptionEntity
    {
        private IntegerAttribute    codeID;
        private StringAttribute     code;
        private StringAttribute     codeDescription;
        private StringAttribute     statisticalMappingDescription;

        public AttendanceCode(DataRow row, InformationDomainEnum informationDomain)
        {
            if (row == null)
                throw new ArgumentNullException("row");

            codeID = new IntegerAttribute(1, informationDomain);
            code = new StringAttribute(1, 1, informationDomain);
            codeDescription = new StringAttribute(1, 50, informationDomain);
            statisticalMappingDescription = new StringAttribute(1, 50, informationDomain);

            SqlBinding.BindAttribute(row, "att_code_id", codeID);
            SqlBinding.BindAttribute(row, "code", code);
            SqlBinding.BindAttribute(row, "description", codeDescription);
            SqlBinding.BindAttribute(row, "statistical_mapping_description", statisticalMappingDescription);

        }

        public IntegerAttribute CodeIDAttribute
        {
            get { return codeID; }
        }

        public StringAttribute CodeAttribute
        {
            get { return code; }
        }

        public StringAttribute CodeDescriptionAttribute
        {
            get { return codeDescription; }
        }

        public StringAttribute StatisticalMappingDescriptionAttribute
        {
            get { return statisticalMappingDescription; }
        }

        /// <summary>
        /// Shortcut to the attribute's Value, the same value as
        /// StatisticalMappingDescriptionAttribute.Value.
        /// </summary>
        public string StatisticalMappingDescription
        {
            get { return statisticalMappingDescription.Value; }
        }

        #region IIDCodeDescriptionEntity Members

        public int ID
        {
            get { return codeID.Value; }
        }

        /// <summary>
        /// Only Description is writable. The setter writes into the same attribute that
        /// CodeDescriptionAttribute returns, so a change is visible through both.
        /// </summary>
        public string Description
        {
            get
            {
                return codeDescription.Value;
            }
            set
            {
                codeDescription.Value = value;
            }
        }


        public string Code
        {
            get { return code.Value; }
        }

        #endregion
    }
}
