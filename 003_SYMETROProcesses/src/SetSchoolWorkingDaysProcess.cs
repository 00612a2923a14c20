/*
 * Loads and saves the working-days record of one academic year, identified by an academic year ID.
 * Construction first refreshes the academic year cache for today's date and the user's selected
 * academic year. GetSchoolWorkingDays replaces the held record with whatever is stored for a given
 * year. SaveDetails validates the record and sends it as XML inside a transaction. Undo, Valid and
 * the save all act on the record held in the private field.
 */
using System;
using System.Data;
using SYMETRO.Entities;
using System.Runtime.CompilerServices;

namespace SYMETRO.Processes
{
        /// <summary>
        /// Loads and saves the school working days for an academic year.
        /// </summary>
        /// 
        public sealed class SetSchoolWorkingDaysProcess : AbstractProcess
        {
            private const string MSG_SAVE_FAILED = "School Working Days Details not saved.";
            
            /// <summary>
            /// Valid, Undo and save all act on this private field.
            /// </summary>
            private SchoolWorkingDays m_schoolWorkingDays = new SchoolWorkingDays();

            /// <summary>
            /// The public field and the private field refer to the same instance from construction
            /// and after each load.
            /// </summary>
            public SchoolWorkingDays schoolWorkingDays = new SchoolWorkingDays();
            
            #region Constructors

            public SetSchoolWorkingDaysProcess()
            {

                // Points the public field at the private instance before any load takes place.
                schoolWorkingDays = m_schoolWorkingDays;
                loadAcademicYears();
            }


            #endregion


            #region Internal Methods
            [MethodImpl(MethodImplOptions.NoInlining)]
            [DatabaseCommandAttribute("symetro.curr_pix_SelectCurrAcademicYear_Load")]
            private void loadAcademicYears()
            {
                System.Data.IDbCommand cmd = this.createDatabaseCommandFromAttribute();
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                // Filters academic years by today's date and by the academic year chosen in the
                // user's options. The result refills the shared AcademicYearCache.
                addCommandParameter(cmd, "@effective_date", System.DateTime.Today);
                addCommandParameter(cmd, "@acad_year_event_Instance_id", UserOptionsCache.UserOptions.AcademicYearEventInstanceID);
                
                System.Data.DataTable dataTable = Cache.CurrentDatabase.RetrieveDataTable(cmd);
                AcademicYearCache.Populate(dataTable);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            [DatabaseCommandAttribute("symetro.att_pix_india_get_school_working_days")]
            private void loadSchoolWorkingDays(IntegerAttribute year)
            {
                System.Data.IDbCommand cmd = this.createDatabaseCommandFromAttribute();
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                addCommandParameter(cmd, "@AcadYearId", year);
                System.Data.DataSet dataSet = new DataSet();
                dataSet = Cache.CurrentDatabase.RetrieveDataSet(cmd);

                    // When no rows are found, both fields are reset to empty working days.
                    if (dataSet.Tables[0].Rows.Count > 0)
                    {
                        // Only the first table is read. A fresh object replaces the old one, so
                        // any unsaved edits are lost.
                        m_schoolWorkingDays = new SchoolWorkingDays(dataSet.Tables[0]);
                        schoolWorkingDays = m_schoolWorkingDays;
                        
                    }
                    else
                    {
                        m_schoolWorkingDays = new SchoolWorkingDays();
                        schoolWorkingDays = m_schoolWorkingDays;
                    }

            }

            public bool SaveDetails(IntegerAttribute year)
            {
                bool status = false;

                // Returns false when validation fails or when the save command itself throws. No
                // database call is made for invalid data.
                status = save(year);

                return status;
            }

            public void GetSchoolWorkingDays(IntegerAttribute year)
            {
               
                loadSchoolWorkingDays(year);

               
            }


            [MethodImpl(MethodImplOptions.NoInlining)]
            [DatabaseCommandAttribute("symetro.att_pix_india_save_school_working_days")]
            private bool save(IntegerAttribute year)
            {
                bool status = false;
                // Invalid working days are not sent, and the method then returns false without a
                // message.
                if (this.Valid())
                {
                    System.Data.IDbCommand cmd = this.createDatabaseCommandFromAttribute();
                    cmd.CommandType = System.Data.CommandType.StoredProcedure;
                    addCommandParameter(cmd, "@AcadYearId", year);
                    // The whole record is sent as a single XML parameter built by GetSaveXML.
                    addCommandParameter(cmd, "@working_days", m_schoolWorkingDays.GetSaveXML());

                    using (DatabaseTransaction myTransaction = new DatabaseTransaction())
                    {
                        try
                        {
                            status = Cache.CurrentDatabase.ExecuteNoResult(cmd);
                            // Commit runs only after the command returns. Any exception rolls the
                            // transaction back and is shown to the user as an error status instead
                            // of being rethrown.
                            myTransaction.Commit();
                        }
                        catch (System.Exception that)
                        {
                            // Roll back the transaction. 
                            myTransaction.RollBack();
                            Cache.StatusMessage(MSG_SAVE_FAILED + that.Message, UserMessageEventEnum.Error);

                        }
                    }
                }
                return status;
            }

            #endregion


            #region Public Methods

            public SchoolWorkingDays SchoolWorkingDays
            {
                get
                {
                    return this.m_schoolWorkingDays;
                }
                // The setter changes only the private field, so SchoolWorkingDaysAttribute keeps
                // returning the earlier instance until the next load. Valid and save use the new
                // value.
                set
                {
                    this.m_schoolWorkingDays = value;
                }
            }

            public SchoolWorkingDays SchoolWorkingDaysAttribute
            {
                get
                {
                    return this.schoolWorkingDays;
                }
            }

            /// <summary>
            /// Reverts unsaved changes on the private record only.
            /// </summary>
            public void Undo()
            {
                this.m_schoolWorkingDays.UndoChanges();
            }

            public bool Valid()
            {
                return (this.m_schoolWorkingDays.Valid());

            }
            #endregion
        }
    }
