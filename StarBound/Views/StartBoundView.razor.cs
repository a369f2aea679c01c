/*
 * Home page that lists the Starbound instances. It renders a spinner until the instance list
 * arrives. It then renders one section per instance, each hosting an InstanceSB component that
 * gets that entry as its InstanceName parameter.
 */
using StarBound.Models;
using StarBound.ViewModels;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
namespace StarBound.Views
{

    [Route("/")]
    public class StarBoundView : ComponentBase
    {
        [Inject] InstanceViewModels _instanceViewModels { get; set; }
        public List<InstanceCommandModel> AvailableInstance { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col");
            builder.AddMarkupContent(2, "<h1>Starbound</h1>\r\n\r\n\r\n    ");
            builder.OpenElement(3, "div");
            // The spinner also stays when GetInstanceList returned null because the updater check
            // blocked.
            if (AvailableInstance == null)
            {
                builder.AddMarkupContent(4, "<div class=\"d-flex justify-content-center mx-auto\"><div class=\"spinner-border\" role=\"status\"><span class=\"sr-only\">Loading...</span></div></div>");
            }
            else
            {
                foreach (var instance in AvailableInstance)
                {
                    // Sequence numbers 5 to 8 repeat on every iteration. The render tree diffing
                    // accepts this for loop bodies, because the numbers mark source positions
                    // rather than items.
                    builder.OpenElement(5, "section");
                    builder.AddAttribute(6, "class", "row text-center placeholders");
                    builder.OpenComponent<InstanceSB>(7);
                    builder.AddAttribute(8, "InstanceName", instance);
                    builder.CloseComponent();
                    builder.CloseElement();
                }
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // Loading after the first render lets the spinner show first. StateHasChanged is
                // needed because OnAfterRenderAsync does not trigger another render by itself.
                AvailableInstance = await _instanceViewModels.GetInstanceList();
                StateHasChanged();
            }
        }
    }
}
