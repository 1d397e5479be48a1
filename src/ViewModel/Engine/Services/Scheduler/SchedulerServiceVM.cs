/*
 * Shows and edits the scheduler service's settings as a form. Each setting is a notifying property
 * whose EditField attribute gives its label, field type and limits. LoadSettings fills every
 * property from the manager's Services.Scheduler configuration, and Service resolves the scheduler
 * feature on each read.
 */
using ElviLor.Abstractions.Managers;
using ElviLor.Configuration.Services;
using ElviLor.Engine.Service;
using ElviLor.Managers.Engine;
using ElviLor.Services.Scheduler;
using ElviLor.Web.ViewModel.Attributes;
using ElviLor.Web.ViewModel.Attributes.Edit;
using ElviLor.Web.ViewModel.Base.Service;
using ElviLor.Web.ViewModel.Enums;

namespace ElviLor.Web.ViewModel.Engine.Services.Scheduler;
public class SchedulerServiceVM: BaseServiceVM<SchedulerServiceVM>
{
    public SchedulerServiceVM(string id): base(id)
    {
        IsLoaded = true;
        Legend = "Scheduler Service";
    }
    
    
    public override ICarbonService Service => BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<ISchedulerCarbonService>();
    
    /// <summary>
    /// The form accepts whole numbers from 0 to 20 in steps of 1, shown with no decimals.
    /// </summary>
    [EditField(3, "Thread Pool", FieldType.Number, Required = true, Max = 20, Min = 0, Step = 1)]
    [EditFieldConfig("decimals", "0")]
    [EditFieldConfig("format", "'##'")]
    public int ThreadPool
    {
        get => Get<int>();
        set => Set(value);
    }
    
    /// <summary>
    /// The stored option values are the five names of .NET's ThreadPriority enumeration; the labels
    /// only add spaces.
    /// </summary>
    [EditField(4, "Thread Priority", FieldType.Select, Required = true)]
    [EditFieldOption("Lowest", "Lowest")]
    [EditFieldOption("BelowNormal", "Below Normal")]
    [EditFieldOption("Normal", "Normal")]
    [EditFieldOption("AboveNormal", "Above Normal")]
    [EditFieldOption("Highest", "Highest")]
    public string ThreadPriority
    {
        get => Get<string>();
        set => Set(value);
    }
    
    [EditField(5, "Binding Name", FieldType.TextInput, Required = true)]
    public string BindingName
    {
        get => Get<string>();
        set => Set(value);
    }
    
    [EditField(6, "Enable on Cluster", FieldType.Checkbox, Required = true)]
    public bool EnableOnCluster
    {
        get => Get<bool>();
        set => Set(value);
    }
    
    /// <summary>
    /// ChannelType is a string and is shown as a text input field.
    /// </summary>
    [EditField(7, "Channel Type", FieldType.TextInput, Required = true)]
    public string ChannelType
    {
        get => Get<string>();
        set => Set(value);
    }
    
    [EditField(8, "Is Proxy Server?", FieldType.Checkbox, Required = true)]
    public bool ProxyServerFlag
    {
        get => Get<bool>();
        set => Set(value);
    }
    
    /// <summary>
    /// Its form group's visible setting names ProxyServerFlag, the checkbox just before it.
    /// </summary>
    [EditField(9, "Proxy Server", FieldType.TextInput, Required = true)]
    [FormGroupConfig("visible", "ProxyServerFlag")]
    public string ProxyServer
    {
        get => Get<string>();
        set => Set(value);
    }
    
    /// <summary>
    /// Only a lower bound of 0 is set, unlike ThreadPool, so any non-negative whole number passes
    /// the form's limits.
    /// </summary>
    [EditField(10, "Misfire Threshold", FieldType.Number, Required = true, Min = 0, Step = 1)]
    [EditFieldConfig("decimals", "0")]
    [EditFieldConfig("format", "'#####'")]
    public int MisfireThreshold
    {
        get => Get<int>();
        set => Set(value);
    }
    
    /// <summary>
    /// Copies values straight from configuration with no check against the form's limits, so a
    /// configured pool of 30 appears as 30.
    /// </summary>
    public override void LoadSettings()
    {
        StartupType = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().Config.Services.Scheduler.StartupType; 
        // Convert.ToInt32 turns the configured value into an int; a value that cannot convert
        // throws, and the remaining settings are not loaded.
        ThreadPool = Convert.ToInt32(BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().Config.Services.Scheduler.ThreadPool);
        ThreadPriority = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().Config.Services.Scheduler.ThreadPriority;
        BindingName = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().Config.Services.Scheduler.BindingName;
        EnableOnCluster = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().Config.Services.Scheduler.EnableOnCluster;
        ChannelType = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().Config.Services.Scheduler.ChannelType;
        // The configuration's IsProxyServer feeds ProxyServerFlag, the checkbox that the Proxy
        // Server field refers to.
        ProxyServerFlag = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().Config.Services.Scheduler.IsProxyServer;
        ProxyServer = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().Config.Services.Scheduler.ProxyServer;
        MisfireThreshold = Convert.ToInt32(BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().Config.Services.Scheduler.MisfireThreshold);
    }
}
