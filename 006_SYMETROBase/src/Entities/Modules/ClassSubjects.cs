using System.Data;

namespace SYMETRO.Entities
{
	/// <summary>
	/// The subjects of a report: a first subject (such as an "All" entry) and one for each row.
	/// </summary>
	public class ClassSubjects : ExtendedDataLookups
	{
		public ClassSubjects(ClassSubject nonStandardClassSubject, DataRowCollection rows)
		{
			Add(nonStandardClassSubject);
			foreach (DataRow row in rows)
			{
				Add(new ClassSubject(row));
			}
		}
	}
}
