/*
 * Declares lookups of an instance's save, mod and log paths, name and id, plus async config
 * generation.
 */
using System.Threading.Tasks;

namespace StarBound.API
{
	public interface IInstance
	{
		public string GetSavePath(string path);
		public string GetModPath(string path);
		public string GetLogPath(string path);
		public string GetInstanceName(string path);
		public int GetInstanceId(string path);
		public Task GenerateConfig(string path);
	}
}
