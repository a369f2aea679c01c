/*
 * Contract for an asynchronous popup that yields a yes/no answer.
 */
using System.Threading.Tasks;

namespace Core.API
{
    public interface IPopup
    {
        Task<bool> GetPath();
    }
}
