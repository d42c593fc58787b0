/*
 * Wraps one Xamarin.Forms Page's dialogs with fixed Spanish button labels. Every method returns
 * the page's task, which callers await to learn when or how the dialog closed.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Invite.Components
{
    public class AlertComponent
    {
        private Page _page;
        public AlertComponent(Page page)
        {
            this._page = page;
        }

        /// <summary>
        /// Takes the message before the title, the reverse of Page.DisplayAlert.
        /// </summary>
        public Task DisplayAlert(string message,string title="")
        {
            return this._page.DisplayAlert(title, message, "Aceptar");
        }
        public Task DisplayError(string message)
        {
            return DisplayAlert(message, "Error");
        }
        public Task<bool> DisplayConfirm(string message,string title="Confirmar")
        {
            return this._page.DisplayAlert(title, message, "Si", "No");
        }

        public Task<string> DisplayOptions(string title,params string[] options)
        {
            // No destructive button; the result is the pressed option's text, or Regresar on
            // cancel.
            return this._page.DisplayActionSheet(title, "Regresar", null, options);
        }
    }
}
