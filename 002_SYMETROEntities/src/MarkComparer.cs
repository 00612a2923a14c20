/*
 * Orders marks by person ID and then by event start time, throwing ArgumentException when either
 * argument is not a MarkBase; Marks sorts its list with it after loading.
 */
using System;
using System.Collections;
using SYMETRO.Entities;

namespace SYMETRO.Entities
{
	public class MarkComparer : IComparer 
	{
		public int Compare(object x, object y)
		{
		    MarkBase mark1 = x as MarkBase; 
			MarkBase mark2 = y as MarkBase; 
			
			if (mark1 == null)
				throw new ArgumentException ("x does not inherit from MarkBase.", "x");

			if (mark2 == null)
				throw new ArgumentException ("Y is does not inherit from MarkBase.", "y");

			int result = mark1.PersonID - mark2.PersonID;
			if (result == 0)
				result = mark1.EventStart.CompareTo(mark2.EventStart);

			return result;
		}
	}
}
