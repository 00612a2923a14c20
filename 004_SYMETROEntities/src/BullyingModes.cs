using System;
using System.Data;

namespace SYMETRO.Entities
{
    /// <summary>
    /// One way a bullying incident took place. Status records whether the link to the behaviour is
    /// new, unchanged or deleted.
    /// </summary>
    public class BullyingMode : ExtendedDataLookup
    {
        public EntityStatusEnum Status;

        public BullyingMode() : base()
        {
        }

        /// <summary>
        /// Overloading the constructor and passing the corresponding
        /// column values from the specified row in the DataTable.
        /// </summary>
        /// <param name="row">Row in the DataTable.</param>
        public BullyingMode(DataRow row) : base (row)
        {
            Status = EntityStatusEnum.Unchanged;
        }

        /// <summary>
        /// Built from a lookup entity, so it counts as a new link to be inserted.
        /// </summary>
        public BullyingMode(IIDCodeDescriptionEntity entity) : this (entity, EntityStatusEnum.New)
        {
        }

        public BullyingMode(IIDCodeDescriptionEntity entity, EntityStatusEnum status) : base()
        {
            ID = entity.ID;
            Code = entity.Code;
            Description = entity.Description;
            // Always marked active, whatever the source entity says.
            Active = true;
            
            Status = status;
        }

        /// <summary>
        /// Generates the Save Xml for relationship with current BullyingModes
        /// </summary>
        /// <param name="xmlParameter">parameter containing the tables this XML will relate to</param>
        /// <param name="behaviour_id">foreign key relating the Save XML to the behaviour</param>
        public void GenerateSaveXML(DatabaseXMLParameter xmlParameter, int behaviour_id, bool forceDelete)
        {
            // forceDelete writes Deleted whatever the mode's status is, for example when the whole
            // behaviour is removed. The order must match GetBullyingModesXMLColumnsNames.
            object[] values = new object[] { behaviour_id, id, (int)(forceDelete ? EntityStatusEnum.Deleted : this.Status) };
            xmlParameter.AppendData(values);
        }

        /// <summary>
        /// Get the names of the XML columns
        /// </summary>
        public static string[] GetBullyingModesXMLColumnsNames()
        {
            return new string[] { "behaviour_id", "bullying_mode_id", "status" };
        }

    }

    /// <summary>
    /// Contains information about all the modes that appear in the Bullying Modes table in the database. 
    /// </summary>
    public class BullyingModes : ExtendedDataLookups
    {
        /// <summary>
        /// Overloading the constructor and not passing anything.
        /// </summary>
        public BullyingModes() : base()
        {
        }

        /// <summary>
        /// Overloading the constructor and passing the corresponding
        /// column values from the specified table.
        /// </summary>
        /// <param name="table">DataTable with bullying modes.</param>
        public BullyingModes(DataTable table) : base()
        {
            foreach (DataRow row in table.Rows)
            {
                Add(new BullyingMode(row));
            }
        }

        /// <summary>
        /// Creates a collecitons of bullying modes associated with a behaviour
        /// </summary>
        /// <param name="table">The database table to populate the collection from</param>
        /// <param name="behaviourId">The behaviour id with which to associate the bullying modes</param>
        public void Populate (DataTable table, int behaviourId)
        {
            Clear();

            // Populate by selecting all bullying mode Ids for the current behaviour 
            // from the linking table and then sort these into the collection of bullying modes
            // This has to be done in a loop so the collections of bullying modes can be attributed correctly
            foreach (DataRow row in table.Rows)
            {
                if (Convert.ToInt32(row["behaviour_id"]) == behaviourId)
                {
                    // Looks the mode up by ID in the cache; if the ID is not there, ItemByID's
                    // result is passed to the constructor, which reads its ID straight away.
                    BullyingMode bullyingMode = new BullyingMode(BehaviourCache.BullyingModes.ItemByID(Convert.ToInt32(row["id"])), EntityStatusEnum.Unchanged);

                    Add(bullyingMode);
                }
            }
        }

        /// <summary>
        /// Generates the XML required for database save operation.
        /// </summary>
        /// <param name="xmlParameter">parameter containing the tables this XML will relate to</param>
        /// <param name="behaviour_id">foreign key relating the Save XML to the behaviour</param>
        public void GenerateBullyingModesXML(DatabaseXMLParameter xmlParameter, int behaviour_id, bool forceDelete)
        {
            foreach (BullyingMode bullyingMode in this)
            {
                bullyingMode.GenerateSaveXML(xmlParameter, behaviour_id, forceDelete);
            }
        }
    }
}
