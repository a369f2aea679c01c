/*
 * Contract for asynchronously picking a file by name and returning its path.
 */
using System.Threading.Tasks;

namespace Core.API
{
    public interface IFIleBrowse
    {
        Task<string> GetFile(string name);
    }
}
