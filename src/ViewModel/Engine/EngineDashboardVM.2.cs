using Microsoft.AspNetCore.Http;

namespace ElviLor.Web.ViewModel.Engine
{
    /// <summary>
    /// Follows the sender and EventArgs pattern, for events raised when a widget is added.
    /// </summary>
    public delegate void OnNewWidgetHandler(object sender, EngineDashboardVMEventArgs e);
}
