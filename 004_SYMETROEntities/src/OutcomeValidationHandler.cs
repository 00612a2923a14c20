/*
 * Defines a callback type that turns an outcome's presence flag and date into ValidationErrors.
 */
using SYMETRO.Entities;

namespace SYMETRO.Entities
{
	public delegate ValidationErrors OutcomeValidationDelegate(bool outcomePresent, DateAttribute outcomeDate);
}
