/*
 * Renders the cloud backup page by building the Blazor render tree by hand, reading its state from
 * the CloudBase properties. When a token exists and AvailableInstance has loaded, the page shows
 * three two-way bound selects and three buttons. Picking a server sets ServerChoose, whose setter
 * re-renders, so GetSaveName rebuilds the save list. Picking a save sets NameChoose, which
 * rebuilds the backup list from GetBAckupName, and that select writes IdSelected. The buttons call
 * Rename, Restore and Delete on the base class, and without a token a login alert is shown
 * instead.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace StarBound.Views
{
    /// <summary>
    /// Hand-written render tree for the cloud page. Sequence numbers must stay stable for each
    /// element, because Blazor diffs the tree by them.
    /// </summary>
    [Route("/cloud")]
    public class Cloud : CloudBase
    {
        /// <summary>
        /// Shared by all three selects, so a style change here applies to each of them.
        /// </summary>
        private const string SelectClass = "style-scrollbar form-control mb-2 btn btn-outline-light";
        /// <summary>
        /// Emitted as raw markup rather than encoded text, so the nested divs render as elements.
        /// </summary>
        private const string Spinner = "<div class=\"d-flex justify-content-center mx-auto\"><div class=\"spinner-border\" role=\"status\"><span class=\"sr-only\">Loading...</span></div></div>";
        /// <summary>
        /// Whitespace markup kept between the form controls to reproduce the template spacing.
        /// </summary>
        private const string Separator = "\r\n\r\n                    ";
        /// <summary>
        /// Spacing placed between option elements, while Separator is used between whole controls.
        /// </summary>
        private const string OptionSeparator = "\r\n                        ";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col");
            builder.AddMarkupContent(2, "<h1>Cloud</h1>\r\n    ");
            builder.OpenElement(3, "div");
            builder.OpenElement(4, "section");
            builder.AddAttribute(5, "class", "row text-center placeholders");
            // With no token a login prompt is shown. With a token the spinner shows until the
            // first list arrives.
            if (!string.IsNullOrEmpty(_configService.CurrentConfig.token))
            {
                // This stays null until OnAfterRenderAsync finishes its first ListSave call.
                if (AvailableInstance != null)
                {
                    BuildBackupForm(builder);
                }
                else
                {
                    // Sequence 74 is kept clear of the 6 to 73 range used by the form and its
                    // buttons.
                    builder.AddMarkupContent(74, Spinner);
                }
            }
            else
            {
                BuildLoginAlert(builder);
            }
            // Closes the section, the inner div and the outer column div, in reverse order of how
            // they were opened.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        private void BuildBackupForm(RenderTreeBuilder builder)
        {
            builder.OpenElement(6, "form");
            builder.AddAttribute(7, "class", "mx-auto");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "form");

            builder.OpenElement(10, "select");
            builder.AddAttribute(11, "class", SelectClass);
            // FormatValue turns the current string into the attribute text, and CreateBinder
            // writes the chosen option's value back through the ServerChoose setter.
            builder.AddAttribute(12, "value", BindConverter.FormatValue(ServerChoose));
            builder.AddAttribute(13, "onchange", EventCallback.Factory.CreateBinder(this, value => ServerChoose = value, ServerChoose));
            // Tells the renderer that onchange updates "value", giving two-way binding as @bind
            // would.
            builder.SetUpdatesAttributeName("value");
            builder.OpenElement(14, "option");
            // AddAttribute with only a name gives a boolean attribute, so this placeholder starts
            // selected; with no value attribute, HTML uses its text as the value.
            builder.AddAttribute(15, "selected");
            builder.AddContent(16, L.GetTranslatte("Cloud/ServerLabel"));
            builder.CloseElement();
            builder.AddMarkupContent(17, OptionSeparator);
            builder.OpenElement(18, "option");
            // These values are tested with Contains against each backup's Serveur in GetSaveName.
            builder.AddAttribute(19, "value", "vanilla");
            builder.AddContent(20, "Vanilla");
            builder.CloseElement();
            builder.AddMarkupContent(21, OptionSeparator);
            builder.OpenElement(22, "option");
            builder.AddAttribute(23, "value", "destiny");
            builder.AddContent(24, "Destiny");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(25, Separator);

            builder.OpenElement(26, "select");
            builder.AddAttribute(27, "class", SelectClass);
            builder.AddAttribute(28, "value", BindConverter.FormatValue(NameChoose));
            // Setting NameChoose re-renders the page, and the third select is then filled from
            // GetBAckupName.
            builder.AddAttribute(29, "onchange", EventCallback.Factory.CreateBinder(this, value => NameChoose = value, NameChoose));
            builder.SetUpdatesAttributeName("value");
            builder.OpenElement(30, "option");
            builder.AddAttribute(31, "selected");
            builder.AddContent(32, L.GetTranslatte("Cloud/Alias"));
            builder.AddMarkupContent(33, " & ");
            builder.AddContent(34, L.GetTranslatte("Cloud/CoordLabel"));
            builder.CloseElement();
            // Option values hold the raw save name, and the visible text holds the converted
            // label.
            foreach (var save in GetSaveName())
            {
                // Every loop pass reuses sequences 35 to 37, so the diff pairs repeated options by
                // their position.
                builder.OpenElement(35, "option");
                builder.AddAttribute(36, "value", save.Value);
                builder.AddContent(37, save.Key);
                builder.CloseElement();
            }
            // Closes the save-name select; the next select's sequences start at 39, clear of the
            // loop's 35 to 37.
            builder.CloseElement();
            builder.AddMarkupContent(38, Separator);

            builder.OpenElement(39, "select");
            builder.AddAttribute(40, "class", SelectClass);
            builder.AddAttribute(41, "value", BindConverter.FormatValue(IdSelected));
            // The binder parses the selected option's text into an int, so value "0" becomes
            // IdSelected 0 and a backup option becomes its save_id.
            builder.AddAttribute(42, "onchange", EventCallback.Factory.CreateBinder(this, value => IdSelected = value, IdSelected));
            builder.SetUpdatesAttributeName("value");
            builder.OpenElement(43, "option");
            builder.AddAttribute(44, "selected");
            // Value "0" maps to IdSelected 0, which Restore treats as "no backup chosen".
            builder.AddAttribute(45, "value", "0");
            builder.AddContent(46, L.GetTranslatte("Cloud/LastSave"));
            builder.CloseElement();
            // Keys are the formatted backup times and values are the save_ids, so the user sees a
            // date while the selection holds an id.
            foreach (var backup in GetBAckupName())
            {
                builder.OpenElement(47, "option");
                builder.AddAttribute(48, "value", backup.Value);
                builder.AddContent(49, backup.Key);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.AddMarkupContent(50, Separator);

            // Each button uses seven sequence numbers starting at the value passed in: 51 to 57,
            // 59 to 65 and 67 to 73.
            AddButton(builder, 51, "btn btn-success btn-sm mb-2", Rename, "<img src=\"assets/rename.png\" alt=\"Backup\"> ", L.GetTranslatte("Cloud/RenameBTN"));
            // Sequences 58 and 66 fall in the single gaps between the seven-number button ranges.
            builder.AddMarkupContent(58, Separator);
            AddButton(builder, 59, "btn btn-secondary btn-sm mb-2", Restore, "<img src=\"assets/restore.png\" alt=\"Restore\"> ", L.GetTranslatte("Cloud/Restore"));
            builder.AddMarkupContent(66, Separator);
            AddButton(builder, 67, "btn btn-sm btn-danger mb-2", Delete, "<img src=\"assets/delete.png\" alt=\"Delete\"> ", L.GetTranslatte("Cloud/Delete"));

            // Closes the div.form opened at sequence 8 and then the form opened at sequence 6.
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Emits one button using sequence numbers from sequence through sequence + 6. Callers must
        /// leave that range free.
        /// </summary>
        private void AddButton(RenderTreeBuilder builder, int sequence, string cssClass, Func<Task> action, string icon, string label)
        {
            builder.OpenElement(sequence, "button");
            builder.AddAttribute(sequence + 1, "style", "width: 125px;");
            builder.AddAttribute(sequence + 2, "type", "button");
            builder.AddAttribute(sequence + 3, "class", cssClass);
            // Because the callback targets this component, ComponentBase re-renders after the
            // awaited action finishes.
            builder.AddAttribute(sequence + 4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, action));
            // The icon goes in as raw markup so its img tag renders, while the label goes in as
            // text so the translation is HTML-encoded.
            builder.AddMarkupContent(sequence + 5, icon);
            builder.AddContent(sequence + 6, label);
            builder.CloseElement();
        }

        /// <summary>
        /// Uses sequences from 75 upward, so it cannot clash with the form branch.
        /// </summary>
        private void BuildLoginAlert(RenderTreeBuilder builder)
        {
            // These elements sit in their own branch, so they replace the form or spinner whenever
            // the token is empty.
            builder.OpenElement(75, "div");
            builder.AddAttribute(76, "class", "col-12");
            builder.OpenElement(77, "div");
            builder.AddAttribute(78, "class", "alert alert-danger alert-dismissible fade show");
            builder.AddAttribute(79, "role", "alert");
            builder.OpenElement(80, "h5");
            builder.AddAttribute(81, "class", "alert-heading");
            builder.AddContent(82, L.GetTranslatte("Cloud/AlertNotLogin"));
            builder.CloseElement();
            builder.AddMarkupContent(83, "\r\n                    ");
            builder.OpenElement(84, "a");
            builder.AddAttribute(85, "role", "button");
            builder.AddAttribute(86, "class", "btn btn-info btn-sm");
            // This is the same route the timer sends the user to when ListSave returns null.
            builder.AddAttribute(87, "href", "/login");
            builder.AddContent(88, L.GetTranslatte("Login/Login"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
