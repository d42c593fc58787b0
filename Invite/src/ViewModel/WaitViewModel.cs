/*
 * Thin wrapper that resolves an IWaiting service through DependencyService once and passes Show
 * and Hide calls to it unchanged.
 */
using Invite.Interfaces;
using Xamarin.Forms;

namespace Invite.ViewModel
{
    public class WaitViewModel
    {
        private readonly IWaiting _service;

        public WaitViewModel()
        {
            _service = DependencyService.Get<IWaiting>();
        }

        public void Show()
        {
            _service.Show();
        }

        public void Hide()
        {
            _service.Hide();
        }
    }
}
