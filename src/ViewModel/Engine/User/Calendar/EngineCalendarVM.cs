using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ElviLor.Abstractions.Extensions;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Extensions;
using ElviLor.Features.Directory;
using ElviLor.Identity.Extensions;
using ElviLor.Identity.User.Features;
using ElviLor.Logging;
using ElviLor.Managers.Engine;
using ElviLor.Managers.User.Features;
using ElviLor.ViewModel;
using ElviLor.Web.Areas.Engine.DataObject;
using ElviLor.Web.Models;
using ElviLor.Web.ViewModel.Base;
using Newtonsoft.Json;

namespace ElviLor.Web.ViewModel.Engine.User.Calendar
{
    public class EngineCalendarVM : EditableVM<EngineCalendarVM>
    {
        
        public EngineCalendarVM() : base()
        {
            IsLoaded = true;
        }

        /// <summary>
        /// Represents the currently selected calendar Guid.
        /// </summary>
        public string SelectedGuid
        {
            get => Get<string>();
            set
            {
                this.Set(value);
            }    
        }
        
        /// <summary>
        /// Represents the specifically selected event guid.
        /// </summary>
        public string SelectedEventGuid
        {
            get => Get<string>();
            set
            {
                this.Set(value);

            }
        }
        
        /// <summary>
        /// Indicates the current selected item is NEW and not an existing entity.
        /// </summary>
        public bool NewEvent
        {
            get => Get<bool>();
            set
            {
                this.Set(value);
                // Any change to NewEvent clears SelectedEventGuid, so a new event never carries
                // the previously selected event's identity.
                this.SelectedEventGuid = null;
            }
        }
        
        /// <summary>
        /// Update an event to the system
        /// </summary>
        public string UpdateEventAsString
        {
            get => Get<string>();
            set
            {
                // The raw JSON from the browser is logged before it is parsed, so a malformed
                // payload still leaves a trace.
                CarbonLogger.Debug(@"UpdateEventAsString: "+ value).Log();
                // The value is never stored through Set, so the getter returns whatever was set
                // earlier and the setter acts only as a save command.
                var dto = JsonConvert.DeserializeObject<CalendarEventDTO>(value);
                this._SaveEvent(dto);

            }
        }
        
        /// <summary>
        /// Updates the provided calendar event.
        /// </summary>
        private void _SaveEvent(CalendarEventDTO calendarEventDTO)
        {

            CarbonLogger.Debug(calendarEventDTO.PrettyPrint()??"").Log();
            
            var context = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IUserCalendarEventFeature>();
            
            // The DTO Id must parse as a GuidString; an event that is not found is skipped without
            // any error being raised.
            var calendarEvent = context.GetCalendarEventByGuid(GuidString.Parse(calendarEventDTO.Id));
            
            if (calendarEvent != null)
            {
                calendarEvent.Name = calendarEventDTO.Title;
                // The widget's times are the user's; the event keeps UTC.
                calendarEvent.StartDate = calendarEventDTO.Start.FromUserDateTime();
                
                // When End is absent the stored EndDate is left as it was rather than cleared.
                if (calendarEventDTO.End.HasValue)
                {
                    // For all-day events only the date part of End in the user's time is kept, so
                    // 2024-03-05T23:00 is stored as 2024-03-05 00:00 in the user's time.
                    if(calendarEventDTO.AllDay)
                    {
                        calendarEvent.EndDate = calendarEventDTO.End.Value.ToUserDateTime().Date.FromUserDateTime();
                    }
                    else
                    {
                        calendarEvent.EndDate = calendarEventDTO.End.FromUserDateTime();
                    }
                    
                }
                
                // AllDayFlag is written on every save, even when End is missing and EndDate keeps
                // its old value.
                calendarEvent.AllDayFlag = calendarEventDTO.AllDay;

                context.UpdateCalendarEvent(calendarEvent);

            }
        }

        /// <summary>
        /// Sets whether the selected event is to be deleted.
        /// </summary>
        public string DeleteEvent
        {
            get => Get<string>();
            set
            {
                this.Set(value);
                // Deletes the selected event, clears the selection and then re-announces
                // CalendarEvents so the client reloads the list.
                if (!string.IsNullOrEmpty(this.SelectedEventGuid))
                {
                    BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IUserCalendarEventFeature>().DeleteCalendarEvent(GuidString.Parse(this.SelectedEventGuid));
                }
                this.SelectedEventGuid = null;
                UpdateEvents();
            }
        }
        
        /// <summary>
        /// The enumerable collection of the available calendar events.
        /// </summary>
        public IEnumerable<Observable> CalendarEvents => 
            BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IUserCalendarEventFeature>()?.GetCalendarEvents() is { } calendarEvents && calendarEvents.Any()
                ? calendarEvents.Select(item => new CalendarEventDTO(item))
                : new List<Observable>();

        /// <summary>
        /// Return a list of calendar stores and their guid.
        /// </summary>
        public List<KeyValuePair<GuidString, string>> Sources => BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
            .GetFeature<IDirectoryCarbonFeature>().GetContext().SourceRepository.ToList()
            .Select(x => new KeyValuePair<GuidString, string>(x.Guid, x.Name)).OrderBy(x=>x.Value).ToList();

        /// <summary>
        /// Return a list of available calendar components.
        /// </summary>
        public List<KeyValuePair<GuidString, string>> Components => 
            BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().ComponentRepository
                .GetByComponentType(typeof(ElviLor.Components.Calendar.ICalendarComponent))
                .Select(x => new KeyValuePair<GuidString, string>(x.Guid, x.DisplayName)).OrderBy(x=>x.Value).ToList
                    ();

        /// <summary>
        /// Refreshes the content and notifies changed.
        /// </summary>
        public void Refresh()
        {
            this.UpdateEvents();
        }
        
        /// <summary>
        /// Updates the available events.
        /// </summary>
        public void UpdateEvents()
        {
            // The change has to be flagged before PushUpdates, or the push sends no new event
            // list.
            this.Changed(()=>this.CalendarEvents);
            this.PushUpdates();
        }
    }
}
