/*
 * Holds two commands that fetch XML text from stored procedures: one for a date range and one that
 * takes only the user. The range command keeps its start and end dates in fields that persist
 * across calls, and its ExecuteCommand overloads replace both, one or neither of them. CanExecute
 * fills null dates with min_date or max_date and then validates the range. CreateAndExecuteCommand
 * sends both dates with UserId and turns any failure into a placeholder document instead of an
 * exception.
 */
using System;
using System.Data.SqlClient;
using System.Xml;

namespace ThirdPartyCommands
{
    // ReSharper disable once InconsistentNaming
    public sealed class GetXmlUPFSM_ExceptionsCommand : PartnerCommand
    {
        /// <summary>
        /// These are the range bounds. A null start or end is replaced by one of them, and an end
        /// later than max_date makes CanExecute refuse.
        /// </summary>
        static DateTime min_date = new DateTime(2020, 1, 1);
        static DateTime max_date = new DateTime(2079, 6, 6);

        DateTime? _startDate = min_date;
        DateTime? _endDate = max_date;

        public GetXmlUPFSM_ExceptionsCommand(string server, string database, bool windowsUser = true,
            string userName = "", string password = "", int commandTimeOut = 0) : base(server, database, windowsUser,
            userName, password, commandTimeOut)
        {
        }

        /// <summary>
        /// This overload replaces only the start. _endDate keeps whatever an earlier call left, or
        /// max_date on a new instance.
        /// </summary>
        public XmlDocument ExecuteCommand(DateTime? startDate)
        {
            _startDate = startDate;
            if (CanExecute())
            {
                return Execute();
            }

            return null;
        }

        public XmlDocument ExecuteCommand(DateTime? startDate, DateTime? endDate)
        {
            _startDate = startDate;
            _endDate = endDate;
            if (CanExecute())
            {
                return Execute();
            }

            return null;
        }

        /// <summary>
        /// This overload reruns with the dates left by the previous call, or with the defaults on a
        /// new instance.
        /// </summary>
        public XmlDocument ExecuteCommand()
        {
            if (CanExecute())
            {
                return Execute();
            }

            return null;
        }

        /// <summary>
        /// The defaults are written back into the fields, so they carry into later calls. For
        /// example, ExecuteCommand(null, null) sets the start to min_date and the end to max_date
        /// and passes. A start later than the end, or an end past max_date, returns false, and
        /// ExecuteCommand then returns null without querying.
        /// </summary>
        bool CanExecute()
        {
            if (!_startDate.HasValue)
            {
                _startDate = min_date;
            }

            if (!_endDate.HasValue)
            {
                _endDate = max_date;
            }

            if (_endDate > max_date)
            {
                return false;
            }

            if (_startDate > _endDate)
            {
                return false;
            }

            return true;
        }

        public override XmlDocument CreateAndExecuteCommand(SqlConnection connection)
        {
            var xmlString = String.Empty;
            // The try covers the procedure call, the string cast and the XML parse together.
            try
            {
                if (Version == 1)
                {
                    using (var command = connection.CreateCommand())
                    {
                        command.CommandType = System.Data.CommandType.StoredProcedure;
                        command.CommandText = "symetro.tpa_pix_get_UPFSM_EXCEPTIONS_tpcommand";
                        command.Parameters.AddWithValue("@start_date", _startDate);
                        command.Parameters.AddWithValue("@end_date", _endDate);
                        command.Parameters.AddWithValue("@user_id", UserId);
                        xmlString = (string) command.ExecuteScalar();
                    }
                }

                var xmlDocument = new XmlDocument
                {
                    InnerXml = xmlString
                };
                return xmlDocument;
            }
            catch
            {
                // Any exception is swallowed here, and the caller receives a document whose root
                // element is Empty instead.
                var xmlDocument = new XmlDocument
                {
                    InnerXml = "<Empty> No Data Retrun </Empty>"
                };
                return xmlDocument;
            }
        }
    }

    // ReSharper disable once InconsistentNaming
    public sealed class GetXmlUPFSM_LookupsCommand : PartnerCommand
    {
        public GetXmlUPFSM_LookupsCommand(string server, string database, bool windowsUser = true,
            string userName = "", string password = "", int commandTimeOut = 0) : base(server, database, windowsUser,
            userName, password, commandTimeOut)
        {
        }

        public XmlDocument ExecuteCommand()
        {
            if (CanExecute())
            {
                return Execute();
            }

            return null;
        }

        bool CanExecute()
        {
            return true;
        }

        public override XmlDocument CreateAndExecuteCommand(SqlConnection connection)
        {
            var xmlString = String.Empty;

            if (Version == 1)
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.StoredProcedure;
                    command.CommandText = "symetro.tpa_pix_get_UPFSM_LOOKUPS_tpcommand";
                    command.Parameters.AddWithValue("@user_id", UserId);
                    xmlString = (string) command.ExecuteScalar();
                }
            }

            var xmlDocument = new XmlDocument
            {
                InnerXml = xmlString
            };
            return xmlDocument;
        }
    }
}
