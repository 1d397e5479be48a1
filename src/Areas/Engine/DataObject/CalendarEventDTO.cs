using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Extensions;
using ElviLor.Identity.Extensions;
using ElviLor.ViewModel;
using Newtonsoft.Json;
using System;

namespace ElviLor.Web.Areas.Engine.DataObject
{
    /// <summary>
    /// Event shape handed to the browser calendar widget. The JsonProperty names are the widget's
    /// field names.
    /// </summary>
    [Serializable]
    public class CalendarEventDTO : Observable
    {
        public CalendarEventDTO(ICalendarEvent calendarEvent)
        {
            Id = calendarEvent.Guid.ToString();
            Title = calendarEvent.Name;

            // Events with no colour of their own get the default background colour.
            if (!calendarEvent.BackgroundColor.IsNotNullOrEmpty())
            {
                BackgroundColor = "#3a87ad";
            }
            else
            {
                BackgroundColor = calendarEvent.BackgroundColor;
            }

            AllDay = calendarEvent.AllDayFlag;
            // StartDate.Value throws for an event without a start date.
            // Stored times are UTC; the widget gets them in the user's time.
            Start = calendarEvent.StartDate.Value.ToUserDateTime();

            // With no end date, End stays null and the widget falls back to its own default
            // length.
            if (calendarEvent.EndDate.HasValue)
            {
                if (AllDay)
                {
                    // All-day events end at midnight on their end date in the user's time, with the
                    // time of day dropped. For example, an end of 5 June 14:30 becomes 5 June 00:00.
                    End = calendarEvent.EndDate.Value.ToUserDateTime().Date;
                }
                else
                {
                    End = calendarEvent.EndDate.Value.ToUserDateTime();
                }
            }

            Editable = true;
            StartEditable = true;
            DurationEditable = true;
            Overlap = true;
        }

        public CalendarEventDTO() 
        {
            // A blank event gets a fresh id and the same defaults as one built from a stored
            // event.
            Id = GuidString.NewGuid().ToString();
            AllDay = false;
            Editable = true;
            StartEditable = true;
            DurationEditable = true;
            Overlap = true;
            BackgroundColor = "#3a87ad";
        }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("start")]
        public DateTime Start 
        {
            // Start and End hold the user's time: as built from a stored event, and as the widget
            // sends them back.
            get { return Get<DateTime>(); }
            set { Set<DateTime>(value); }
        }

        [JsonProperty("end")]
        public DateTime? End 
        {
            get { return Get<DateTime?>(); }
            set { Set<DateTime?>(value); }
        }

        [JsonProperty("allDay")]
        public bool AllDay { get; set; }

        [JsonProperty("startEditable")]
        public bool StartEditable { get; set; }

        [JsonProperty("durationEditable")]
        public bool DurationEditable { get; set; }

        [JsonProperty("editable")]
        public bool Editable { get; set; }

        [JsonProperty("resourceEditable")]
        public bool ResourceEditable { get; set; }

        [JsonProperty("overlap")]
        public bool Overlap { get; set; }

        [JsonProperty("url")]
        public string URL { get; set; }

        [JsonProperty("color")]
        public string Color { get; set; }

        [JsonProperty("backgroundColor")]
        public string BackgroundColor { get; set; }

        [JsonProperty("borderColor")]
        public string BorderColor { get; set; }

        [JsonProperty("textColor")]
        public string TextColor { get; set; }

    }
}
