/*
 * Contract for a service that holds the current configuration model, sets it, and checks it
 * asynchronously.
 */
using Core.Models;
using System;
using System.Threading.Tasks;

namespace Core.API
{
    public interface  IConfigService
    {
        public ConfigModel CurrentConfig { get; set; }

        public  void SetConfig();
        public Task<bool> CheckCOnfig();
        public Guid DownloadGuiid { get; set; }
        

    }
}
