/*
 * An ordered list of Scope objects. Although its base is read-only, it can be added to, removed
 * from and cleared, and it can be searched by position or by code.
 */
using System;
using System.Collections;

namespace SYMETRO.Entities
{
	#region Scopes

	/// <summary>
	/// Summary description for Scopes.
	/// Scopes - Is a collection of Scope objects
	/// </summary>
	public class Scopes : ReadOnlyCollectionBase
	{
		private InformationDomainEnum informationDomain;
	
		public Scopes(InformationDomainEnum informationDomain)
		{
			this.informationDomain = informationDomain;
		}

		public void Add(Scope scope)
		{
			if (scope == null)
				throw new ArgumentNullException("scope");

			InnerList.Add(scope);
		}

		/// <summary>
		/// Removes the first entry equal to scope. Scope does not override Equals, so the match is
		/// by reference, and removing a scope that is not in the list changes nothing.
		/// </summary>
		public void Remove(Scope scope)
		{
			if (scope == null)
				throw new ArgumentNullException("scope");

			InnerList.Remove(scope);
		}

		public void Clear()
		{
			InnerList.Clear();
		}

		public Scope this[int index]
		{
			get { return (Scope)InnerList[index];}
		}

		/// <summary>
		/// A linear search that returns the first scope whose code matches, or null when none does.
		/// </summary>
		public Scope this[string code]
		{
			get 
			{ 
		
				for (int index = 0; index < InnerList.Count; index++)
				{
					if (((Scope) InnerList[index]).Code == code)
						return (Scope)InnerList[index];
				}

				return null; 
			}
		}
	}

	#endregion //Scopes
}
