/*
 * Renders a Bootstrap-styled modal that shows download prompts and progress. It is fed by
 * DownLoadMessage events from the message hub and, under Electron, by the auto-updater's progress
 * events. Both handlers copy the incoming values into the component's fields and request a
 * re-render, and nothing is drawn while the title is empty. Before any progress, Download and
 * Cancel buttons publish a DownLoadMessageEndsModels answer back on the hub; once progress is
 * positive, a progress bar replaces them. Subscriptions are made on first render, and Dispose
 * removes both.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Core.Models;
using Easy.MessageHub;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Core.API;
using ElectronNET.API;
using Core.Api;
using ElectronNET.API.Entities;

namespace Core.Shared.Dialogue
{
    /// <summary>
    /// modal affichant la progression d'un telechargement
    /// </summary>
    public class LoadingControl : ComponentBase, IDisposable
    {
		#region injection du dependencies
		/// <summary>
		/// contain service config 
		/// </summary>
		[Inject]
		IConfigService _config { get; set; }
		/// <summary>
		/// contient les fonction de traduction
		/// </summary>
		[Inject]
		Translattor L { get; set; }

		/// <summary>
		/// interface de message avec les modal
		/// </summary>
		[Inject]
		MessageHub _message { get; set; }
		#endregion

		#region // Propriete
		/// <summary>
		/// titre afficher sur la modal
		/// </summary>
		string TittleMess { get; set; } = "";
		/// <summary>
		/// message a afficher dans la modal
		/// </summary>
		string message { get; set; } = "";
		/// <summary>
		/// pourcentage de progresse
		/// </summary>
		public float Progresse { get; set; }
		/// <summary>
		/// vitesse du telechargement
		/// </summary>
		public string speed { get; set; }
		/// <summary>
		/// size dowloaded
		/// </summary>
		public string Size { get; set; }
		/// <summary>
		/// token de message
		/// </summary>
		Guid token;
        #endregion
        #region //proprite liee
		/// <summary>
		/// Truncates the progress to an integer for the bar width and aria value, e.g. 42.7 gives
		/// 42.
		/// </summary>
		public int intPro
		{

			get
			{
				return (int)Progresse;
			}
		}
        #endregion
        #region //override
		/// <summary>
		/// construit la modal de telechargement
		/// </summary>
		/// <param name="builder"></param>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			// An empty title hides the modal, which is how Close removes it from view.
			if (!string.IsNullOrEmpty(TittleMess))
			{
				builder.OpenElement(0, "section");
				builder.AddAttribute(1, "class", "row text-center placeholders");
				builder.OpenElement(2, "div");
				builder.AddAttribute(3, "id", "staticBackdropLive");
				builder.AddAttribute(4, "class", "modal fade show");
				builder.AddAttribute(5, "data-backdrop", "static");
				builder.AddAttribute(6, "tabindex", "-1");
				builder.AddAttribute(7, "role", "dialog");
				builder.AddAttribute(8, "aria-labelledby", "staticBackdropLiveLabel");
				builder.AddAttribute(9, "style", "display: block;");
				builder.AddAttribute(10, "aria-modal", "true");
				builder.OpenElement(11, "div");
				builder.AddAttribute(12, "class", "modal-dialog modal-dialog-centered");
				builder.AddAttribute(13, "role", "document");
				builder.OpenElement(14, "div");
				builder.AddAttribute(15, "class", "modal-content bg-info");
				// entete avec le titre et le bouton fermer
				builder.OpenElement(16, "div");
				builder.AddAttribute(17, "class", "modal-header");
				builder.OpenElement(18, "h5");
				builder.AddAttribute(19, "class", "modal-title");
				builder.AddAttribute(20, "id", "staticBackdropLabel");
				builder.AddContent(21, TittleMess);
				builder.CloseElement();
				builder.OpenElement(23, "button");
				builder.AddAttribute(24, "type", "button");
				builder.AddAttribute(25, "class", "close");
				builder.AddAttribute(26, "data-dismiss", "modal");
				// The close cross cancels in the same way as the Cancel link.
				builder.AddAttribute(27, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
				builder.AddAttribute(28, "aria-label", "Close");
				builder.AddMarkupContent(29, "<span aria-hidden=\"true\">&times;</span>");
				builder.CloseElement();
				builder.CloseElement();
				// corps avec le message
				builder.OpenElement(31, "div");
				builder.AddAttribute(32, "class", "modal-body");
				builder.OpenElement(33, "p");
				builder.AddContent(34, message);
				builder.CloseElement();
				// Zero progress is the confirmation state; a negative value shows neither the
				// buttons nor the bar.
				if (Progresse == 0f)
				{
					// choix de l'utilisateur avant le telechargement
					builder.OpenElement(35, "div");
					builder.AddAttribute(36, "class", "modal-footer");
					builder.OpenElement(37, "button");
					builder.AddAttribute(38, "type", "button");
					builder.AddAttribute(39, "class", "btn btn-primary");
					// Valid only publishes the acceptance; the modal stays up until progress
					// messages or Close change its fields.
					builder.AddAttribute(40, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Valid));
					builder.AddContent(41, L.GetTranslatte("Popup/Download"));
					builder.CloseElement();
					builder.OpenElement(43, "a");
					// Besides publishing the cancel answer through Close, the link navigates to
					// the root page.
					builder.AddAttribute(44, "href", "/");
					builder.AddAttribute(45, "role", "button");
					builder.AddAttribute(46, "class", "btn btn-danger");
					builder.AddAttribute(47, "data-dismiss", "modal");
					builder.AddAttribute(48, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
					builder.AddContent(49, L.GetTranslatte("Popup/Cancel"));
					builder.CloseElement();
					builder.CloseElement();
				}
				if (Progresse > 0f)
				{
					// barre de progression
					builder.OpenElement(50, "div");
					builder.AddAttribute(51, "class", "progress");
					builder.OpenElement(52, "div");
					builder.AddAttribute(53, "class", "progress-bar progress-bar-striped progress-bar-animated");
					builder.AddAttribute(54, "role", "progressbar");
					builder.AddAttribute(55, "aria-valuenow", intPro);
					builder.AddAttribute(56, "aria-valuemin", "0");
					builder.AddAttribute(57, "aria-valuemax", "100");
					// The width uses the truncated value while the label uses the current
					// culture's two-decimal format, e.g. 42.7 renders a 42% width and text like
					// 42.70 %.
					builder.AddAttribute(58, "style", "width: " + intPro.ToString() + "%; color: #ecf0f1;");
					builder.AddContent(59, Progresse.ToString("F"));
					builder.AddMarkupContent(60, " %");
					builder.CloseElement();
					builder.CloseElement();
				}
				// These five closes end the body, content, dialog, modal and section elements, in
				// that order.
				builder.CloseElement();
				builder.CloseElement();
				builder.CloseElement();
				builder.CloseElement();
				builder.CloseElement();
			}
		}

		protected override async Task OnAfterRenderAsync(Boolean firstRender)
		{
			// Subscribing only on the first render keeps one hub subscription and one updater
			// handler per component instance.
			if (firstRender)
			{
				await Task.Run(() =>
				 {
				 });
				// message pour le telechargement
				token = _message.Subscribe<DownLoadMessage>(ShowWindowsMessage);
				// Stores the token on the injected config service, where other code using
				// IConfigService can read it.
				_config.DownloadGuiid = token;
				if (HybridSupport.IsElectronActive)
				{
					Electron.AutoUpdater.OnDownloadProgress += OnProgress;
				}

			}
		}
        #endregion
		#region // Method fonction
        private void OnProgress(ProgressInfo info)
        {
			TittleMess = string.Format(L.GetTranslatte("Updater/Tittle"),"Jalmeto");
			message = L.GetTranslatte("Updater/DownloadProgress");
			// Percent arrives as text and is parsed with the invariant culture, so "42.7" reads
			// the same under any locale; text that does not parse throws here.
			Progresse = float.Parse(info.Percent, CultureInfo.InvariantCulture);
			Size = info.Transferred;
			speed = info.BytesPerSecond;
			Console.WriteLine("size downloaded  "+Size +" at : "+speed);
			// InvokeAsync runs StateHasChanged on the component's dispatcher, because the event
			// may be raised from another thread.
			InvokeAsync(() => {
				StateHasChanged();
			});
			 
		}

        /// <summary>
		/// affiche le message
		/// </summary>
		/// <param name="Event"></param>
		private void ShowWindowsMessage(DownLoadMessage Event)
		{
			
			TittleMess = Event.ProgressTittle;
			message = Event.ProgressMessage;
			// Progress is read on the same 0 to 100 scale that the bar's width and aria range use.
			Progresse = (float)Event.Progress;
			Size = Event.Size.ToString();
			speed =Event.Speed.ToString();
			Console.WriteLine("size downloaded  " + Size + " at : " + speed);
			InvokeAsync(() => {
				StateHasChanged();
			});
		}
		/// <summary>
		/// ferme la modal et annule le telechargement
		/// </summary>
		private void Close()
		{
			TittleMess = "";
			message = "";
			// Resetting progress to zero puts the modal back into its confirmation layout for the
			// next prompt.
			Progresse = 0f;
			// Subscribers waiting for the answer receive false, meaning cancel.
			_message.Publish(new DownLoadMessageEndsModels { finish = false });
			
		}
		/// <summary>
		/// valide le telechargement
		/// </summary>
		private void Valid()
		{
			_message.Publish(new DownLoadMessageEndsModels { finish = true });
		}

		/// <summary>
		/// cesse d'ecouter le hub et l'updater
		/// </summary>
		public void Dispose()
		{
			// Removing both handlers stops a disposed component from being re-rendered by later
			// messages or updater events.
			_message.Unsubscribe(token);
			if (HybridSupport.IsElectronActive)
			{
				Electron.AutoUpdater.OnDownloadProgress -= OnProgress;
			}
		}
        #endregion
    }
  
}
