/*
 * Holds one calendar event for editing and writes it back through the user calendar event feature
 * fetched from the manager. Assigning Guid loads a stored event into the properties through
 * UpdateVM, while setting AddEvent fills defaults for an unsaved event and sets IsAdd. The trigger
 * properties SaveEvent, DeleteEvent, AddEvent and RefreshEvent act on every assignment, whatever
 * value is written. Dates are kept as set and returned in the user's time, so the save paths
 * convert them back with FromUserDateTime. Refresh calls into CalendarVM, so it must be assigned
 * before any save, delete or refresh.
 */
using ElviLor.Abstractions.Types;
using ElviLor.Abstractions.Utils;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Enums;
using ElviLor.Extensions;
using ElviLor.Identity.Extensions;
using ElviLor.ViewModel;
using ElviLor.Web.ViewModel.Base;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElviLor.Web.ViewModel.Engine.User.Calendar
{
    public class EngineCalendarEventVM : EditableEntityVM<EngineCalendarEventVM, ICalendarEvent>
    {
        /// <summary>
        /// Copies the stored event into the properties and clears IsAdd, so a later SaveEvent
        /// updates this event rather than adding one. StartDate is assigned before EndDate because
        /// the EndDate setter compares against the current start; in the other order, an end after
        /// the new start but not after the old one would be dropped. Fields the event does not
        /// supply, such as the colours or Sequence, keep their earlier values.
        /// </summary>
        private void UpdateVM(ICalendarEvent calendarEvent) 
        {
            CalendarGuid = calendarEvent.CalendarGuid;
            Name = calendarEvent.Name;
            StartDate = calendarEvent.StartDate;
            EndDate = calendarEvent.EndDate;
            Description = calendarEvent.Description;
            Notes = calendarEvent.Notes;
            IsPublicFlag = calendarEvent.IsPublicFlag;
            AllDayFlag = calendarEvent.AllDayFlag;
            EventRepeat = calendarEvent.EventRepeat;

            IsAdd = false;
            EntityLoaded = true;

            PushUpdates();
        }

        /// <summary>
        /// Default name that AddEvent gives an unsaved event; as a static field, a change to it
        /// applies to every instance.
        /// </summary>
        public static string NewEventName = "New Event";

        /// <summary>
        /// Starts loaded and not in add mode; the properties stay at their defaults until Guid is
        /// assigned or AddEvent is set.
        /// </summary>
        public EngineCalendarEventVM()
        {
            IsLoaded = true;
            IsAdd = false;
        }

        /// <summary>
        /// Only the given event's Guid is used: assigning it re-reads the event from the feature
        /// and fills the properties from that result, not from the passed object.
        /// </summary>
        public EngineCalendarEventVM(ICalendarEvent item) 
        {
            Guid = item.Guid;
            IsLoaded = true;
        }

        public override GuidString Guid
        {
            get
            {
                return Get<GuidString>();
            }
            set
            {
                Set<GuidString>(value);
                // Every assignment, including the one SaveEvent makes after an add, reloads the
                // event by Guid and runs UpdateVM; if the lookup returns null, UpdateVM throws on
                // its first read.
                UpdateVM(ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<Identity.User.Features.IUserCalendarEventFeature>().GetCalendarEventByGuid(value));
            }
        }

        /// <summary>
        /// Trigger: any assigned value is stored and Refresh runs.
        /// </summary>
        public bool RefreshEvent
        {
            get
            {
                return Get<bool>();
            }

            set
            {
                Set<bool>(value);
                Refresh();
            }
        }

        public override ICalendarEvent GetEntity(GuidString guid)
        {
            return null;
        }

        public bool SaveEvent 
        {
            get 
            {
                return Get<bool>();
            }
            set
            {
                Set<bool>(value);
                // In add mode a new event is created in the calendar named by CalendarGuid;
                // otherwise the stored event with the current Guid is overwritten from the
                // properties.
                if (IsAdd) 
                {
                    var cal = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<Identity.User.Features.IUserCalendarFeature>().GetCalendarByGuid(CalendarGuid);
                    // If the calendar is not found or the add call returns false, nothing is
                    // written and IsAdd stays set, though Refresh still runs.
                    if (cal != null)
                    {
                        // StartDate.Value throws when no start is set; FromUserDateTime turns the
                        // user's time back into the stored form.
                        if (ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<Identity.User.Features.IUserCalendarEventFeature>().AddCalendarEvent(cal.Guid, Name, StartDate.Value.FromUserDateTime(), out ICalendarEvent calendarEvent))
                        {
                            // The add call takes only the name and start, so the other fields are
                            // written and saved in a second step.
                            calendarEvent.Name = Name;
                            calendarEvent.Description = Description;
                            calendarEvent.Notes = Notes;
                            calendarEvent.StartDate = StartDate.FromUserDateTime();
                            calendarEvent.EndDate = EndDate.FromUserDateTime();
                            calendarEvent.AllDayFlag = AllDayFlag;
                            calendarEvent.IsPublicFlag = IsPublicFlag;
                            calendarEvent.EventRepeat = EventRepeat;

                            ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<Identity.User.Features.IUserCalendarEventFeature>().UpdateCalendarEvent(calendarEvent);

                            // Assigning the new Guid reloads the saved event through UpdateVM,
                            // which clears IsAdd so the next save updates this event.
                            Guid = calendarEvent.Guid;
                        }
                    }
                }
                else 
                {
                    // If the lookup returns null, for example after DeleteEvent, _Save throws on
                    // its first write.
                    _Save(ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<Identity.User.Features.IUserCalendarEventFeature>().GetCalendarEventByGuid(Guid));
                }

                // Runs after both branches, even when nothing was saved, so the calendar view and
                // the bindings refresh either way.
                Refresh();
            }
        }

        /// <summary>
        /// Writes each editable field to the event and saves it through UpdateCalendarEvent. The
        /// dates are read through their getters in the user's time and converted back, so a stored
        /// start of 09:00 UTC, shown as 11:00 in a UTC+2 zone, is written as 09:00 UTC again.
        /// </summary>
        private void _Save(ICalendarEvent calendarEvent) 
        {
            calendarEvent.Name = Name;
            calendarEvent.Description = Description;
            calendarEvent.Notes = Notes;
            calendarEvent.StartDate = StartDate.FromUserDateTime();
            calendarEvent.EndDate = EndDate.FromUserDateTime();
            calendarEvent.AllDayFlag = AllDayFlag;
            calendarEvent.IsPublicFlag = IsPublicFlag;
            calendarEvent.EventRepeat = EventRepeat;

            ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<Identity.User.Features.IUserCalendarEventFeature>().UpdateCalendarEvent(calendarEvent);
        }

        /// <summary>
        /// Trigger that prepares an unsaved event in the properties; nothing is stored until
        /// SaveEvent runs with IsAdd set.
        /// </summary>
        public bool AddEvent 
        {
            get 
            {
                return Get<bool>();
            }
            set
            {
                Set<bool>(value);

                // Takes the first calendar the feature returns; with no calendars, CalendarGuid
                // keeps whatever it held before.
                var calendars = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<Identity.User.Features.IUserCalendarFeature>().GetCalendars();
                if (calendars != null) 
                {
                    if (calendars.Any()) 
                    {
                        CalendarGuid = calendars.FirstOrDefault().Guid;
                    }
                }

                Name = NewEventName;
                // Start is stored as the current UTC time and end as one hour later, in that order
                // so the EndDate check passes: a start of 10:00 gives an end of 11:00, which is
                // later and is kept.
                StartDate = SystemClock.UtcNow;
                EndDate = SystemClock.UtcNow.AddHours(1);
                Description = string.Empty;
                AllDayFlag = false;
                IsPublicFlag = false;
                IsAdd = true;
                EntityLoaded = true;

                PushUpdates();
            }
        }

        /// <summary>
        /// Trigger that deletes the stored event with the current Guid and marks no entity as
        /// loaded; the properties keep their values and still show the deleted event until another
        /// is loaded.
        /// </summary>
        public bool DeleteEvent
        {
            get
            {
                return Get<bool>();
            }
            set
            {
                Set<bool>(value);
                ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<Identity.User.Features.IUserCalendarEventFeature>().DeleteCalendarEvent(Guid);
                EntityLoaded = false;
                Refresh();
            }
        }

        public string Name
        {
            get
            {
                return Get<string>();
            }
            set
            {
                Set<string>(value);
            }
        }

        public string Description
        {
            get
            {
                return Get<string>();
            }
            set
            {
                Set<string>(value);
            }
        }

        public string Notes
        {
            get
            {
                return Get<string>();
            }
            set
            {
                Set<string>(value);
            }
        }

        public string Component
        {
            get
            {
                return Get<string>();
            }
            set
            {
                Set<string>(value);
            }
        }

        public string Attendees
        {
            get
            {
                return Get<string>();
            }
            set
            {
                Set<string>(value);
            }
        }

        public EventRepeat EventRepeat
        {
            get 
            {
                return Get<EventRepeat>();
            }
            set 
            {
                Set<EventRepeat>(value);
            }
        }

        /// <summary>
        /// String form of EventRepeat for binding, using the enum member names that EventRepeatList
        /// offers as keys.
        /// </summary>
        public string EventRepeatValue 
        {
            get 
            {
                return EventRepeat.ToString();
            }
            set
            {
                EventRepeat = Enum<EventRepeat>.Parse(value);
            }
        }

        public EventRepeatEnd EventRepeatEnd
        {
            get
            {
                return Get<EventRepeatEnd>();
            }
            set
            {
                Set<EventRepeatEnd>(value);
            }
        }

        /// <summary>
        /// Pairs each calendar's Guid with its name, sorted by name; the feature is queried again
        /// on every read.
        /// </summary>
        public List<KeyValuePair<GuidString, string>> Calendars
        {
            get 
            {
                return ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<Identity.User.Features.IUserCalendarFeature>().GetCalendars().Select(x => new KeyValuePair<GuidString, string>(x.Guid, x.Name)).OrderBy(x => x.Value).ToList();
            }
        }

        public DateTime? EventRepeatEndDate
        {
            get
            {
                // Stored in UTC, shown in the user's time; null while unset.
                return Get<DateTime?>().ToUserDateTime();
            }
            set
            {
                Set<DateTime?>(value);
            }
        }

        public EventFrequency? EventFrequency
        {
            get
            {
                return Get<EventFrequency?>();
            }
            set
            {
                Set<EventFrequency?>(value);
            }
        }

        public GuidString CalendarGuid
        {
            get
            {
                return Get<GuidString>();
            }
            set
            {
                Set<GuidString>(value);
            }
        }

        public string BackgroundColor
        {
            get
            {
                return Get<string>();
            }
            set
            {
                Set<string>(value);
            }
        }

        public string ForegroundColor
        {
            get
            {
                return Get<string>();
            }
            set
            {
                Set<string>(value);
            }
        }

        public int Sequence
        {
            get
            {
                return Get<int>();
            }
            set
            {
                Set<int>(value);
            }
        }

        public string HTMLLink
        {
            get
            {
                return Get<string>();
            }
            set
            {
                Set<string>(value);
            }
        }

        public TimeSpan? TravelTime
        {
            get
            {
                return Get<TimeSpan?>();
            }
            set
            {
                Set<TimeSpan?>(value);
            }
        }

        public TimeSpan? AlertTime
        {
            get
            {
                return Get<TimeSpan?>();
            }
            set
            {
                Set<TimeSpan?>(value);
            }
        }

        /// <summary>
        /// A new list on every read; the keys are the enum names that EventRepeatValue parses, and
        /// the values are the display text.
        /// </summary>
        public List<KeyValuePair<string, string>> EventRepeatList 
        {
            get 
            {
                return new List<KeyValuePair<string, string>>()
                {
                    new KeyValuePair<string,string>(EventRepeat.None.ToString(), "None"),
                    new KeyValuePair<string,string>(EventRepeat.Day.ToString(), "Day"),
                    new KeyValuePair<string,string>(EventRepeat.Week.ToString(), "Week"),
                    new KeyValuePair<string,string>(EventRepeat.Month.ToString(), "Month")
                };
            }
        }

        public bool EndTimeUnspecifiedFlag
        {
            get
            {
                return Get<bool>();
            }
            set
            {
                Set<bool>(value);
            }
        }

        public bool AllDayFlag
        {
            get
            {
                return Get<bool>();
            }
            set
            {
                Set<bool>(value);
            }
        }

        public bool IsPublicFlag
        {
            get
            {
                return Get<bool>();
            }
            set
            {
                Set<bool>(value);
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return Get<bool>();
            }
            set
            {
                Set<bool>(value);
            }
        }

        /// <summary>
        /// Keeps the value as set, which UpdateVM and AddEvent give in UTC, and returns it in the
        /// user's time, so code that writes it back converts with FromUserDateTime as the save
        /// paths do.
        /// </summary>
        public DateTime? StartDate
        {
            get
            {
                return Get<DateTime?>().ToUserDateTime();
            }
            set
            {
                Set<DateTime?>(value);
            }
        }

        public DateTime? EndDate
        {
            get
            {
                return Get<DateTime?>().ToUserDateTime();
            }
            set
            {
                // An end at or before the start, or a null end, is ignored silently and the
                // previous end is kept. StartDate must therefore be set first. Both are compared
                // as instants, whether given in the user's time or with a zone.
                if (value.FromUserDateTime() > StartDate.FromUserDateTime()) 
                {
                    Set<DateTime?>(value);
                }
            }
        }

        public string ComponentName 
        {
            get 
            {
                return Get<string>();
            }
            set
            {

                Set<string>(value);
            }
        }

        /// <summary>
        /// Pairs each source in the directory context's repository with its name, sorted by name;
        /// the whole repository is read into a list on every access.
        /// </summary>
        public List<KeyValuePair<GuidString, string>> Sources 
        {
            get 
            {
                return ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<Features.Directory.IDirectoryCarbonFeature>().GetContext().SourceRepository.ToList().Select(x => new KeyValuePair<GuidString, string>(x.Guid, x.Name)).OrderBy(x => x.Value).ToList();
            }
        }

        /// <summary>
        /// Owning calendar view model; Refresh calls into it, so it must be set before any trigger
        /// that refreshes, and the master view model assigns it.
        /// </summary>
        public EngineCalendarVM CalendarVM { get; set; }

        /// <summary>
        /// Refreshes the calendar view model first, then raises this model's own updates.
        /// </summary>
        public void Refresh()
        {
            CalendarVM.Refresh();
            PushUpdates();
        }
    }
}
