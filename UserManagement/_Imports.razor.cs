/*
 * Holds the namespace imports shared by the module's Razor files. Execute has an empty body and
 * does nothing when called.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Microsoft.AspNetCore.Components.WebAssembly.Http;
using Microsoft.JSInterop;
namespace UserManagement
{
    public class _Imports
    {
        protected void Execute()
        {
            
        }
    }
}
