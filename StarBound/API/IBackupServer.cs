/*
 * Declares backup operations: list saves asynchronously, then restore, alias or delete one by
 * integer id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Proxy.Models;

namespace StarBound.API
{
	public interface IBackupServer
	{
		public Task<List<BackupModel>> ListSave();
		public void Restore(int id);
		public void SetAlias(int id,string alias);
		public void DeletSave(int id);
		
	}
}
