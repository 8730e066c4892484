using System.Web.UI.Design;
using System.Web.UI;

namespace Ralrotix.Web.Controls
{
    /// <summary>
    /// Shows the control in the designer as its ID in square brackets.
    /// </summary>
    public class ServerTimeDesigner : ControlDesigner
    {
        private ServerTime webControl;
        public override void Initialize(System.ComponentModel.IComponent ponent)
        {
            base.Initialize(ponent);
            // Kept so the empty design-time HTML can read the control's ID.
            webControl = (ServerTime)ponent;
        }
        public override string GetDesignTimeHtml()
        {
            return GetEmptyDesignTimeHtml();
        }

        protected override string GetEmptyDesignTimeHtml()
        {
            string designTimeHtml = "[{0}]";
            return string.Format(designTimeHtml, webControl.ID);
        }
    }
}
