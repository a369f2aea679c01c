/*
 * Renders a sidebar of four links: Starbound at the root, Terraria, Cloud and Ygopro Multi. Each
 * link gets the "active" class and the screen-reader "(current)" span only when the current
 * absolute URI equals, as an exact string, the base URI resolved with that link's relative path.
 * After the first render the component subscribes to navigation changes and re-renders on each
 * one, so the highlight follows the user. Because the comparison is exact, a query string or
 * fragment on the current address stops every link from matching.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using System;
using System.Threading.Tasks;

namespace Jalmeto.Shared
{
    public class NavMenu : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "nav");
            builder.AddAttribute(1, "class", "style-scrollbar col-4 col-sm-4 col-md-2 d-sm-block sidebar");
            builder.OpenElement(2, "ul");
            builder.AddAttribute(3, "class", "nav nav-pills flex-column");
            builder.OpenElement(4, "li");
            builder.AddAttribute(5, "class", "nav-item");
            builder.OpenElement(6, "a");
            // ToAbsoluteUri("") resolves to the base URI itself, so only the bare root address
            // marks Starbound active. A root address with a query string added would not match.
            builder.AddAttribute(7, "class", MyNavigationManager.Uri == MyNavigationManager.ToAbsoluteUri("").ToString() ? "nav-link active" : "nav-link");
            builder.AddAttribute(8, "href", "/");
            builder.AddMarkupContent(9, "<img class=\"img-fluid rounded-circle\" src=\"assets/starbound.png\" alt=\"starbound\">\r\n        Starbound");
            // The active link carries the screen-reader "(current)" text.
            if (MyNavigationManager.Uri == MyNavigationManager.ToAbsoluteUri("").ToString())
                builder.AddMarkupContent(10, Current);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(11, "\r\n    ");
            builder.OpenElement(12, "li");
            builder.AddAttribute(13, "class", "nav-item");
            builder.OpenElement(14, "a");
            // With a base URI ending in a slash, "terraria" resolves to the base plus "terraria",
            // which is the same page the "/terraria" href leads to when the app is hosted at the
            // root.
            builder.AddAttribute(15, "class", MyNavigationManager.Uri == MyNavigationManager.ToAbsoluteUri("terraria").ToString() ? "nav-link active" : "nav-link");
            builder.AddAttribute(16, "href", "/terraria");
            builder.AddMarkupContent(17, "<img class=\"img-fluid rounded-circle\" src=\"assets/terraria.png\" alt=\"terraria\">\r\n        Terraria");
            if (MyNavigationManager.Uri == MyNavigationManager.ToAbsoluteUri("terraria").ToString())
                builder.AddMarkupContent(32, Current);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(18, "\r\n    ");
            builder.OpenElement(19, "li");
            builder.AddAttribute(20, "class", "nav-item");
            builder.OpenElement(21, "a");
            builder.AddAttribute(22, "class", MyNavigationManager.Uri == MyNavigationManager.ToAbsoluteUri("cloud").ToString() ? "nav-link active" : "nav-link");
            builder.AddAttribute(23, "href", "/cloud");
            builder.AddMarkupContent(24, "<img class=\"img-fluid rounded-circle\" src=\"assets/cloud.png\" alt=\"cloud\">\r\n        Cloud");
            if (MyNavigationManager.Uri == MyNavigationManager.ToAbsoluteUri("cloud").ToString())
                builder.AddMarkupContent(33, Current);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(25, "\r\n    ");
            builder.OpenElement(26, "li");
            builder.AddAttribute(27, "class", "nav-item");
            builder.OpenElement(28, "a");
            builder.AddAttribute(29, "class", MyNavigationManager.Uri == MyNavigationManager.ToAbsoluteUri("ycl").ToString() ? "nav-link active" : "nav-link");
            builder.AddAttribute(30, "href", "/ycl");
            builder.AddMarkupContent(31, "<img class=\"img-fluid rounded-circle\" src=\"assets/ycl.png\" alt=\"ygopromulti\">\r\n        Ygopro Multi");
            if (MyNavigationManager.Uri == MyNavigationManager.ToAbsoluteUri("ycl").ToString())
                builder.AddMarkupContent(34, Current);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Subscribing only when firstRender is true adds the handler once per component instance
        /// instead of once per render.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await Task.Run(() => { });
            if (firstRender)
            {
                MyNavigationManager.LocationChanged += LocationChanged;
            }
        }

        private void LocationChanged(object sender, LocationChangedEventArgs e)
        {
            // StateHasChanged re-runs BuildRenderTree, which recomputes every link's class and
            // "(current)" span against the new URI.
            StateHasChanged();
        }

        /// <summary>
        /// Visually hidden text that tells screen readers which link is the current page. It is
        /// added as raw markup.
        /// </summary>
        private const string Current = "<span class=\"sr-only\">(current)</span>";

        /// <summary>
        /// Supplied by dependency injection and used both for the URI comparisons and for the
        /// LocationChanged event.
        /// </summary>
        [Inject] private NavigationManager MyNavigationManager { get; set; }
    }
}
