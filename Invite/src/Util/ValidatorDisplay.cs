/*
 * Shows validation messages in the page's labels named "error" plus the field name. The messages
 * come either from local AValidator errors or from a ResponseMessageVO[] carried by a
 * TelvirexException. It remembers the labels it filled so ClearErrors can empty and hide them, and
 * a field with no such label is skipped.
 */
using Invite.VO.Base;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Invite.Util
{
    public class ValidatorDisplay
    {
        private Page page;
        private List<Label> labelList;

        public ValidatorDisplay(Page page)
        {
            this.page = page;
            labelList = new List<Label>();
        }

        public void ClearErrors()
        {
            foreach (Label lbl in labelList)
            {
                lbl.Text = "";
                lbl.IsVisible = false;
            }
            labelList.Clear();
        }

        public void ShowErrors(TelvirexException ae)
        {
            // This is an exact type match: only a ResponseMessageVO array is read, and any other
            // Datos is ignored.
            if ((ae.Datos != null) && (ae.Datos.GetType() == typeof(ResponseMessageVO[])))
            {
                ResponseMessageVO[] errors = (ResponseMessageVO[])ae.Datos;

                foreach(ResponseMessageVO r in errors)
                {
                    FindAndShow(r.Field, r.Message);
                }
            }
        }

        public void ShowErrors(List<AValidationError> ErrorList)
        {
            foreach (AValidationError err in ErrorList)
            {
                FindAndShow(err.Field, err.Message);
            }
        }

        private void FindAndShow(string field, string message)
        {
            // For the field "Correo" this looks up the label named "errorCorreo".
            Label lbl = page.FindByName<Label>("error" + field);

            if (lbl != null)
            {
                // HTML accent entities in the message are turned into accented characters before
                // display.
                lbl.Text = StringParser.Parse(StringParser.WebDictionary, message);
                lbl.IsVisible = true;
                labelList.Add(lbl);
            }
        }
    }
}
