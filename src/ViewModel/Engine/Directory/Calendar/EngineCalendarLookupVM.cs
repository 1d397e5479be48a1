/*
 * Lookup list of calendars drawn from the directory feature's calendar repository. The constructor
 * turns paging off and marks the list loaded, so the lookup needs no separate load step before it
 * is used.
 */
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.Models;

namespace ElviLor.Web.ViewModel.Engine.Directory.Calendar
{
	public class EngineCalendarLookupVM : EngineDirectoryListVM<ICalendar>
	{
		#region Constructors

		public EngineCalendarLookupVM()
			: base()
		{
			IsPaged = false;
			IsLoaded = true;
		}

		#endregion

		#region Service

		/// <summary>
		/// Goes through the manager and feature chain on every call instead of keeping a repository
		/// reference.
		/// </summary>
		public override IDirectoryRepository<ICalendar> GetContext() => BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().CalendarRepository;

		#endregion
	}
}
