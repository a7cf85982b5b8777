namespace Registration
{
    using Licensing;

    /// <summary>
    /// Whether the program is registered, as the licence service says.
    /// </summary>
    public static class RegistrationState
    {
        public static bool IsRegistered() => LicenseService.Instance2().IsRegistered();
    }
}
