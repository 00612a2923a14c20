
namespace SYMETRO.Entities
{   
    /// <summary>
    /// Specify the type of event the behaviour record is associated with.
    /// </summary>
    public enum BehaviourPeriodEventType
    {
        Session = 0,
        Lesson = 1
    }
}
