namespace xCommons.Providers
{
    /// <summary>
    /// Handed to the base controllers, which expose it as ValidationProvider.
    /// </summary>
    public class XValidationProvider
    {
    }
}
