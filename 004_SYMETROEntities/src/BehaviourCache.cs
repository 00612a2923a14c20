using System;
using System.Data;
using SYMETRO.Entities.InTouch;

namespace SYMETRO.Entities
{
    /// <summary>
    /// Static cache of the lookup lists used to fill drop-downs. Every list is null until Populate
    /// has run.
    /// </summary>
    public class BehaviourCache
    {
        #region Private constructor

        /// <summary>
        /// Private constructor for singleton class.
        /// </summary>
        private BehaviourCache()
        {
        }

        #endregion Private constructor

        #region Method

        /// <summary>
        /// Return Initialised property
        /// </summary>
        public static bool Initialised
        {
            // Set to true at the very start of Populate, so it can read true even if Populate
            // later failed.
            get { return initialised; }
        }

        /// <summary>
        /// Return Detention Type Collections
        /// </summary>
        public static DetentionTypes DetentionTypes
        {
            get { return detentionTypes; }
        }

        /// <summary>
        /// Return Detention Type Collections for Logged In Person
        /// </summary>
        public static DetentionTypes DetentionTypesForCurrentUser
        {
            get { return detentionTypesforcurrentuser; }
        }
        /// <summary>
        /// Return Intervention Type Collections
        /// </summary>
        public static InterventionTypes InterventionTypes
        {
            get { return interventionTypes; }
        }

        /// <summary>
        /// Return Behaviour Time Collections
        /// </summary>
        public static BehaviourTimes BehaviourTimes
        {
            get { return behaviourTimes; }
        }


        /// <summary>
        /// Return Detention Type User Groups Collections
        /// </summary>
        public static DetentionTypeUserGroups DetentionTypeUserGroups
        {
            get { return detentiontypeusergroups; }
        }
        /// <summary>
        /// Return Logged Person User Groups Collections
        /// </summary>
        public static LoggedPersonUserGroups LoggedPersonUserGroups
        {
            get { return loggedPersonUserGroups; }
        }

        /// <summary>
        /// Return Detention Activity Collections
        /// </summary>
        public static DetentionActivities DetentionActivities
        {
            get { return detentionActivities; }
        }
        /// <summary>
        /// Return Detention Time Collections
        /// </summary>
        public static Times DetentionTimes
        {
            get { return detentionTimes; }
        }
        /// <summary>
        /// Return Days Of Week Collections
        /// </summary>
        public static DayOfWeeks DaysOfWeek
        {
            get { return daysOfWeek; }
        }
        /// <summary>
        /// Return Behaviour Role Collections
        /// </summary>
        public static BehaviourRoles BehaviourRoles
        {
            get { return behaviourRoles; }
        }
        /// <summary>
        /// Return BehaviourCommunication Collections
        /// </summary>
        public static BehaviourCommunications BehaviourCommunications
        {
            get { return behaviourCommunications; }
        }

        /// <summary>
        /// Return Behaviour Incident Role Collections
        /// </summary>
        public static BehaviourIncidentRoles BehaviourIncidentRoles
        {
            get { return s_BehaviourIncidentRoles; }
        }

        /// <summary>
        /// Return Behaviour Activity Collections
        /// </summary>
        public static BehaviourActivitys BehaviourActivitys
        {
            get { return behaviourActivitys; }
        }

        /// <summary>
        /// Return Behaviour Attendance Collections
        /// </summary>
        public static DetentionAttendances DetentionAttendances
        {
            get { return detentionAttendances; }
        }

        /// <summary>
        /// Return target type Collections
        /// </summary>
        public static TargetTypes TargetTypes
        {
            get
            {
                return targetTypes;
            }
        }

        /// <summary>
        /// Returns the Achievement types.
        /// </summary>
        public static AchievementTypes AchievementTypes
        {
            get { return achievementTypes; }
        }

        /// <summary>
        /// Returns the Behaviour types.
        /// </summary>
        public static BehaviourTypes BehaviourTypes
        {
            get { return behaviourTypes; }
        }

