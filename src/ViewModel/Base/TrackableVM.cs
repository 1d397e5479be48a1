/*
 * Wraps a view model with a ChangeTrackerVM that records values stored through Set and
 * re-announces its own changes as a ChangeTrackerVM change.
 */
using System.Runtime.CompilerServices;
using ElviLor.Web.ViewModel.Base.Tracking;

namespace ElviLor.Web.ViewModel.Base;

public abstract class TrackableVM<TModel> : BaseVM where TModel : BaseVM {
    protected TrackableVM() : this(null) { }

    protected TrackableVM(string id) : base(id) {
        ChangeTrackerVM = new ChangeTrackerVM<TModel>();

        ChangeTrackerVM.PropertyChanged += (sender, e) => { Changed(() => ChangeTrackerVM); };
    }

    public ChangeTrackerVM<TModel> ChangeTrackerVM {
        get => Get<ChangeTrackerVM<TModel>>();
        set => Set(value);
    }

    public void ResetTracking(TModel model) {
        ChangeTrackerVM.Reset(model);
    }

    /// <summary>
    /// This Set hides the base method instead of overriding it, so Set calls compiled against
    /// BaseVM itself bypass the tracker.
    /// </summary>
    protected new void Set<T>(T iValue, [CallerMemberName] string propertyName = null) {
        base.Set(iValue, propertyName);
        ChangeTrackerVM.Change(propertyName, iValue);
    }
}
