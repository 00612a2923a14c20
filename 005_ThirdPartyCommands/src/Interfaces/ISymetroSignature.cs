namespace ThirdPartyCommands.Interfaces
{
    /// <summary>
    /// What a successful partner sign-in returns.
    /// </summary>
    public interface ISymetroSignature
    {
        int Signature { get; }
        int UserId { get; }
        string AppRolePassword { get; }
    }
}
