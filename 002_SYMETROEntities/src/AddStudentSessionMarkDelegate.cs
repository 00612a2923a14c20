/*
 * Delegate for a handler that takes one StudentSessionMark to add.
 */
namespace SYMETRO.Entities
{
    public delegate void AddStudentSessionMarkDelegate(StudentSessionMark _sessionMark);
}
