/*
 * Holds one person's weekly session figures: a double for each morning and afternoon of the seven
 * days, plus two totals, each kept in an attribute object. The row constructor creates every
 * attribute first and then binds each one from a named DataRow column. The collection's Populate
 * turns each row of a DataTable into one object, in table order. Every value can be reached as a
 * plain typed property or as the attribute instance itself, and both routes read and write the
 * same field.
 */
using System.Data;
using System.Collections;

namespace SYMETRO.Entities
{
    public class PupilDaySessionMark
    {
        /// <summary>
        /// Built in createAttributes with the arguments 0 and int.MaxValue, unlike the day fields,
        /// which take only the information domain.
        /// </summary>
        private IntegerAttribute    m_Person_ID;
        private DoubleAttribute     m_Mon_AM;    
        private DoubleAttribute     m_Mon_PM;    
        private DoubleAttribute     m_Tue_AM;    
        private DoubleAttribute     m_Tue_PM;    
        private DoubleAttribute     m_Wed_AM;    
        private DoubleAttribute     m_Wed_PM;    
        private DoubleAttribute     m_Thu_AM;    
        private DoubleAttribute     m_Thu_PM;    
        private DoubleAttribute     m_Fri_AM;    
        private DoubleAttribute     m_Fri_PM;    
        private DoubleAttribute     m_Sat_AM;    
        private DoubleAttribute     m_Sat_PM;    
        private DoubleAttribute     m_Sun_AM;    
        private DoubleAttribute     m_Sun_PM;    
        /// <summary>
        /// The totals are bound from the all_AM and all_PM columns. Nothing in this class adds the
        /// daily fields into them, so they hold whatever the row or a caller supplied.
        /// </summary>
        private DoubleAttribute     m_Total_AM; 
        private DoubleAttribute     m_Total_PM;

        /// <summary>
        /// Each typed property goes straight through the attribute's Value. Both constructors call
        /// createAttributes before anything else so that these fields are never null when a
        /// property is used.
        /// </summary>
        public int PersonID { get { return m_Person_ID.Value; } set { m_Person_ID.Value = value; } }
        public double MonAM { get { return m_Mon_AM.Value; } set { m_Mon_AM.Value = value; } }
        public double MonPM { get { return m_Mon_PM.Value; } set { m_Mon_PM.Value = value; } }
        public double TueAM { get { return m_Tue_AM.Value; } set { m_Tue_AM.Value = value; } }
        public double TuePM { get { return m_Tue_PM.Value; } set { m_Tue_PM.Value = value; } }
        public double WedAM { get { return m_Wed_AM.Value; } set { m_Wed_AM.Value = value; } }
        public double WedPM { get { return m_Wed_PM.Value; } set { m_Wed_PM.Value = value; } }
        public double ThuAM { get { return m_Thu_AM.Value; } set { m_Thu_AM.Value = value; } }
        public double ThuPM { get { return m_Thu_PM.Value; } set { m_Thu_PM.Value = value; } }
        public double FriAM { get { return m_Fri_AM.Value; } set { m_Fri_AM.Value = value; } }
        public double FriPM { get { return m_Fri_PM.Value; } set { m_Fri_PM.Value = value; } }
        public double SatAM { get { return m_Sat_AM.Value; } set { m_Sat_AM.Value = value; } }
        public double SatPM { get { return m_Sat_PM.Value; } set { m_Sat_PM.Value = value; } }
        public double SunAM { get { return m_Sun_AM.Value; } set { m_Sun_AM.Value = value; } }
        public double SunPM { get { return m_Sun_PM.Value; } set { m_Sun_PM.Value = value; } }
        public double TotalAM { get { return m_Total_AM.Value; } set { m_Total_AM.Value = value; } }
        public double TotalPM { get { return m_Total_PM.Value; } set { m_Total_PM.Value = value; } }

        /// <summary>
        /// These return the field's own attribute instance rather than a copy. A value set through
        /// the attribute is therefore what the matching typed property reads back.
        /// </summary>
        public IntegerAttribute PersonIDAttribute { get { return m_Person_ID; } }
        public DoubleAttribute  MonAMAttribute { get { return m_Mon_AM; } }
        public DoubleAttribute  MonPMAttribute { get { return m_Mon_PM; } }
        public DoubleAttribute  TueAMAttribute { get { return m_Tue_AM; } }
        public DoubleAttribute  TuePMAttribute { get { return m_Tue_PM; } }
        public DoubleAttribute  WedAMAttribute { get { return m_Wed_AM; } }
        public DoubleAttribute  WedPMAttribute { get { return m_Wed_PM; } }
        public DoubleAttribute  ThuAMAttribute { get { return m_Thu_AM; } }
        public DoubleAttribute  ThuPMAttribute { get { return m_Thu_PM; } }
        public DoubleAttribute  FriAMAttribute { get { return m_Fri_AM; } }
        public DoubleAttribute  FriPMAttribute { get { return m_Fri_PM; } }
        public DoubleAttribute  SatAMAttribute { get { return m_Sat_AM; } }
        public DoubleAttribute  SatPMAttribute { get { return m_Sat_PM; } }
        public DoubleAttribute  SunAMAttribute { get { return m_Sun_AM; } }
        public DoubleAttribute  SunPMAttribute { get { return m_Sun_PM; } }
        public DoubleAttribute  TotalAMAttribute { get { return m_Total_AM; } }
        public DoubleAttribute  TotalPMAttribute { get { return m_Total_PM; } }

