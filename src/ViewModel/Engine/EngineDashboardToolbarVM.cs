/*
 * Holds the dashboard toolbar's state. Reflection builds the list of widget view model classes it
 * offers, and a chosen view name becomes a new WidgetInfoModel with a running id. The view writes
 * a view name to AddWidget, and its setter assigns NewWidget, which goes through the
 * change-notifying Set. CreateWidgetVM builds a widget by type name and gives null when the
 * created object is not a widget.
 */
using ElviLor.Web.ViewModel.Base;

namespace ElviLor.Web.ViewModel.Engine;

public class WidgetInfoModel : BaseVM
{
    public int Id
    {
        get { return Get<int>(); }
        set { Set(value); }
    }

    public string ViewName
    {
        get { return Get<string>(); }
        set { Set(value); }
    }
}

public class WidgetTypeModel
{
    [Ignore] public Type Type { get; set; }
    public string DisplayName { get; set; }
    public string ViewName { get; set; }
}

public class EngineDashboardToolbarVM : NotifiableVM<EngineDashboardToolbarVM>
{
    private int _counter;
    private List<WidgetTypeModel> _widgetTypeModels;

    public EngineDashboardToolbarVM()
    {
        // The widget kinds the toolbar offers: every widget view model of the program, by class name.
        _widgetTypeModels = typeof(EngineDashboardWidgetVM).Assembly.GetTypes()
            .Where(x => x.IsSubclassOf(typeof(EngineDashboardWidgetVM)) && !x.IsAbstract)
            .Select(x => new WidgetTypeModel { Type = x, ViewName = x.Name, DisplayName = x.Name.Replace("EngineDashboard", "").Replace("WidgetVM", "") })
            .ToList();
        IsLoaded = true;
    }

    public string AddWidget
    {
        // Reading always gives null, so the property acts only as a write trigger.
        get { return null; }
        // The counter starts at 0 on each toolbar, so its first widget gets Id 1, the next Id 2.
        set { NewWidget = new WidgetInfoModel() {Id = ++_counter, ViewName = value}; }
    }

    public WidgetInfoModel NewWidget
    {
        get { return Get<WidgetInfoModel>(); }
        set { Set(value); }
    }

    public List<WidgetTypeModel> WidgetTypes
    {
        get { return _widgetTypeModels; }
        set { _widgetTypeModels = value; }
    }

    public EngineDashboardWidgetVM CreateWidgetVM(string typeName, string instanceId)
    {
        // The as cast yields null both when nothing is created and when the result is not a
        // widget.
        return ViewModelController.CreateInstanceByTypeName(typeName, instanceId) as EngineDashboardWidgetVM;
    }
}
