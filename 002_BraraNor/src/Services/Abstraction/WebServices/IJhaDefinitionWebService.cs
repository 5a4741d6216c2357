namespace BraraNor.Services.Abstraction.WebServices
{
    /// <summary>
    /// Reads the JHA and PTT form definitions.
    /// </summary>
    public interface IJhaDefinitionWebService : IWebService
    {
    }
}
