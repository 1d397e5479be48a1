/*
 * Grid listing of calendars, shown as CalendarDTO rows. It takes its data from the directory
 * feature's calendar repository, which GetContext fetches anew on each call, and marks itself
 * loaded as soon as it is constructed.
 */
using ElviLor.Abstractions.Managers;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.Models.Entities;

namespace ElviLor.Web.ViewModel.Engine.Directory.Calendar
{
	public class EngineCalendarGridVM : EngineDirectoryGridVM<CalendarDTO, ICalendar>
	{
		#region Constructors

		public EngineCalendarGridVM()
			: base()
		{
			IsLoaded = true;
		}

		#endregion

		#region Service

		public override IDirectoryRepository<ICalendar> GetContext() => BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().CalendarRepository;

		#endregion
	}
}
