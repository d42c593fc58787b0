/*
 * Waiting indicator contract: Show displays it and Hide removes it.
 */
namespace Invite.Interfaces
{
    public interface IWaiting
    {
        void Show();
        void Hide();
    }
}
