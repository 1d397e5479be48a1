/*
 * Pairs one list view model and one edit view model for the notes screen and links them both ways,
 * so each can reach the other. Both are resolved from the service locator in the constructor; if
 * either is null, no linking or event wiring happens. A PropertyChanged handler on the list loads
 * the editor whenever SelectedGuid changes to a non-empty value. GetSubVM hands out the two
 * children by their type name and defers to the base class for any other name.
 */
namespace ElviLor.Web.ViewModel.Engine.User.Notes;
using ElviLor.Abstractions;
using ElviLor.Abstractions.Managers;
using ElviLor.Web.ViewModel.Base;

    public class EngineUserNoteMasterVM : NotifiableVM<EngineUserNoteMasterVM>
    {
        #region Fields

        private readonly EngineUserNoteEditVM _engineUserNoteEditVM;

        private readonly EngineUserNoteListVM _engineUserNoteListVM;

        #endregion

        #region Constructors

        public EngineUserNoteMasterVM()
        {
            _engineUserNoteListVM = ServiceLocator.Current.GetInstance<EngineUserNoteListVM>();
            _engineUserNoteEditVM = ServiceLocator.Current.GetInstance<EngineUserNoteEditVM>();

            if (_engineUserNoteListVM != null && _engineUserNoteEditVM != null)
            {
                _engineUserNoteEditVM.ListVM = _engineUserNoteListVM;
                _engineUserNoteListVM.EditVM = _engineUserNoteEditVM;

                _engineUserNoteListVM.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == nameof(_engineUserNoteListVM.SelectedGuid))
                    {
                        // An empty selection is ignored, so the editor keeps its current note.
                        if (!_engineUserNoteListVM.SelectedGuid.IsEmpty)
                        {
                            _engineUserNoteEditVM.Guid = _engineUserNoteListVM.SelectedGuid;
                        }
                    }
                };
            }
        }

        #endregion

        #region Overrides

        /// <inheritdoc/>
        public override BaseVM GetSubVM(string vmTypeName)
        {
            // The match is an exact, case-sensitive comparison with the class name.
            if (vmTypeName == nameof(EngineUserNoteListVM))
            {
                return _engineUserNoteListVM;
            }

            if (vmTypeName == nameof(EngineUserNoteEditVM))
            {
                return _engineUserNoteEditVM;
            }

            return base.GetSubVM(vmTypeName);
        }

        #endregion
    }
