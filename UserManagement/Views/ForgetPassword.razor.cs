/*
 * A two-step password reset page. When the token box is empty, the button sends a reset token to
 * the entered email address. Once a token is entered, the button checks the new password's
 * strength, calls the reset API, and on success returns to the login page. The render tree is
 * built by hand. Each input writes back to a private property through an onchange binder, and
 * LoginClick reads those properties. Confirmation and error dialogs go through the injected
 * message hub.
 */
using System;
using Core.API.Dialogue;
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
    /// The page is served at /ResetPass inside DialogueLayout, which is the route that
    /// LoginBase.Forget navigates to.
    /// </summary>
    [Layout(typeof(Core.Shared.DialogueLayout))]
    [Route("/ResetPass")]
    
    public class ForgetPassword : ComponentBase
    {
        /// <summary>
        /// Every sequence number is a constant tied to its position in the code, so the renderer
        /// can match frames between renders when diffing. The optional alert has its own numbers,
        /// so whether it appears does not shift the numbers of other frames.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<link rel=\"stylesheet\" type=\"text/css\" href=\"css/login.css\">\r\n\r\n");
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "col");
            builder.OpenElement(3, "div");
            builder.OpenElement(4, "section");
            builder.AddAttribute(5, "class", "row text-center placeholders");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "col-12");
            // This form box is closed right after the cancel link, so the alert below sits outside
            // the box but still inside the col-12 div.
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "form-signin bg-secondary");

            builder.OpenElement(10, "h4");
            builder.AddAttribute(11, "class", "form-signin-heading");
            builder.AddContent(12, L.GetTranslatte("Login/ResetTitle"));
            builder.CloseElement();
            builder.AddMarkupContent(13, "\r\n                    ");

            builder.OpenElement(14, "input");
            builder.AddAttribute(15, "type", "text");
            builder.AddAttribute(16, "class", "form-control");
            builder.AddAttribute(17, "name", "username");
            builder.AddAttribute(18, "placeholder", L.GetTranslatte("Login/EmailAddress"));
            // FormatValue renders the current property value, and the binder writes the new text
            // back to the property when the change event fires.
            builder.AddAttribute(19, "value", BindConverter.FormatValue(username));
            builder.AddAttribute(20, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => username = value, username));
            // This tells the renderer that the onchange handler updates the element's value
            // attribute, so the renderer and the browser do not overwrite each other's value.
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.AddMarkupContent(21, "\r\n                    ");

            // Whether this token box is empty decides which step LoginClick runs.
            builder.OpenElement(22, "input");
            builder.AddAttribute(23, "type", "password");
            builder.AddAttribute(24, "class", "form-control");
            builder.AddAttribute(25, "name", "password");
            builder.AddAttribute(26, "placeholder", L.GetTranslatte("Login/TokenReceive"));
            builder.AddAttribute(27, "required", "");
            builder.AddAttribute(28, "value", BindConverter.FormatValue(token));
            builder.AddAttribute(29, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => token = value, token));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.AddMarkupContent(30, "\r\n                    ");

            builder.OpenElement(31, "input");
            // Minlength and required only take part in the browser's own validation, so LoginClick
            // still checks the password itself.
            builder.AddAttribute(32, "minlength", "8");
            builder.AddAttribute(33, "required");
            builder.AddAttribute(34, "type", "password");
            builder.AddAttribute(35, "class", "form-control");
            builder.AddAttribute(36, "name", "password");
            builder.AddAttribute(37, "placeholder", L.GetTranslatte("Login/Password"));
            builder.AddAttribute(38, "value", BindConverter.FormatValue(password));
            builder.AddAttribute(39, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => password = value, password));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.AddMarkupContent(40, "\r\n                    ");

            builder.OpenElement(41, "button");
            builder.AddAttribute(42, "type", "button");
            builder.AddAttribute(43, "class", "btn btn-sm btn-primary btn-block");
            // LoginClick returns void, so this callback counts as finished at the handler's first
            // await, and any re-render it triggers happens at that point.
            builder.AddAttribute(44, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LoginClick));
            builder.AddContent(45, L.GetTranslatte("Login/ResetPassword"));
            builder.CloseElement();
            builder.AddMarkupContent(46, "\r\n                    ");

            builder.OpenElement(47, "a");
            builder.AddAttribute(48, "role", "button");
            builder.AddAttribute(49, "href", "/login");
            builder.AddAttribute(50, "class", "btn btn-sm btn-danger btn-block");
            builder.AddContent(51, L.GetTranslatte("Login/Cancel"));
            builder.CloseElement();

            builder.CloseElement();

            // The warning banner is rendered only while allertMessage holds text.
            if (!string.IsNullOrEmpty(allertMessage))
            {
                builder.OpenElement(52, "div");
                builder.AddAttribute(53, "style", "max-width: 60vw;");
                builder.AddAttribute(54, "class", "mx-auto alert alert-warning mt-2");
                builder.AddAttribute(55, "role", "alert");
                builder.AddContent(56, allertMessage);
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// These values are filled by the onchange binders above and stay null until the user
        /// changes the matching input.
        /// </summary>
        private string username { get; set; }
        private string password { get; set; }
        private string token { get; set; }
        private string allertMessage { get; set; }
       
        [Inject]
        private Core.Api.Translattor L { get; set; }

        [Inject]
        private MessageHub _message { get; set; } = null!;

        [Inject]
        private NavigationManager NavigationManager { get; set; } = null!;
        [Inject]
        private IUserApi userApi { get; set; }

        [Inject]
        private Core.API.IConfigService _configService { get; set; }


        /// <summary>
        /// For example, with an empty token and username "a@b", SendToken runs and a "token sent"
        /// dialog follows. With token "X" and a password that passes CheckStrength, ResetPass runs:
        /// true shows a success dialog and then goes to /login, while false shows the Fail error.
        /// </summary>
        private async void LoginClick()
        {
            // An empty token selects the request step. Any non-empty token selects the reset step,
            // and the username is then ignored.
            if (string.IsNullOrEmpty(token))
            {
                if (string.IsNullOrEmpty(username))
                {
                    // Without a username there is nothing to send the token to, so the method
                    // returns without showing any message.
                    return;
                }

                await userApi.SendToken(username);
                await new AskConfirm(_message).ShowMessage(L.GetTranslatte("Login/ResetToken"), L.GetTranslatte("Login/TokenSend"));
            }
            else
            {
                // An empty password ends the method without any message or API call.
                if (string.IsNullOrEmpty(password))
                {
                    return;
                }


                if (PasswordAdvisor.CheckStrength(password))
                {
                    if (await userApi.ResetPass(password, token))
                    {
                        await new AskConfirm(_message).ShowMessage(L.GetTranslatte("Login/SuccessTitle"), L.GetTranslatte("Login/PasswordChange"));
                    // Navigation waits until the success dialog's ShowMessage task has completed.
                    NavigationManager.NavigateTo("/login", false);

                    }
                    else
                    {
                        await new Error(_message).ShowMessage(L.GetTranslatte("Login/ErrorTitle"), L.GetTranslatte("Login/Fail"));
                    }
                }
                else
                {
                    
                    // PasswordAdvisor rejected the password, so ResetPass is never called.
                    await new Error(_message).ShowMessage(L.GetTranslatte("Login/ErrorTitle"), L.GetTranslatte("Login/PassTooCommon"));

                }
            }
        }
    }

}
