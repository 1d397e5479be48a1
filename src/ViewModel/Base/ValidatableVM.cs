/*
 * Adds a ValidationVM whose change notifications resurface as a ValidationVM property change.
 */
using System.Runtime.CompilerServices;
using ElviLor.Web.ViewModel.Base.Validation;

namespace ElviLor.Web.ViewModel.Base;

public abstract class ValidatableVM<TModel> : TrackableVM<TModel> where TModel : BaseVM {
    protected ValidatableVM() : this(null) { }

    protected ValidatableVM(string id) : base(id) {
        ValidationVM = new ValidationVM<TModel>();

        ValidationVM.PropertyChanged += ((sender, args) => {
            Changed(() => ValidationVM);
        });
    }

    public ValidationVM<TModel> ValidationVM {
        get => Get<ValidationVM<TModel>>();
        // Set here binds to TrackableVM's hiding Set, so replacing ValidationVM is also recorded
        // by the change tracker.
        set => Set(value);
    }
}