        /// <summary>
        /// Returns the detention attendance value that should be used when applying a detention
        /// event if the user doesn't specify a value.
        /// </summary>
        public static DetentionAttendance DefaultDetentionAttendanceValue
        {
            // Looks up the attendance entry with code "NOR". If that code is missing the result is
            // null, and it throws if Populate has not run.
            get { return DetentionAttendances.ItemByCode("NOR") as DetentionAttendance; }
        }

        /// <summary>
        /// Gets the list of bullying modes.
        /// </summary>
        public static BullyingModes BullyingModes
        {
            get { return bullyingModes; }
        }

        /// <summary>
        /// Gets the user's summary data.
        /// </summary>
        public static PersonSummary CurrentUserPersonSummary
        {
            get { return currentUserPersonSummary; }
        }

        /// <summary>
        /// Return the detention type collection
        /// </summary>
        /// <returns>Return detention type collection for populating dropdown</returns>
        public static AbstractCollection GetDetentionTypes()
        {
            return detentionTypes;
        }

        /// <summary>
        /// Return the detention type collection for logged in person
        /// </summary>
        /// <returns>Return detention type collection for populating dropdown</returns>
        public static AbstractCollection GetDetentionTypesForCurrentUser()
        {
            return detentionTypesforcurrentuser;
        }

        /// <summary>
        /// Return the intervention type collection
        /// </summary>
        /// <returns>Return intervention type collection for populating dropdown</returns>
        public static AbstractCollection GetInterventionTypes()
        {
            return interventionTypes;
        }

        /// <summary>
        /// Return the behaviour time collection
        /// </summary>
        /// <returns>Return behaviour time collection for populating dropdown</returns>
        public static AbstractCollection GetBehaviourTimes()
        {
            return behaviourTimes;
        }

        /// <summary>
        /// Return detention activity collection
        /// </summary>
        /// <returns>Return detention activity collection for populating dropdown</returns>
        public static AbstractCollection GetDetentionActivites()
        {
            return detentionActivities;
        }
        /// <summary>
        /// Return Detention Time collection
        /// </summary>
        /// <returns>Return Detention Time collection for populating dropdown</returns>
        public static AbstractCollection GetDetentionTimes()
        {
            return detentionTimes;
        }
        /// <summary>
        /// Return days of week collection
        /// </summary>
        /// <returns>Return days of week collection for populating dropdown</returns>
        public static AbstractCollection GetDaysOfWeek()
        {
            return daysOfWeek;
        }

        /// <summary>
        /// Return behaviour role collection
        /// </summary>
        /// <returns>Return behaviour role collection for populating dropdown</returns>
        public static AbstractCollection GetBehaviourRoles()
        {
            // These three getters read the public properties rather than the fields; both return
            // the same value.
            return BehaviourRoles;
        }
        /// <summary>
        /// Return behaviour communication collection
        /// </summary>
        /// <returns>Return behaviour communication collection for populating dropdown</returns>
        public static AbstractCollection GetBehaviourCommunications()
        {
            return BehaviourCommunications;
        }

        /// <summary>
        /// Return behaviour Incident Role collection
        /// </summary>
        /// <returns>Return behaviour Incident Role collection for populating dropdown</returns>
        public static AbstractCollection GetBehaviourIncidentRole()
        {
            return BehaviourIncidentRoles;
        }
        /// <summary>
        /// Return detention frequency
        /// </summary>
        /// <returns>Return detention frequency collection for populating dropdown</returns>
        public static AbstractCollection GetDetentionFrequencies()
        {
            return detentionFrequencies;
        }
        /// <summary>
        /// Return behaviour activity collection
        /// </summary>
        /// <returns>Return behaviour activity collection for populating dropdown</returns>
        public static AbstractCollection GetBehaviourActivitys()
        {
            return behaviourActivitys;
        }

        /// <summary>
        /// Return detention type user groups collection
        /// </summary>
        /// <returns>Return detention type user group collection for populating dropdown</returns>
        public static AbstractCollection GetDetentionTypeUserGroups()
        {
            return detentiontypeusergroups;
        }

        /// <summary>
        /// Return logged in person user groups collection
        /// </summary>
        /// <returns>Return logged in person user groups collection for populating dropdown</returns>
        public static AbstractCollection GetLoggedPersonUserGroups()
        {
            return loggedPersonUserGroups;
        }


