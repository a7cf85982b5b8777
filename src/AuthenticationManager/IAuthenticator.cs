namespace AuthenticationManager
{
    /// <summary>
    /// Asks the user to prove who they are; true when they did.
    /// </summary>
    public interface IAuthenticator
    {
        bool Authenticate();
    }
}
