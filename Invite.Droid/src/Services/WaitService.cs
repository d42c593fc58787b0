/*
 * Shows and hides a full-screen, non-cancelable loading dialog with a spinner and an optional
 * message, using a counter so that nested callers share one dialog. Each Show raises the counter,
 * and only the first one builds and shows the dialog; each Hide lowers it, and the dialog is
 * dismissed when the count reaches zero. For example, Show, Show, Hide leaves the dialog up with
 * the count at 1, and the next Hide dismisses it.
 */
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Invite.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(Invite.Droid.Services.WaitService))]
namespace Invite.Droid.Services
{
    public class WaitService : IWaiting
    {
        Dialog dialog;
        ProgressBar progressBar;
        public WaitService()
        {
        }

        private int opened = 0;
        public void Hide()
        {
            // Keeps the count from going below zero, so an extra Hide leaves it at zero.
            if (opened > 0)
            {
                opened--;
            }
            //Debe ir destruyendo la invocación del loader
            if (opened == 0)
            {
                if (dialog != null && dialog.IsShowing)
                {
                    dialog.Dismiss();
                    dialog = null;
                    progressBar = null;
                }
            }

        }

        public void Show()
        {
            Show("");
        }

        public void Show(string msg)
        {
            this.opened++;
            // Later calls only add to the count, and their message is not shown.
            if (opened > 1)
            {
                return;
            }
            var activity = Xamarin.Forms.Forms.Context;
            dialog = new Dialog(activity);
            dialog.RequestWindowFeature((int)WindowFeatures.NoTitle);
            // Neither the back key nor a touch outside can close the dialog, so only Hide removes
            // it.
            dialog.SetCancelable(false);
            dialog.SetCanceledOnTouchOutside(false);
            Window window = dialog.Window;
            window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));

            RelativeLayout layout = new RelativeLayout(activity);
            layout.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

            progressBar = new ProgressBar(activity);
            progressBar.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            progressBar.Indeterminate = true;
            layout.AddView(progressBar);

            TextView text = new TextView(activity);
            text.Text = msg ?? "";
            // With no layout rules both children sit at the layout's top-left corner; the padding
            // moves the text 50 pixels right and 10 down from there.
            text.SetPadding(50, 10, 0, 0);
            layout.AddView(text);
            dialog.AddContentView(layout, layout.LayoutParameters);

            if (dialog != null && !dialog.IsShowing)
                dialog.Show();

        }
    }
}
