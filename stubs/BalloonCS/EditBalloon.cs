// Stand-in for the BalloonCS library (no package registry serves it): only what Util.cs calls.
// The balloon is shown on the given control through a Windows Forms ToolTip in balloon style.
using System.Windows.Forms;

namespace BalloonCS
{
    public enum TooltipIcon
    {
        None,
        Info,
        Warning,
        Error
    }

    public class EditBalloon
    {
        private Control control;

        public EditBalloon(Control control)
        {
            this.control = control;
        }

        public TooltipIcon TitleIcon { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }

        public void Show()
        {
            ToolTip tip = new ToolTip();
            tip.IsBalloon = true;
            tip.ToolTipIcon = (ToolTipIcon)TitleIcon;
            tip.ToolTipTitle = Title;
            tip.Show(Text, control, 0, control.Height, 5000);
        }
    }
}
