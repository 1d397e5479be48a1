/*
 * Resolves the calendar and calendar event view models from the service locator and links them, so
 * that selecting an event in the calendar loads it into the event view model. GetSubVM hands out
 * either one by type name.
 */
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Logging;
using ElviLor.Web.ViewModel.Base;

namespace ElviLor.Web.ViewModel.Engine.User.Calendar
{
    public class EngineCalendarMasterVM : NotifiableVM<EngineCalendarMasterVM>
    {
        private readonly EngineCalendarEventVM _engineCalendarEventVM;
        private readonly EngineCalendarVM _engineCalendarVM;

        public EngineCalendarMasterVM()
        {
            _engineCalendarVM = ServiceLocator.Current.GetInstance<EngineCalendarVM>();
            _engineCalendarEventVM = ServiceLocator.Current.GetInstance<EngineCalendarEventVM>();

            // Wiring happens only when both resolve; otherwise CalendarVM stays unset and the
            // event model's Refresh fails.
            if (_engineCalendarVM != null && _engineCalendarEventVM != null)
            {
                _engineCalendarEventVM.CalendarVM = _engineCalendarVM;

                _engineCalendarVM.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == nameof(_engineCalendarVM.SelectedEventGuid))
                    {
                        CarbonLogger.Debug("SelectedEventGuid: " + _engineCalendarVM.SelectedEventGuid).Log();

                        // An empty selection is ignored and the last loaded event stays; any other
                        // value is parsed and assigned to Guid, which loads it.
                        if (!string.IsNullOrEmpty(_engineCalendarVM.SelectedEventGuid))
                        {
                            _engineCalendarEventVM.Guid = GuidString.Parse(_engineCalendarVM.SelectedEventGuid);
                        }
                    }
                };
            }
        }

        public override BaseVM GetSubVM(string vmTypeName)
        {
            // Matches on the simple class name; other names fall through to the base lookup.
            if (vmTypeName == typeof(EngineCalendarVM).Name)
            {
                return _engineCalendarVM;
            }

            if (vmTypeName == typeof(EngineCalendarEventVM).Name)
            {
                return _engineCalendarEventVM;
            }

            return base.GetSubVM(vmTypeName);
        }
    }
}
