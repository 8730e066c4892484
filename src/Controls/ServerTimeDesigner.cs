/*
 * Designer that shows a placeholder at design time instead of the clock: the control's ID in
 * brackets, e.g. "[ServerTime1]".
 */
using System.Web.UI.Design;
using System.Web.UI;

namespace Ralrotix.Web.Controls
{
    public class ServerTimeDesigner : ControlDesigner
    {
        private ServerTime webControl;
        public override void Initialize(System.ComponentModel.IComponent component)
        {
            base.Initialize(component);
            // Kept for reading the ID later.
            webControl = (ServerTime)component;
        }
        public override string GetDesignTimeHtml()
        {
            return GetEmptyDesignTimeHtml();
        }

        protected override string GetEmptyDesignTimeHtml()
        {
            return string.Format("[{0}]", webControl.ID);
        }
    }
}
