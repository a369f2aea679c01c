/*
 * Builds a registration form with direct RenderTreeBuilder calls, binding the e-mail and password
 * inputs to private properties and wiring the button to LoginClick. LoginClick checks the password
 * locally with PasswordAdvisor, then calls IUserApi.Register, then Connect with the same
 * credentials. The returned token is written into the shared config object from IConfigService and
 * saved. Failures reach the user in one of two ways: as an inline alert driven by allertMessage,
 * or as a dialog sent through the MessageHub.
 */
using System;
using Core.API.Dialogue;
using Core.Models;
using Easy.MessageHub;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Microsoft.AspNetCore.Components.WebAssembly.Http;
using Microsoft.JSInterop;
using Toolkit;
using UserManagement.Api;

namespace UserManagement.Views
{
    /// <summary>
    /// Registration page. On success the user is signed in with the same credentials and sent to
    /// /account.
    /// </summary>
    [Route("/register")]
    [Layout(typeof(Core.Shared.DialogueLayout))]
    public class Register : ComponentBase
    {
        /// <summary>
        /// Each sequence number belongs to one call site and rises in code order, including inside
        /// the conditional alert block. Keep that pattern when adding or moving elements so render
        /// diffs match frames correctly.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The stylesheet link is raw markup, so it is re-emitted inside this component's
            // output on every render.
            builder.AddMarkupContent(0, "<link rel=\"stylesheet\" type=\"text/css\" href=\"css/login.css\">\r\n\r\n");
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "col");
            builder.OpenElement(3, "div");
            builder.OpenElement(4, "section");
            builder.AddAttribute(5, "class", "row text-center placeholders");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "col-12");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "form-signin bg-secondary");

            builder.OpenElement(10, "h4");
            builder.AddAttribute(11, "class", "form-signin-heading");
            builder.AddContent(12, L.GetTranslatte("Login/RegisterTitle"));
            builder.CloseElement();
            builder.AddMarkupContent(13, "\r\n                    ");

            builder.OpenElement(14, "input");
            builder.AddAttribute(15, "type", "text");
            builder.AddAttribute(16, "class", "form-control");
            builder.AddAttribute(17, "name", "username");
            builder.AddAttribute(18, "placeholder", L.GetTranslatte("Login/EmailAddress"));
            // The value attribute, the onchange binder and SetUpdatesAttributeName form a two-way
            // binding. The property is updated when the browser raises change, not on each
            // keystroke.
            builder.AddAttribute(19, "value", BindConverter.FormatValue(username));
            builder.AddAttribute(20, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => username = value, username));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.AddMarkupContent(21, "\r\n                    ");

            builder.OpenElement(22, "input");
            builder.AddAttribute(23, "minlength", "8");
            builder.AddAttribute(24, "required");
            builder.AddAttribute(25, "type", "password");
            builder.AddAttribute(26, "class", "form-control");
            builder.AddAttribute(27, "name", "password");
            builder.AddAttribute(28, "placeholder", L.GetTranslatte("Login/Password"));
            builder.AddAttribute(29, "value", BindConverter.FormatValue(password));
            builder.AddAttribute(30, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => password = value, password));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.AddMarkupContent(31, "\r\n                    ");

            // The button has type "button", so minlength and required on the inputs never block
            // the click. LoginClick runs with whatever is bound.
            builder.OpenElement(32, "button");
            builder.AddAttribute(33, "type", "button");
            builder.AddAttribute(34, "class", "btn btn-sm btn-primary btn-block");
            builder.AddAttribute(35, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LoginClick));
            builder.AddContent(36, L.GetTranslatte("Login/Register"));
            builder.CloseElement();
            builder.AddMarkupContent(37, "\r\n                    ");

            builder.OpenElement(38, "a");
            builder.AddAttribute(39, "role", "button");
            // Cancel is a plain link to /login, so leaving runs no handler and keeps nothing typed
            // here.
            builder.AddAttribute(40, "href", "/login");
            builder.AddAttribute(41, "class", "btn btn-sm btn-danger btn-block");
            builder.AddContent(42, L.GetTranslatte("Login/Cancel"));
            builder.CloseElement();

            // Closes the form-signin div, so the alert below renders beneath the form box.
            builder.CloseElement();

            // The alert holds the registration error set in LoginClick. It sits outside the form
            // box, with sequence numbers 43–47.
            if (!string.IsNullOrEmpty(allertMessage))
            {
                builder.OpenElement(43, "div");
                builder.AddAttribute(44, "style", "max-width: 60vw;");
                builder.AddAttribute(45, "class", "mx-auto alert alert-warning mt-2");
                builder.AddAttribute(46, "role", "alert");
                builder.AddContent(47, allertMessage);
                builder.CloseElement();
            }

            // These four closes end, in order, the col-12 div, the section, the unnamed div and
            // the outer col div.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Each of these stays null until its input raises change.
        /// </summary>
        private string username { get; set; }
        private string password { get; set; }
        /// <summary>
        /// A null or empty value hides the alert; only LoginClick assigns it.
        /// </summary>
        private string allertMessage { get; set; }
       
        [Inject]
        private Core.Api.Translattor L { get; set; }
        
        /// <summary>
        /// Passed to the Error dialog, which shows the weak-password message.
        /// </summary>
        [Inject]
        private MessageHub _message { get; set; } = null!;
        [Inject]
        private IUserApi userApi { get; set; }

        [Inject]
        private NavigationManager NavigationManager { get; set; } = null!;

        /// <summary>
        /// Its CurrentConfig holds the token that LoginClick overwrites after Connect, and
        /// SetConfig saves that config.
        /// </summary>
        [Inject]
        private Core.API.IConfigService _configService { get; set; }

        /// <summary>
        /// Only the password is checked for emptiness. The e-mail is passed to Register as it is,
        /// even if null or empty.
        /// </summary>
        private async System.Threading.Tasks.Task LoginClick()
        {
            // An empty password ends the click with no message and no server call.
            if (string.IsNullOrEmpty(password))
            {
                return;
            }


            // A password that PasswordAdvisor refuses never reaches the server and goes to the
            // dialog below.
            if (PasswordAdvisor.CheckStrength(password))
            {
                if (await userApi.Register(username, password))

                {
                    // Connect runs right after a successful Register; only a token leads to
                    // /account, a failed login shows the error inline.
                    var config = _configService.CurrentConfig;
                    var result = await userApi.Connect(username, password);
                    // The token is assigned and SetConfig runs whether or not Connect returned
                    // one. LoginBase.LoginClick saves only a non-null token.
                    config.token = result;
                    _configService.SetConfig();
                    // A successful Connect clears any earlier error. For example, after a failed
                    // registration shows the error, a later successful attempt sets it to empty
                    // before navigating.
                    allertMessage = result == null ? L.GetTranslatte("Login/Error") : "";

                    if (result != null)
                        NavigationManager.NavigateTo("/account", false);

                }
                else
                {

                    

                    // The event callback re-renders once this handler's task ends. A failed
                    // registration shows inline, while a weak password uses a dialog instead.
                    allertMessage = L.GetTranslatte("Login/Error");

                }

            }
            else
            {
                // The dialog is awaited and allertMessage is left as it was, so an earlier inline
                // error stays visible behind it.
                await new Error(_message).ShowMessage(L.GetTranslatte("Login/ErrorTitle"), L.GetTranslatte("Login/PassTooCommon"));

            }
        }
    }

}
