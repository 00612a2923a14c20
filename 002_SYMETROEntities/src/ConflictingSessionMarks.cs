/*
 * Builds a list of ConflictingSessionMark entities, one per table row, each linked to its attendee
 * through the row's PersonID. Change tracking, undo and validation act first on the list attribute
 * itself, then on each mark. ChangedMarksCollections gathers the marks edited since the last
 * baseline.
 */
using System.Collections;
using System.Data;

namespace SYMETRO.Entities {
  using System.Collections.Generic;

  public class ConflictingSessionMarks : ListAttribute {
    private InformationDomainEnum m_InformationDomain;
    private ValidationErrors m_Errors = new ValidationErrors();

    public ValidationErrors Errors { get { return m_Errors; } }

    public ConflictingSessionMark this[int index] { get { return (ConflictingSessionMark)Value[index]; } }

    public ConflictingSessionMarks(InformationDomainEnum informationDomain)
      : base(informationDomain) {
      m_InformationDomain = informationDomain;
    }

    /// <summary>
    /// Appends to whatever the list already holds, and each row's PersonID must unbox to int. The
    /// list's change flag is cleared afterwards so that loading does not count as a change.
    /// </summary>
    public void Populate(DataTable data, InformationDomainEnum informationDomain, ATWAttendees attendees) {
      foreach (DataRow row in data.Rows) {
        ATWAttendee attendee = attendees.Attendee((int)row["PersonID"]);
        ConflictingSessionMark conflictingMark = new ConflictingSessionMark(row, attendee, informationDomain);
        Add(conflictingMark);
      }
      ClearChangeFlag();
    }

    public void Add(ConflictingSessionMark mark) {
      Value.Add(mark);
    }

    protected override IList createEmptyList() {
      return new ArrayList();
    }

    /// <summary>
    /// Returns as soon as the list itself or any single mark reports a change.
    /// </summary>
    public bool Changed() {
      bool changed = base.isChanged();
      if (changed) {
        return changed;
      }

      foreach (ConflictingSessionMark mark in Value) {
        changed = changed || mark.Changed();
        if (changed) {
          break;
        }
      }

      return changed;
    }

    public void UndoChanges() {
      base.UndoChanges();
      foreach (ConflictingSessionMark mark in Value) {
        mark.UndoChanges();
      }
    }

    public void ClearChangeFlags() {
      base.ClearChangeFlag();
      foreach (ConflictingSessionMark mark in Value) {
        mark.ClearChangeFlags();
      }
    }

    /// <summary>
    /// Each mark's result overwrites valid, so the return value comes from the error count: one
    /// failing mark makes it false even if later marks pass. The first error's message becomes
    /// ValidationFailureDescription.
    /// </summary>
    public bool Valid() {
      bool valid = base.Valid();
      if (valid) {
        m_Errors.Clear();
        foreach (ConflictingSessionMark mark in Value) {
          if (mark != null) {
            valid = mark.Valid();
            m_Errors += mark.Errors;
          }
        }
      }
      else {
        m_Errors.Add(new ValidationError("Validation error encountered in Conflicting Session Marks", "", null));
      }

      if (m_Errors.Count > 0) {
        ValidationFailureDescription = m_Errors.Item(0).Message;
      }
      return (m_Errors.Count == 0);
    }

    /// <summary>
    /// The new collection holds the same mark objects, not copies, so edits made through it change
    /// the originals.
    /// </summary>
    public ConflictingSessionMarks ChangedMarksCollections() {
      ConflictingSessionMarks changedConflictingMarks = new ConflictingSessionMarks(InformationDomainEnum.Attendance);
      foreach (ConflictingSessionMark mark in Value) {
        if (mark.Changed())
        {
          changedConflictingMarks.Add(mark);
        }
      }

      return changedConflictingMarks;
    }
  }
}
