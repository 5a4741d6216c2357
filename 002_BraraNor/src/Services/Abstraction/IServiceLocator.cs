/*
 * Declares a registry that maps interfaces to implementations, with lookup that can force a new
 * instance.
 */
namespace BraraNor.Services.Abstraction
{
    public interface IServiceLocator
    {
        void UnregisterAll();

        void Register<T, TImpl>() where TImpl : class, T;

        void Unregister<T>();

        T Get<T>(bool forceNewInstance = false);
    }
}
