/*
 * Holds a class group's base group ID, code and description as attributes registered in an
 * AttributesCollection, which the change-tracking methods walk. ID is an alias for BaseGroupID.
 * The copy constructor and the BehaviourBrowsePeriod constructor clear the flags after copying, so
 * the new object starts unchanged. CopyClassGroup leaves the flags set, so its copied values read
 * as changes.
 */
using System;
using System.Data;
namespace SYMETRO.Entities
{
    public class ClassGroup
    {
        protected AttributesCollection attributes;
        public AttributesCollection Attributes
        {
            get { return attributes; }
        }
        private IntegerAttribute baseGroupID = new IntegerAttribute((InformationDomainEnum)0);
        private StringAttribute description = new StringAttribute(1, 32, (InformationDomainEnum)0);
        private StringAttribute code = new StringAttribute(1, 10, (InformationDomainEnum)0);

        public ClassGroup()
        {
            // Every other constructor chains here first, because Changed, UndoChanges and
            // ClearChangeFlags iterate this collection.
            attributes = new AttributesCollection(this);
        }
        public ClassGroup(DataRow row)
            : this()
        {
            Populate(row);
        }

        public ClassGroup(ClassGroup copyFrom)
            : this()
        {
            // Attribute values are cloned first, then the three fields are set explicitly, and
            // only then are the flags cleared.
            this.Attributes.CloneValues(copyFrom.Attributes, false);
            this.BaseGroupID = copyFrom.BaseGroupID;
            this.Code = copyFrom.Code;
            this.Description = copyFrom.Description;
            AbstractAttribute.ClearChangeFlags(this);
        }

        /// <summary>This constructor sets the newly instantiated class group object to the
        /// values of the BehaviourBrowsePeriod.
        ///  used for filter.
        /// </summary>
        public ClassGroup(BehaviourBrowsePeriod period)
            : this()
        {
            this.BaseGroupID = period.BaseGroupID;
            this.Code = period.Code;
            this.Description = period.Description;
            AbstractAttribute.ClearChangeFlags(this);
        }

        public void CopyClassGroup(ClassGroup aclassgroup)
        {
            this.BaseGroupID = aclassgroup.BaseGroupID;
            this.Code = aclassgroup.Code;
            this.Description = aclassgroup.Description;
        }

        #region Populate, ToString, Properties
        public void Populate(DataRow row)
        {
            // Nothing clears the change flags here, unlike the copy constructors; they are left as
            // binding sets them.
            SqlBinding.BindAttribute(row, "base_group_id", this.BaseGroupIDAttribute);
            SqlBinding.BindAttribute(row, "group_code", this.CodeAttribute);
            SqlBinding.BindAttribute(row, "group_description", this.DescriptionAttribute);
        }

        public override string ToString()
        {
            return Description;
        }

        public IntegerAttribute BaseGroupIDAttribute
        {
            get
            {
                return this.baseGroupID;
            }
        }
        public StringAttribute DescriptionAttribute
        {
            get
            {
                return this.description;
            }
        }
        public StringAttribute CodeAttribute
        {
            get
            {
                return this.code;
            }
        }

        public int BaseGroupID
        {
            get
            {
                return this.baseGroupID.Value;
            }
            set
            {
                this.baseGroupID.Value = value;
            }
        }
        /// <summary>
        /// Reads and writes the same attribute as BaseGroupID.
        /// </summary>
        public int ID
        {
            get
            {
                return this.BaseGroupID;
            }
            set
            {
                this.BaseGroupID = value;
            }
        }

        public string Description
        {
            get
            {
                return this.description.Value;
            }
            set
            {
                this.description.Value = value;
            }
        }

        public string Code
        {
            get
            {
                return this.code.Value;
            }
            set
            {
                this.code.Value = value;
            }
        }
        #endregion

        #region Attribute Functions

        public bool Changed()
        {
            // Returns on the first changed attribute; false when none changed.
            foreach (AbstractAttribute att in this.attributes)
            {
                if (att.Changed()) return true;
            }
            return false;
        }

        public void UndoChanges()
        {

            foreach (AbstractAttribute att in this.Attributes)
            {
                att.UndoChanges();
            }
        }

        public void ClearChangeFlags()
        {

            foreach (AbstractAttribute att in this.Attributes)
            {
                att.ClearChangeFlag();
            }
        }

        #endregion
    }
}
