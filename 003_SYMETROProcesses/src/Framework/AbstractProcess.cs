using System;

namespace SYMETRO.Processes
{
	/// <summary>
	/// Base of the processes that load and save one piece of the attendance set-up or marks.
	/// </summary>
	public abstract class AbstractProcess : ProcessBase
	{
		/// <summary>
		/// The user's wildcards in a search text as SQL LIKE wildcards: Cache.WildcardAny becomes
		/// % and ? becomes _.
		/// </summary>
		public string ReplaceWildcards(string text)
		{
			return text.Replace(SYMETRO.Entities.Cache.WildcardAny, "%").Replace("?", "_");
		}

		/// <summary>
		/// The base holds no resources of its own; derived processes release theirs first.
		/// </summary>
		public void Dispose()
		{
			GC.SuppressFinalize(this);
		}
	}
}
