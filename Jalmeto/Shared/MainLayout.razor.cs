/*
 * Builds the application's main layout by hand as a render tree. A header form holds a language
 * selector that two-way binds selectedValue. When MessageList is set, the header also shows an
 * update link with an unread-count badge. Below sits a container holding the shared dialog
 * components, the NavMenu and the main region that renders Body, with BottomMenu placed after that
 * container. selectedValue, MessageList and CountMessage are inherited from MainLayoutBase.
 */
using ElectronNET.API;
using ElectronNET.API.Entities;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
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
    public class MainLayout : MainLayoutBase
    {
        /// <summary>
        /// Each sequence number is a literal tied to its position in this method, and the renderer
        /// diffs on it. New frames need their own unused literal, and existing numbers must not be
        /// reused or computed.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "header");
            builder.OpenElement(1, "form");
            builder.AddAttribute(2, "class", "form-inline mt-2 mr-2 sticky-top float-right");
            builder.OpenElement(3, "select");
            builder.AddAttribute(4, "class", "form-control mr-2 btn btn-outline-light");
            // These three lines form the binding. The value is written from selectedValue, the
            // change binder stores the chosen string back, and SetUpdatesAttributeName marks
            // "value" as the attribute that event updates so the renderer keeps the DOM in step.
            builder.AddAttribute(5, "value", BindConverter.FormatValue(selectedValue));
            builder.AddAttribute(6, "onchange", EventCallback.Factory.CreateBinder(this, value => selectedValue = value, selectedValue));
            builder.SetUpdatesAttributeName("value");
            // No option has a value attribute, so the browser submits the option's text. Picking
            // the second option sets selectedValue to "English".
            builder.OpenElement(7, "option");
            builder.AddMarkupContent(8, "Français");
            builder.CloseElement();
            builder.AddMarkupContent(9, "\r\n            ");
            builder.OpenElement(10, "option");
            builder.AddContent(11, "English");
            builder.CloseElement();
            builder.AddMarkupContent(12, "\r\n            ");
            builder.OpenElement(13, "option");
            builder.AddMarkupContent(14, "Español");
            builder.CloseElement();
            builder.CloseElement();
            // The link and badge appear only once MessageList is non-null. The badge additionally
            // needs CountMessage above zero, so a count of 3 shows "3" and a count of 0 shows
            // nothing.
            if (MessageList != null)
            {
                builder.AddMarkupContent(15, "<a role=\"button\" class=\"btn btn-outline-success\" href=\"/history\"><img src=\"assets/update.png\" alt=\"Update\"></a>");
                if (CountMessage > 0)
                {
                    builder.OpenElement(16, "span");
                    builder.AddAttribute(17, "class", "badge badge-danger");
                    builder.AddContent(18, CountMessage);
                    builder.CloseElement();
                }
            }
            // These two calls close the form, then the header. Every OpenElement needs a matching
            // CloseElement in reverse order.
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(19, "\r\n");
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "container-fluid");
            // The dialog components take no parameters and sit in the layout for every page, so
            // pages share these single instances.
            builder.OpenComponent<Core.Shared.Dialogue.Error>(22);
            builder.CloseComponent();
            builder.AddMarkupContent(23, "\r\n    ");
            builder.OpenComponent<Core.Shared.Dialogue.LoadingControl>(24);
            builder.CloseComponent();
            builder.AddMarkupContent(25, "\r\n    ");
            builder.OpenComponent<Core.Shared.Dialogue.AskConfirmControl>(26);
            builder.CloseComponent();
            builder.AddMarkupContent(27, "\r\n    ");
            builder.OpenComponent<Core.Shared.Dialogue.AskWarningControl>(28);
            builder.CloseComponent();
            builder.AddMarkupContent(29, "\r\n    ");
            builder.OpenComponent<Core.Shared.Dialogue.AskLabelControl>(30);
            builder.CloseComponent();
            builder.AddMarkupContent(31, "\r\n    ");
            builder.OpenComponent<Core.Shared.Dialogue.AskSelectControl>(32);
            builder.CloseComponent();
            builder.AddMarkupContent(33, "\r\n    ");
            builder.OpenComponent<NavMenu>(34);
            builder.CloseComponent();
            builder.AddMarkupContent(35, "\r\n    ");
            builder.OpenElement(36, "main");
            builder.AddAttribute(37, "role", "main");
            builder.AddAttribute(38, "class", "col-8 col-sm-8 ml-sm-auto col-md-10 pt-3");
            builder.OpenElement(39, "div");
            builder.AddAttribute(40, "class", "row");
            // Body is the routed page's content, placed inside the row div of the main region.
            builder.AddContent(41, Body);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(42, "\r\n");
            // BottomMenu is a sibling of the container div, so it renders outside the fluid
            // container.
            builder.OpenComponent<BottomMenu>(43);
            builder.CloseComponent();
        }
    }
}
