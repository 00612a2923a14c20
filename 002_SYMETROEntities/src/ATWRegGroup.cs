/*
 * Builds one registration group from a data row, adding tutor and room text to the base group data
 * and exposing them as a four-column list-view row of short name, description, tutor and room.
 */
using System;
using System.Data;
namespace SYMETRO.Entities
{
    public class ATWRegGroup : AbstractGroup, IATWBrowserGroup
    {
        private StringAttribute tutor;
        private StringAttribute room;
        public ATWRegGroup(InformationDomainEnum informationDomain, DataRow row, BaseGroupTypeEnum baseGroupTypeE)
            : base(baseGroupTypeE)
        {
            if (row == null)
                throw (new ArgumentNullException("row"));
            // Base fields are filled from the row first; only then are the tutor and room
            // attributes created and bound from the Tutor and RoomName columns.
            PopulateWithRow(base.BaseGroupType, row);
            this.tutor = new StringAttribute(0, 50, informationDomain);
            this.room = new StringAttribute(0, 50, informationDomain);
            SqlBinding.BindAttribute(row, "Tutor", this.tutor);
            SqlBinding.BindAttribute(row, "RoomName", this.room);
        }

        public StringAttribute Room
        {
            get { return this.room; }
        }
        public StringAttribute RegTutor
        {
            get { return this.tutor; }
        }

        public string[] BuildListViewItem()
        {
            return new string[] { ShortName, Description, RegTutor.Value, Room.Value };
        }
    }
}
