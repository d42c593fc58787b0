/*
 * Dashboard tile data: a name, a background color or image, an icon character and the BaseVO the
 * tile stands for.
 */
using Invite.VO.Base;
using Xamarin.Forms;

namespace Invite.ViewModel
{
    public class DashboardItem
    {
        public string Name { get; set; }
        public Color BackgroundColor { get; set; }
        public string BackgroundImage { get; set; }
        public char Icon { get; set; }
        public BaseVO EntidadVO { get; set; }
    }
}
