/*
 * Holds the list of report card templates for loading, editing, validating and saving as a batch.
 * Populate builds each template from a row and passes the shared targets and subjects tables, then
 * clears the list's change flag. Delete removes new templates and only marks existing ones. Valid
 * runs each template's checks and then the list-wide uniqueness rules. The three XML builders hand
 * each template a shared DatabaseXMLParameter and pair it with the matching column names from
 * ReportCardTemplate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

  namespace SYMETRO.Entities
{


    #region Report Card Templates

    public class ReportCardTemplates : ListAttribute
    {
        #region properties

        /// <summary>
        /// Filled by CanTemplatesBeDeleted, Valid and Validate. Both CanTemplatesBeDeleted and
        /// Validate clear it first.
        /// </summary>
        public ValidationErrors Errors
        {
            get { return _Errors; }
        }
        private ValidationErrors _Errors = new ValidationErrors();

        #endregion


        #region constructors
        public ReportCardTemplates()
            : base(senInformationDomainEnum.SENUGReportCardTemplate)
        {
        }

        //Constructor
        public ReportCardTemplates(DataRowCollection rows, DataTable targets,DataTable subjects)
            : this()
        {
            Populate(rows,targets,subjects);
        }
        #endregion

        #region business logic

        /// <summary>
        /// Each template filters the full targets and subjects tables down to its own ID. The
        /// change flag is cleared afterwards so that loading does not count as a change.
        /// </summary>
        public void Populate(DataRowCollection dataRows,DataTable targets,DataTable subjetcs)
        {
            foreach (DataRow dataRow in dataRows)
            {
               Add(new ReportCardTemplate(dataRow,targets,subjetcs));
            }
            ClearChangeFlag();
        }

        public void Populate(DataTable templates,DataTable targets,DataTable subjetcs)
        {
            Populate(templates.Rows,targets,subjetcs);
        }

        public void Add(ReportCardTemplate instance)
        {
            Value.Add(instance);
        }
        #endregion

        #region AbstractAttribute Abstracts

        /// <summary>
        /// Backing storage for Value is an untyped ArrayList, which is why the methods below cast
        /// with Cast&lt;ReportCardTemplate&gt;().
        /// </summary>
        protected override IList createEmptyList()
        {
            return new ArrayList();
        }

        #endregion

        #region methods

        /// <summary>
        /// Returns null rather than throwing when the index is outside 0 to Count-1.
        /// </summary>
        public ReportCardTemplate Item(int itemIndex)
        {
            if (itemIndex < 0 || itemIndex >= Value.Count)
            {
                return null;
            }
            else
            {
                return Value[itemIndex] as ReportCardTemplate;
            }
        }

       /// <summary>
       /// A New template is simply removed from the list, while a saved one stays and is marked
       /// Deleted so the save XML can carry the delete. The return value is the template's
       /// CanDelete, and nothing changes when it is false.
       /// </summary>
       public bool Delete(ReportCardTemplate template)
       {
           if (template.CanDelete)
           {
               if (template.Status == EntityStatusEnum.New)
               {
                   Value.Remove(template);
               }
               else
               {
                   template.Status = EntityStatusEnum.Deleted;
               }
           }
         return  template.CanDelete;
       }

        public bool Changed()
        {
            return isChanged();
        }

        /// <summary>
        /// Checks the template statuses only when the base list reports no change. Because of the
        /// ||, i.Changed() only runs for templates still marked Unchanged, and it may promote them
        /// to Updated as a side effect.
        /// </summary>
        protected override bool isChanged()
        {
            bool isChangedFlag = base.isChanged();
            if (!isChangedFlag)
            {
                List<ReportCardTemplate> changedletter = (from i in Value.Cast<ReportCardTemplate>()
                                                          where i.Status != EntityStatusEnum.Unchanged || i.Changed()
                                                          select i).ToList();
                isChangedFlag = changedletter.Any();
            }
            return isChangedFlag;
        }

        /// <summary>
        /// Undoes the list first, then each template still present, which resets every remaining
        /// template's Status to Unchanged.
        /// </summary>
        public override void UndoChanges()
        {
            base.UndoChanges();

            (from i in Value.Cast<ReportCardTemplate>()
             select i).ToList().ForEach(li => li.UndoChanges());
        }

        /// <summary>
        /// Only looks at templates already marked Deleted, and reports the first one in list order
        /// whose CanDelete is false.
        /// </summary>
        public bool CanTemplatesBeDeleted()
        {
            _Errors.Clear();

            List<ReportCardTemplate> templates = (from i in Value.Cast<ReportCardTemplate>()
                                                  where (!i.CanDelete) && (i.Status == EntityStatusEnum.Deleted)
                                                  select i).Take(1).ToList();
          
            if (templates.Any())
            {
              _Errors.Add(new ValidationError(String.Format("{0} template can't be deleted as it is in use." ,templates[0].Description)));
            }

            return (!templates.Any());
        }

        /// <summary>
        /// Collects errors from the non-deleted templates that fail their own checks, and stores
        /// only the first set. Because of the &amp;&amp;, Validate runs only when no template
        /// failed, so it cannot clear the errors stored here.
        /// </summary>
        public override bool Valid()
        {
            List<ValidationErrors> errorsList = (from i in Value.Cast<ReportCardTemplate>()
                                                 where i.Status != EntityStatusEnum.Deleted && !i.Valid()
                                                 select i.ValidationErrors).ToList();
            if (errorsList.Any())
            {
                _Errors.Add(errorsList[0]);
            }

            return (!errorsList.Any() && Validate());
        }

        /// <summary>
        /// Only templates whose Status is not Unchanged are passed on, so edited templates must
        /// already have been promoted by Changed().
        /// </summary>
        public string GetSaveXML()
        {
            //Build the column parameter
            DatabaseXMLParameter xmlParam = new DatabaseXMLParameter();

            //Build a datatable of the record(s) to save
            (from i in Value.Cast<ReportCardTemplate>()
             where i.Status != EntityStatusEnum.Unchanged
             select i).ToList().ForEach(li => li.BuildSaveXML(xmlParam));

            //Create the XML
            return xmlParam.XMLContent(ReportCardTemplate.GetXMLColumnNames());
        }
        
        /// <summary>
        /// Every template is passed in, and each one's BuildSaveSubjectXML decides whether it adds
        /// rows.
        /// </summary>
        public string GetTemplateSubjectsXML()
        {
            //Build the column parameter
            DatabaseXMLParameter xmlParameter = new DatabaseXMLParameter();

            //Build a datatable of the record(s) to save

            (from i in Value.Cast<ReportCardTemplate>()
             select i).ToList().ForEach(li => li.BuildSaveSubjectXML(xmlParameter));

            //Create the XML
            return xmlParameter.XMLContent(ReportCardTemplate.GetXMLColumnNamesForSubject());
        }

        public string GetTemplateTargetsXML()
        {
            //Build the column parameter
            DatabaseXMLParameter xmlParameter = new DatabaseXMLParameter();

            //Build a datatable of the record(s) to save
            (from i in Value.Cast<ReportCardTemplate>()
             select i).ToList().ForEach(li => li.BuildSaveTargetXML(xmlParameter));

            //Create the XML
            return xmlParameter.XMLContent(ReportCardTemplate.GetXMLColumnNamesForTarget());
        }

        /// <summary>
        /// Returns true when no duplicate is found; the private check returns true when a duplicate
        /// exists, hence the negation.
        /// </summary>
        public bool Validate()
        {
            _Errors.Clear();
          return   !validateForDuplicateCodeAndDescription();
        }

        /// <summary>
        /// Pairs every template with every other one, skipping Deleted ones, and compares the
        /// trimmed values case-sensitively. For example, IDs 5 and 7 with descriptions "Maths " and
        /// "Maths" match and produce "Description 'Maths ' is duplicated". A description duplicate
        /// returns early, so at most one error is added.
        /// </summary>
        private bool validateForDuplicateCodeAndDescription()
        {
            var df = "Description and Code should be unique. {0} '{1}' is duplicated";

            #region Description

            var duplicateDescription=(from i in Value.Cast<ReportCardTemplate>()
                                      from k in Value.Cast<ReportCardTemplate>()
                                      where i.Description.Trim() == k.Description.Trim()
                                        && i.Status != EntityStatusEnum.Deleted
                                        && k.Status != EntityStatusEnum.Deleted
                                        && ((i.ID != k.ID) || (i.ID == 0 && k.ID == 0))
                                      select new { i, k }).Take(1).ToList();
            if (duplicateDescription.Any())
            {
              _Errors.Add(new ValidationError(string.Format(df, "Description", duplicateDescription[0].i.Description)));
              return _Errors.Any();
            }
                    #endregion
            
            #region Code

            var duplicateCode=(from i in Value.Cast<ReportCardTemplate>()
                              from k in Value.Cast<ReportCardTemplate>()
                              where i.Code.Trim() == k.Code.Trim()
                              && i.Status != EntityStatusEnum.Deleted
                              && k.Status != EntityStatusEnum.Deleted
                              && ((i.ID != k.ID) || (i.ID == 0 && k.ID == 0))
                              select new { i, k }).Take(1).ToList();
            if (duplicateCode.Any())
            {
              _Errors.Add(new ValidationError(string.Format(df, "Code", duplicateCode[0].i.Code)));
            }
            #endregion

            return duplicateDescription.Any() || duplicateCode.Any();
        }

        /// <summary>
        /// Unlike the validation above, this compares case-insensitively and without trimming. It
        /// skips Deleted templates and any template with the same ID, and returns false as soon as
        /// either the code or the description matches.
        /// </summary>
        public bool UniqueReportCardTemplateValue(ReportCardTemplate lookupValue)
        {
            foreach (ReportCardTemplate responseLookupValue in Value)
            {
                if ((responseLookupValue.Status != EntityStatusEnum.Deleted) && (responseLookupValue.ID != lookupValue.ID))
                {
                    if ((responseLookupValue.Code.ToUpper() == lookupValue.Code.ToUpper()) || (responseLookupValue.Description.ToUpper() == lookupValue.Description.ToUpper()))
                    {
                        return false;
                    }
                }
            }
            return true;
        }


        #endregion
    }

    #endregion
}