        /// <summary>
        /// Return behaviour attendance collection
        /// </summary>
        /// <returns>Return behaviour attendance collection for populating dropdown</returns>
        public static AbstractCollection GetDetentionAttendances()
        {
            return detentionAttendances;
        }
        /// <summary>
        /// Return target types collection.
        /// </summary>
        /// <returns>a target types colllection.</returns>
        public static AbstractCollection GetTargetTypes()
        {
            return targetTypes;
        }
        /// <summary>
        /// Determines whether at least one active behaviour type exists.
        /// </summary>
        /// <returns>True if at least one active behaviour types exist, false otherwise.</returns>
        public static bool ActiveBehaviourTypesExist()
        {
            // Throws if Populate has not run. An empty list returns false.
            foreach (BehaviourType behaviourType in behaviourTypes.Value)
            {
                if (behaviourType.Active) return true;                
            }

            return false;
        }

        /// <summary>
        /// Determines whether at least one active achievement type exists.
        /// </summary>
        /// <returns>True if at least one active achievement types exist, false otherwise.</returns>
        public static bool ActiveAchievementTypesExist()
        {
            foreach (AchievementType achievementType in achievementTypes.Value)
            {
                if (achievementType.Active) return true;
            }

            return false;
        } 

        /// <summary>
        /// Determines whether at least one active behaviour type marked for inclusion onto
        /// the behaviour rgister exists.
        /// </summary>
        /// <returns>True if at least one active behaviour types exist, false otherwise.</returns>
        public static bool ActiveBehaviourTypesForRegisterExist()
        {
            foreach (BehaviourType behaviourType in behaviourTypes.Value)
            {
                if (behaviourType.Active && behaviourType.IncludeInRegister) return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether at least one active achievement type marked for inclusion onto
        /// the behaviour register exists.
        /// </summary>
        /// <returns>True if at least one active achievement types exist, false otherwise.</returns>
        public static bool ActiveAchievementTypesForRegisterExist()
        {
            foreach (AchievementType achievementType in achievementTypes.Value)
            {
                if (achievementType.Active && achievementType.IncludeInRegister) return true;
            }

            return false;
        }

        /// <summary>
        /// Return bullying mode collection.
        /// </summary>
        /// <returns>a bullying mode colllection.</returns>
        public static AbstractCollection GetBullyingModes()
        {
            return bullyingModes;
        }

        /// <summary>
        /// Gets the user's summary data.
        /// </summary>
        /// <returns>the user's summary data.</returns>
        public static PersonSummary GetCurrentUserPersonSummary()
        {
            return currentUserPersonSummary;
        }
        
        /// <summary>
        /// populate the cache collections,these populated collections are used for populating the dropdowns
        /// </summary>
        /// <param name="dataSet">the dataset that contain all the collection</param>
        public static void Populate(DataSet dataSet)
        {
            // The flag is set before any table is read, so an exception further down still leaves
            // Initialised true with only some lists replaced.
            BehaviourCache.initialised = true;
            // Days of week and detention times are built without the data set, not read from one
            // of its tables.
            BehaviourCache.daysOfWeek = new DayOfWeeks();
            BehaviourCache.detentionTimes = new Times();
            // Tables are looked up by position, so the data set must return its result sets in the
            // order of the TABLE_ constants below.
            BehaviourCache.detentionFrequencies = new DetentionFrequencies(dataSet.Tables[TABLE_DETENTION_FREQUENCY]);
            BehaviourCache.detentionTypes = new DetentionTypes(dataSet.Tables[TABLE_DETENTION_TYPES].Rows);
            BehaviourCache.detentionActivities = new DetentionActivities(dataSet.Tables[TABLE_DETENTION_ACTIVITES]);
            BehaviourCache.behaviourRoles = new BehaviourRoles(dataSet.Tables[TABLE_BEHAVIOUR_ROLE]);
            BehaviourCache.behaviourCommunications = new BehaviourCommunications(dataSet.Tables[TABLE_BEHAVIOUR_COMMUNICATION]);
            BehaviourCache.s_BehaviourIncidentRoles = new BehaviourIncidentRoles(dataSet.Tables[TABLE_BEHAVIOUR_ROLE_TYPE]);
            BehaviourCache.behaviourActivitys = new BehaviourActivitys(dataSet.Tables[TABLE_BEHAVIOUR_ACTIVITY]);
            BehaviourCache.detentionAttendances = new DetentionAttendances(dataSet.Tables[TABLE_DETENTION_ATTENDANCE]);
            BehaviourCache.targetTypes = new TargetTypes(dataSet.Tables[TABLE_TARGET_TYPE]);
            BehaviourCache.behaviourTypes = new BehaviourTypes(dataSet.Tables[TABLE_BEHAVIOUR_TYPES].Rows, dataSet.Tables[TABLE_BEHAVIOUR_TYPES].Columns);
            BehaviourCache.achievementTypes = new AchievementTypes(dataSet.Tables[TABLE_ACHIEVEMENT_TYPES].Rows, dataSet.Tables[TABLE_ACHIEVEMENT_TYPES].Columns);
            BehaviourCache.bullyingModes = new BullyingModes(dataSet.Tables[TABLE_BULLYING_MODES]);
            // Reads row 0 of the person summary table, so that table must hold at least one row or
            // this throws.
            BehaviourCache.currentUserPersonSummary = new PersonSummary(dataSet.Tables[TABLE_CURRENT_USER_PERSON_SUMMARY].Rows[0]);
            BehaviourCache.interventionTypes = new InterventionTypes(dataSet.Tables[TABLE_INTERVENTION_TYPES].Rows);
            BehaviourCache.behaviourTimes = new BehaviourTimes(dataSet.Tables[TABLE_BEHAVIOUR_TIMES]);
            BehaviourCache.detentiontypeusergroups = new DetentionTypeUserGroups(dataSet.Tables[TABLE_DETENTION_TYPE_USER_GROUPS]);
            BehaviourCache.loggedPersonUserGroups = new LoggedPersonUserGroups(dataSet.Tables[TABLE_LOGGED_PERSON_USER_GROUPS]);
            BehaviourCache.detentionTypesforcurrentuser = new DetentionTypes(dataSet.Tables[TABLE_DETENTION_TYPES_CURRENT_LOOGEDIN_USER].Rows);
            // Behaviour and achievement types are sorted only after every list is loaded.
            behaviourTypes.Sort();
            achievementTypes.Sort();
        }

        /// <summary>
        /// Set by the host so this layer can create alert senders without depending on their
        /// concrete types. They stay null until assigned.
        /// </summary>
        public static Func<ISendBehaviourAlertMessages> InstantiateSendBehaviourAlertMessages { get; set; }

        public static Func<ISendCumulativeAchievementAlertMessages> InstantiateSendCumulativeAchievementAlertMessages { get; set; }

        public static Func<ISendAchievementAlertMessages> InstantiateSendAchievementAlertMessages { get; set; }

        #endregion
        #region Fields

        /// <summary>
        /// Init detention type at specific table index
        /// </summary>
        private static readonly int TABLE_DETENTION_TYPES = 0;
        /// <summary>
        /// Init detention activity at specific table index
        /// </summary>
        private static readonly int TABLE_DETENTION_ACTIVITES = 1;
        /// <summary>
        /// Init behaviour role at specific table index
        /// </summary>
        private static readonly int TABLE_BEHAVIOUR_ROLE = 2;
        /// <summary>
        /// Init behaviour communication at specific table index
        /// </summary>
        private static readonly int TABLE_BEHAVIOUR_COMMUNICATION = 3;
        /// <summary>
        /// Init detention frequency at specific table index
        /// </summary>
        private static readonly int TABLE_DETENTION_FREQUENCY = 4;
        /// <summary>
        /// Init behaviour activity at specific table index
        /// </summary>
        private static readonly int TABLE_BEHAVIOUR_ACTIVITY = 5;
        /// <summary>
        /// Init behaviour attendance at specific table index
        /// </summary>
        private static readonly int TABLE_DETENTION_ATTENDANCE = 6;
        /// <summary>
        /// Init target type at specific table index
        /// </summary>
        private static readonly int TABLE_TARGET_TYPE = 7;
        /// <summary>
        /// Init behaviour incident role at specific table index
        /// </summary>
        private static readonly int TABLE_BEHAVIOUR_ROLE_TYPE = 8;
        /// <summary>
        /// Init behaviour types at specific table index
        /// </summary>
        private static readonly int TABLE_BEHAVIOUR_TYPES = 9;
        /// <summary>
        /// Init achievement types at specific table index
        /// </summary>
        private static readonly int TABLE_ACHIEVEMENT_TYPES = 10;
        /// <summary>
        /// Init bullying modes at specific table index
        /// </summary>
        private static readonly int TABLE_BULLYING_MODES = 11;
        /// <summary>
        /// Init current user person summary at specific table index
        /// </summary>
        private static readonly int TABLE_CURRENT_USER_PERSON_SUMMARY = 12;
        /// <summary>
        /// Init intervention types at specific table index
        /// </summary>
        private static readonly int TABLE_INTERVENTION_TYPES = 13;
        /// <summary>
        /// Init behaviour times at specific table index
        /// </summary>
        private static readonly int TABLE_BEHAVIOUR_TIMES = 14;
        /// <summary>
        /// Init detention type user groups at specific table index
        /// </summary>
        private static readonly int TABLE_DETENTION_TYPE_USER_GROUPS = 15;
        /// <summary>
        /// Init logged person user groups at specific table index
        /// </summary>
        private static readonly int TABLE_LOGGED_PERSON_USER_GROUPS = 16;
        /// <summary>
        /// Init detention types for logged in user at specific table index
        /// </summary>
        private static readonly int TABLE_DETENTION_TYPES_CURRENT_LOOGEDIN_USER = 17;
        /// <summary>
        /// Flag to mark whether the cache prpeoerties has been initialised.
        /// </summary>
        private static bool initialised = false;
        /// <summary>
        /// Detention type collection
        /// </summary>
        private static DetentionTypes detentionTypes;
        /// <summary>
        /// Detention Activity Cache collection
        /// </summary>
        private static DetentionActivities detentionActivities;
        /// <summary>
        /// Detention time collection
        /// </summary>
        private static Times detentionTimes;
        /// <summary>
        /// Days of week collection
        /// </summary>
        private static DayOfWeeks daysOfWeek;
        /// <summary>
        /// Behaviour role collection
        /// </summary>
        private static BehaviourRoles behaviourRoles;
        /// <summary>
        /// Behaviour communication collection
        /// </summary>
        private static BehaviourCommunications behaviourCommunications;
        /// <summary>
        /// Behaviour Incident Role Collection
        /// </summary>
        private static BehaviourIncidentRoles s_BehaviourIncidentRoles;
        /// <summary>
        /// Detention frequency collection
        /// </summary>
        private static DetentionFrequencies detentionFrequencies;
        /// <summary>
        /// Behaviour activity collection
        /// </summary>
        private static BehaviourActivitys behaviourActivitys;
        /// <summary>
        /// Detention attendance collection
        /// </summary>
        private static DetentionAttendances detentionAttendances;
        /// <summary>
        /// Target type collection
        /// </summary>
        private static TargetTypes targetTypes;
        /// <summary>
        /// Behaviour types collection
        /// </summary>
        private static BehaviourTypes behaviourTypes;
        /// <summary>
        /// Achievement types collection
        /// </summary>
        private static AchievementTypes achievementTypes;
        /// <summary>
        /// Bullying modes collection
        /// </summary>
        private static BullyingModes bullyingModes;

        /// <summary>
        /// Built from the first row of its table in Populate.
        /// </summary>
        private static PersonSummary currentUserPersonSummary;

        /// <summary>
        /// Intervention types collection
        /// </summary>
        private static InterventionTypes interventionTypes;

        /// <summary>
        /// Behaviour times collection
        /// </summary>
        private static BehaviourTimes behaviourTimes;
        /// <summary>
        /// Detention type user group collection
        /// </summary>
        private static DetentionTypeUserGroups detentiontypeusergroups;
        /// <summary>
        /// logged in person user groups collection
        /// </summary>
        private static LoggedPersonUserGroups loggedPersonUserGroups;
        /// <summary>
        /// Detention types assigned for logged in user
        /// </summary>
        private static DetentionTypes detentionTypesforcurrentuser;
        #endregion
    }
}
