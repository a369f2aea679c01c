using ElectronNET.API;
using ElectronNET.API.Entities;
using Microsoft.AspNetCore.Components;
using Terraria;
using YgoProPatcher;
using Core.Shared.Dialogue;
using Microsoft.JSInterop;
using Easy.MessageHub;
using Sentry;
using Core.Shared;
using Microsoft.AspNetCore.Components.Web;

namespace Jalmeto.Shared
{
    /// <summary>
    /// Layout shell: a top bar with the language selector and update badge, the shared dialog
    /// controls, the side menu, the routed page body and the bottom menu.
    /// </summary>
    public class MainLayout : MainLayoutBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "header");
            __builder.OpenElement(1, "form");
            __builder.AddAttribute(2, "class", "form-inline mt-2 mr-2 sticky-top float-right");
            __builder.OpenElement(3, "select");
            __builder.AddAttribute(4, "class", "form-control mr-2 btn btn-outline-light");
            __builder.AddAttribute(5, "value", Microsoft.AspNetCore.Components.BindConverter.FormatValue(selectedValue));
            // Two-way binding: the select shows selectedValue and writes the chosen option back to
            // it on change. The options carry no value attribute, so the bound value is the
            // option's text, e.g. "English".
            __builder.AddAttribute(6, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => selectedValue = __value, selectedValue));
            // Tells the renderer that the "value" attribute is updated by the browser, so diffing
            // does not overwrite the user's choice.
            __builder.SetUpdatesAttributeName("value");
            __builder.OpenElement(7, "option");
            __builder.AddMarkupContent(8, "Français");
            __builder.CloseElement();
            __builder.AddMarkupContent(9, "\r\n            ");
            __builder.OpenElement(10, "option");
            __builder.AddContent(11, "English");
            __builder.CloseElement();
            __builder.AddMarkupContent(12, "\r\n            ");
            __builder.OpenElement(13, "option");
            __builder.AddMarkupContent(14, "Español");
            __builder.CloseElement();
            __builder.CloseElement();
            // The history link only appears once MessageList is set; while it is null neither the
            // link nor the badge is rendered.
            if (MessageList != null)
            {
                __builder.AddMarkupContent(15, "<a role=\"button\" class=\"btn btn-outline-success\" href=\"/history\"><img src=\"assets/update.png\" alt=\"Update\"></a>");
                // A count of zero hides the badge, so no empty red badge appears next to the link.
                if (CountMessage > 0)
                {
                    __builder.OpenElement(16, "span");
                    __builder.AddAttribute(17, "class", "badge badge-danger");
                    __builder.AddContent(18, CountMessage);
                    __builder.CloseElement();
                }
            }
            __builder.CloseElement();
            // The first close ends the form and the second ends the header, so the badge stays
            // inside the form next to the select.
            __builder.CloseElement();
            __builder.AddMarkupContent(19, "\r\n");
            __builder.OpenElement(20, "div");
            __builder.AddAttribute(21, "class", "container-fluid");
            // The dialog controls are rendered once here, so every page can use them without
            // adding its own.
            __builder.OpenComponent<Core.Shared.Dialogue.Error>(22);
            __builder.CloseComponent();
            __builder.AddMarkupContent(23, "\r\n    ");
            __builder.OpenComponent<Core.Shared.Dialogue.LoadingControl>(24);
            __builder.CloseComponent();
            __builder.AddMarkupContent(25, "\r\n    ");
            __builder.OpenComponent<Core.Shared.Dialogue.AskConfirmControl>(26);
            __builder.CloseComponent();
            __builder.AddMarkupContent(27, "\r\n    ");
            __builder.OpenComponent<Core.Shared.Dialogue.AskWarningControl>(28);
            __builder.CloseComponent();
            __builder.AddMarkupContent(29, "\r\n    ");
            __builder.OpenComponent<Core.Shared.Dialogue.AskLabelControl>(30);
            __builder.CloseComponent();
            __builder.AddMarkupContent(31, "\r\n    ");
            __builder.OpenComponent<Core.Shared.Dialogue.AskSelectControl>(32);
            __builder.CloseComponent();
            __builder.AddMarkupContent(33, "\r\n    ");
            __builder.OpenComponent<NavMenu>(34);
            __builder.CloseComponent();
            __builder.AddMarkupContent(35, "\r\n    ");
            __builder.OpenElement(36, "main");
            __builder.AddAttribute(37, "role", "main");
            __builder.AddAttribute(38, "class", "col-8 col-sm-8 ml-sm-auto col-md-10 pt-3");
            __builder.OpenElement(39, "div");
            __builder.AddAttribute(40, "class", "row");
            // Body is where the router puts the current page; it sits inside the bootstrap "row"
            // div of the main column.
            __builder.AddContent(41, Body);
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(42, "\r\n");
            __builder.OpenComponent<BottomMenu>(43);
            __builder.CloseComponent();
        }
    }
}
