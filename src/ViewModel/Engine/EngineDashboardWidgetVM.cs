/*
 * Base view model for dashboard widgets: a change-notified Title and SubTitle, and a plain
 * InstanceId taken from the constructor.
 */
using ElviLor.Web.ViewModel.Base;

namespace ElviLor.Web.ViewModel.Engine;

public class EngineDashboardWidgetVM : NotifiableVM<EngineDashboardWidgetVM>
{
    public string InstanceId { get; set; }

    public virtual string Title
    {
        get { return Get<string>(); }
        set { Set(value); }
    }

    public virtual string SubTitle
    {
        get { return Get<string>(); }
        set { Set(value); }
    }

    public EngineDashboardWidgetVM(string instanceId)
    {
        InstanceId = instanceId;
    }
}
