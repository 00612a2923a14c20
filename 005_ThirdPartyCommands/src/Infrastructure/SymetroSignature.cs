using ThirdPartyCommands.Interfaces;

namespace ThirdPartyCommands.Infrastructure
{
    /// <summary>
    /// The signature, user id and application-role password of a signed-in partner.
    /// </summary>
    public class SymetroSignature : ISymetroSignature
    {
        public int Signature { get; set; }
        public int UserId { get; set; }
        public string AppRolePassword { get; set; }
    }
}