        /// <summary>
        /// Gives an object whose attributes are created but not bound from any data.
        /// </summary>
        public PupilDaySessionMark(InformationDomainEnum informationDomain)
        {
            createAttributes(informationDomain);
        }

        /// <summary>
        /// When row is null, no binding happens and the result is the same as from the
        /// single-argument constructor.
        /// </summary>
        public PupilDaySessionMark(DataRow row, InformationDomainEnum informationDomain)
        {
            createAttributes(informationDomain);

            if (row != null)
            {
                // The column names must match the result set that produced the row. Each call
                // binds into an attribute that createAttributes has already created.
                SqlBinding.BindAttribute(row, "person_id", m_Person_ID);
                SqlBinding.BindAttribute(row, "mon_AM", m_Mon_AM);
                SqlBinding.BindAttribute(row, "mon_PM", m_Mon_PM);
                SqlBinding.BindAttribute(row, "tue_AM", m_Tue_AM);
                SqlBinding.BindAttribute(row, "tue_PM", m_Tue_PM);
                SqlBinding.BindAttribute(row, "wed_AM", m_Wed_AM);
                SqlBinding.BindAttribute(row, "wed_PM", m_Wed_PM);
                SqlBinding.BindAttribute(row, "thu_AM", m_Thu_AM);
                SqlBinding.BindAttribute(row, "thu_PM", m_Thu_PM);
                SqlBinding.BindAttribute(row, "fri_AM", m_Fri_AM);
                SqlBinding.BindAttribute(row, "fri_PM", m_Fri_PM);
                SqlBinding.BindAttribute(row, "sat_AM", m_Sat_AM);
                SqlBinding.BindAttribute(row, "sat_PM", m_Sat_PM);
                SqlBinding.BindAttribute(row, "sun_AM", m_Sun_AM);
                SqlBinding.BindAttribute(row, "sun_PM", m_Sun_PM);
                // The totals come from columns named all_AM and all_PM, not from total_ names.
                SqlBinding.BindAttribute(row, "all_AM", m_Total_AM);
                SqlBinding.BindAttribute(row, "all_PM", m_Total_PM);
            }
        }

        /// <summary>
        /// Replaces every attribute field with a new instance. Only the person ID gets explicit
        /// construction arguments; each day and total attribute takes just the domain.
        /// </summary>
        private void createAttributes(InformationDomainEnum informationDomain)
        {
            this.m_Person_ID = new IntegerAttribute(0, int.MaxValue, informationDomain);
            m_Mon_AM = new DoubleAttribute(informationDomain);
            m_Mon_PM = new DoubleAttribute(informationDomain);
            m_Tue_AM = new DoubleAttribute(informationDomain);
            m_Tue_PM = new DoubleAttribute(informationDomain);
            m_Wed_AM = new DoubleAttribute(informationDomain);
            m_Wed_PM = new DoubleAttribute(informationDomain);
            m_Thu_AM = new DoubleAttribute(informationDomain);
            m_Thu_PM = new DoubleAttribute(informationDomain);
            m_Fri_AM = new DoubleAttribute(informationDomain);
            m_Fri_PM = new DoubleAttribute(informationDomain);
            m_Sat_AM = new DoubleAttribute(informationDomain);
            m_Sat_PM = new DoubleAttribute(informationDomain);
            m_Sun_AM = new DoubleAttribute(informationDomain);
            m_Sun_PM = new DoubleAttribute(informationDomain);
            m_Total_AM = new DoubleAttribute(informationDomain);
            m_Total_PM = new DoubleAttribute(informationDomain);
        }
    }

    /// <summary>
    /// Typed wrapper over CollectionBase that holds PupilDaySessionMark items.
    /// </summary>
    public class PupilDaySessionMarkCollection : CollectionBase
    {
        public PupilDaySessionMarkCollection() { }

        /// <summary>
        /// A null table leaves the collection unchanged. Populate appends and never clears, so
        /// calling it twice keeps the items from the first call.
        /// </summary>
        public void Populate(DataTable data, InformationDomainEnum informationDomain)
        {
            if (data != null)
            {
                foreach (DataRow row in data.Rows)
                {
                    PupilDaySessionMark PupilDaySessionMark = new PupilDaySessionMark(row, informationDomain);
                    this.InnerList.Add(PupilDaySessionMark);
                }
            }
        }

        /// <summary>
        /// Read-only indexer that casts the stored object. The index must be within 0 to Count - 1.
        /// </summary>
        public PupilDaySessionMark this[int index]
        {
            get { return (PupilDaySessionMark)this.InnerList[index]; }
        }
    }
}
