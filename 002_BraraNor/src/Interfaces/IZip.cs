/*
 * Creates an archive with the given name from an array of file paths and returns a string.
 */
namespace BraraNor.Interfaces
{
    public interface IZip
    {
        string Create(string name, string[] paths);
    }
}
