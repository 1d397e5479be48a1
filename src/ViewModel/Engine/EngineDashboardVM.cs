/*
 * Resolves sub view models of a dashboard by type name. The toolbar's class name returns the one
 * Toolbar, and a widget class name makes a new widget through the toolbar. Any other name falls
 * through to the base. Each widget made here raises OnNewWidgetEvent and stays in a list until it
 * is disposed.
 */
using ElviLor.Web.ViewModel.Base;

namespace ElviLor.Web.ViewModel.Engine;

public delegate void OnNewWidgetHandler(object sender, EngineDashboardVMEventArgs e);

public class EngineDashboardVMEventArgs : EventArgs
{
    public EngineDashboardVM DashboardVM { get; set; }
    public EngineDashboardWidgetVM WidgetVM { get; set; }
}

public class EngineDashboardVM : NotifiableVM<EngineDashboardVM>
{
    private readonly List<EngineDashboardWidgetVM> _widgets;

    public EngineDashboardVM()
    {
        Toolbar = new EngineDashboardToolbarVM();
        _widgets = new List<EngineDashboardWidgetVM>();
        IsLoaded = true;
    }

    public EngineDashboardToolbarVM Toolbar { get; }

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
    public event OnNewWidgetHandler OnNewWidgetEvent;

    public override BaseVM GetSubVM(string typeName, string instanceId)
    {
        // Compared against the simple class name, not the full name.
        if (typeName == typeof(EngineDashboardToolbarVM).Name) return Toolbar;

        var widgetVM = Toolbar.CreateWidgetVM(typeName, instanceId);
        if (widgetVM is not null)
        {
            // A new widget is created on every call, so each request registers another instance.
            OnNewWidget(widgetVM);
            return widgetVM;
        }

        return base.GetSubVM(typeName, instanceId);
    }

    public virtual void OnNewWidget(EngineDashboardWidgetVM widgetVM)
    {
        // Subscribers are notified before the widget joins the list.
        OnNewWidgetEvent?.Invoke(this, new EngineDashboardVMEventArgs()
        {
            DashboardVM = this,
            WidgetVM = widgetVM
        });
        
        // The list therefore holds only widgets that have not been disposed.
        widgetVM.Disposed += (sender, e) => { _widgets.Remove(widgetVM); };

        _widgets.Add(widgetVM);
    }
}
