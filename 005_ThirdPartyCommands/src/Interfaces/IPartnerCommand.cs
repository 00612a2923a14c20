namespace ThirdPartyCommands.Interfaces
{
    /// <summary>
    /// A command that a partner runs on the school database.
    /// </summary>
    public interface IPartnerCommand
    {
    }
}
