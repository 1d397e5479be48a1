/*
 * Dashboard widget that carries one scoreboard value as a change-notified property, alongside the
 * instance id it hands to the base.
 */
using ElviLor.Web.Models.Scoreboard;

namespace ElviLor.Web.ViewModel.Engine;

public class EngineDashboardScoreboardWidgetVM : EngineDashboardWidgetVM
{
    public EngineDashboardScoreboardWidgetVM(string instanceId) : base(instanceId)
    {
    }

    public virtual ScoreboardValue ScoreboardValue
    {
        get { return Get<ScoreboardValue>(); }
        set { Set(value); }
    }
}
