using System.Collections;
using System.Collections.Generic;

namespace SYMETRO.Entities
{
	/// <summary>
	/// The errors collected by one validation run, in the order they were found.
	/// </summary>
	public class ValidationErrors : CollectionBase, IEnumerable<ValidationError>
	{
		public void Add(ValidationError error)
		{
			InnerList.Add(error);
		}

		/// <summary>
		/// Appends every error of errors.
		/// </summary>
		public void Add(ValidationErrors errors)
		{
			InnerList.AddRange(errors.InnerList);
		}

		public ValidationError Item(int index)
		{
			return (ValidationError)InnerList[index];
		}

		[System.Runtime.CompilerServices.IndexerName("Entry")]
		public ValidationError this[int index]
		{
			get { return (ValidationError)InnerList[index]; }
		}

		IEnumerator<ValidationError> IEnumerable<ValidationError>.GetEnumerator()
		{
			foreach (ValidationError error in InnerList)
				yield return error;
		}

		/// <summary>
		/// A new collection holding the errors of a followed by those of b.
		/// </summary>
		public static ValidationErrors operator +(ValidationErrors a, ValidationErrors b)
		{
			ValidationErrors all = new ValidationErrors();
			if (a != null)
				all.InnerList.AddRange(a.InnerList);
			if (b != null)
				all.InnerList.AddRange(b.InnerList);
			return all;
		}
	}
}
