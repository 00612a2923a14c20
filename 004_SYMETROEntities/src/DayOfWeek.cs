using System;

namespace SYMETRO.Entities
{
	/// <remarks> 
	/// DayOfWeek entity class.
	/// </remarks>
	public class DayOfWeek : AbstractLookup
	{
        /// <summary>
        /// DayOfWeek entity class constructor.
        /// </summary>
        /// <param name="id">ID of day.</param>
        /// <param name="code">Code of day.</param>
        /// <param name="des">Description of day.</param>
        /// <param name="active">Is it active.</param>
        public DayOfWeek(int id, string code, string des, bool active) : base(id, code, des, active)
        {
        }
	}
}
