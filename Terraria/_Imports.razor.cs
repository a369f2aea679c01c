/*
 * Declares the partial _Imports class in the Terraria namespace, with component, HTTP and app
 * namespace imports.
 */
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Microsoft.JSInterop;
using System.Net.Http;
using System.Net.Http.Json;
using Terraria;
using Terraria.Models;
using Terraria.ViewModel;

namespace Terraria
{
    public partial class _Imports
    {
        /// <summary>
        /// Execute has an empty body and does nothing.
        /// </summary>
        protected void Execute()
        {
        }
    }
}
