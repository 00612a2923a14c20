/*
 * Models dated occurrences of session events and a collection that finds them by start time. Each
 * SessionEventInstance binds its row into attributes and derives a short column heading from its
 * start. SessionEventInstances keeps instances in row order in InnerList and also in a Hashtable
 * keyed by start time. IsContinuous and GetWeeksData combine a hash lookup with list positions.
 * Both stores are filled only by Populate, so it must run before any lookup.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;

namespace SYMETRO.Entities
{
    public class SessionEventInstance : IGridColumnBandAttributes
    {
        private IntegerAttribute _eventInstanceID;
        private IntegerAttribute _eventID;
        private DateTimeAttribute _eventStart;
        private DateTimeAttribute _eventEnd;
        private StringAttribute _sessionAMPM;
        private BoolAttribute _sessionInUse;
        private StringAttribute _columnText;
        private InformationDomainEnum informationDomain;

        /// <summary>
        /// The heading is formatted from the bound start after all binding, so event_start must be
        /// bound first. The format gives the culture's abbreviated day name, a line break, then day
        /// and month as dd/MM.
        /// </summary>
        public SessionEventInstance(DataRow row, InformationDomainEnum informationDomain)
        {
            if (row == null)
            {
                throw new ArgumentNullException("row is null");
            }
            this.informationDomain = informationDomain;
            _eventInstanceID = new IntegerAttribute(1, informationDomain);
            _eventID = new IntegerAttribute(1, informationDomain);
            _eventStart = new DateTimeAttribute(informationDomain);
            _eventEnd = new DateTimeAttribute(informationDomain);
            _sessionAMPM = new StringAttribute(0, 2, informationDomain);
            _sessionInUse = new BoolAttribute(informationDomain);
            // This attribute has no column of its own. It is filled from the start time at the end
            // of the constructor.
            _columnText = new StringAttribute(0, 5, informationDomain);

            SqlBinding.BindAttribute(row, "event_instance_id", _eventInstanceID);
            SqlBinding.BindAttribute(row, "event_id", _eventID);
            SqlBinding.BindAttribute(row, "event_start", _eventStart);
            SqlBinding.BindAttribute(row, "event_end", _eventEnd);
            SqlBinding.BindAttribute(row, "am_pm", _sessionAMPM);
            SqlBinding.BindAttribute(row, "session_in_use", _sessionInUse);

            //Create the column string for H:Day D:DayNumber M:Month
            _columnText.Value = _eventStart.Value.ToString("ddd\ndd/MM");
        }

        public IntegerAttribute EventInstanceIDAttribute
        {
            get
            {
                return _eventInstanceID;
            }
        }

        public int EventInstanceID
        {
            get
            {
                return _eventInstanceID.Value;
            }
        }

        public IntegerAttribute EventIDAttribute
        {
            get
            {
                return _eventID;
            }
        }

        public int EventID
        {
            get
            {
                return _eventID.Value;
            }
        }

        public DateTimeAttribute EventStartAttribute
        {
            get
            {
                return _eventStart;
            }
        }

        public DateTime EventStart
        {
            get
            {
                return _eventStart.Value;
            }
        }

        public DateTimeAttribute EventEndAttribute
        {
            get
            {
                return _eventEnd;
            }
        }

        public DateTime EventEnd
        {
            get
            {
                return _eventEnd.Value;
            }
        }

        public BoolAttribute SessionInUseAttribute
        {
            get
            {
                return _sessionInUse;
            }
        }

        public bool SessionInUse
        {
            get
            {
                return _sessionInUse.Value;
            }
        }

        public StringAttribute SessionAMPMAttribute
        {
            get
            {
                return _sessionAMPM;
            }
        }
        public string SessionAMPM
        {
            get
            {
                return _sessionAMPM.Value;
            }
        }
        /// <summary>
        /// Only the AM/PM text is offered as a grid column. Rows are banded by the day-and-date
        /// heading and keyed by the instance ID.
        /// </summary>
        public AbstractAttribute[] Attributes
        {
            get
            {
                return new AbstractAttribute[]{_sessionAMPM};
            }
        }
        public AbstractAttribute[] CanChangeVisibilityAttributes
        {
            get
            {
                return new AbstractAttribute[0];
            }
        }
        public IntegerAttribute IDAttribute
        {
            get
            {
                return _eventInstanceID;
            }
        }
        public StringAttribute BandingAttribute
        {
            get
            {
                return _columnText;
            }
        }
    }

    public class SessionEventInstances : CollectionBase
    {
        private InformationDomainEnum informationDomain;

        /// <summary>
        /// Maps each EventStart to its instance, so start times must be unique within one
        /// collection.
        /// </summary>
        private Hashtable _sessionEventInstances = new Hashtable();

        /// <summary>
        /// When omitted, the domain takes the enum's default value. Populate passes it to each
        /// instance it builds.
        /// </summary>
        public SessionEventInstances(InformationDomainEnum informationDomain = default(InformationDomainEnum))
        {
            this.informationDomain = informationDomain;
        }

        /// <summary>
        /// Each instance is appended to InnerList before its key is added. A repeated start time
        /// makes Hashtable.Add throw ArgumentException with that instance already in the list.
        /// </summary>
        public void Populate(DataTable data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            foreach (DataRow row in data.Rows)
            {
                SessionEventInstance instance = new SessionEventInstance(row, informationDomain);
                InnerList.Add(instance);
                _sessionEventInstances.Add(instance.EventStart, instance);
            }
        }
        /// <summary>
        /// Throws on null rather than returning -1.
        /// </summary>
        public int IndexOf(SessionEventInstance instance)
        {
            if (instance == null)
            {
                throw new ArgumentNullException("instance is null");
            }
            return InnerList.IndexOf(instance);
        }
        /// <summary>
        /// Hashtable returns null for an unknown start, so this indexer gives null rather than
        /// throwing.
        /// </summary>
        public SessionEventInstance this[DateTime eventStart]
        {
            get
            {
                return (SessionEventInstance)_sessionEventInstances[eventStart];
            }
        }
        /// <summary>
        /// eventEnd is looked up as a start key, so it must be the start time of the following
        /// instance. Returns true when that instance sits directly after the first in row order,
        /// e.g. indexes 4 and 5 give 4 + 1 == 5. A time with no instance looks up null, whose
        /// IndexOf is -1.
        /// </summary>
        public bool IsContinuous(DateTime eventStart, DateTime eventEnd)
        {
            SessionEventInstance sessionInstanceStart =
                (SessionEventInstance)_sessionEventInstances[eventStart];
            SessionEventInstance sessionInstanceEnd =
                (SessionEventInstance)_sessionEventInstances[eventEnd];

            return (InnerList.IndexOf(sessionInstanceStart) + 1 == InnerList.IndexOf(sessionInstanceEnd));
        }

        /// <summary>
        /// Copies instances from startIndex to endIndex inclusive, so 0 and 6 give seven entries.
        /// Returns null when either index is at or past Count. A startIndex above endIndex gives an
        /// empty list.
        /// </summary>
        public List<SessionEventInstance> GetWeeksData(int startIndex, int endIndex)
        {
            if (startIndex >=  InnerList.Count || endIndex >= InnerList.Count)
                return null;
            List<SessionEventInstance> weeksData = new List<SessionEventInstance>();
            for (int i = startIndex; i <= endIndex; i++)
            {
                weeksData.Add((SessionEventInstance)InnerList[i]);
            }
            return weeksData;
        }
    }
}
