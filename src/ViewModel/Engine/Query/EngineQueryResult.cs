/*
 * Observable record of a query run: result rows, column definitions, a message log, timing and
 * status flags. The constructor starts with empty lists and all flags false. Log entries go
 * through the Append helpers, which stamp each entry with a new guid and the current UTC time and
 * set HasLog. Setting a non-empty ExplainPlan raises HasExplainPlan. Column and log types are
 * plain serializable classes, and the column's JSON names are lowercase for the client grid.
 */
using ElviLor.Abstractions.Types;
using ElviLor.Abstractions.Utils;
using ElviLor.Data;
using ElviLor.Web.ViewModel.Base;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ElviLor.Web.ViewModel.Engine.Query
{
    [Serializable]
    public class EngineQueryResult : BaseVM
    {
        public EngineQueryResult()
        {
            IsCancelled = false;
            IsError = false;
            HasLog = false;
            HasExplainPlan = false;

            Items = new List<DynamicRecord>();
            Columns = new List<EngineQueryResultColumn>();
            Log = new List<EngineQueryResultLog>();
            Count = 0;
            IsLoaded = true;
            ExplainPlan = string.Empty;
            IsExecuted = false;
        }

        /// <summary>
        /// Duration is zero unless both dates are set. For example, a start of 10:00:00 and an end
        /// of 10:00:02.5 give 2.5 seconds. A run with no end yet also gives zero, never null.
        /// </summary>
        public TimeSpan? Duration
        {
            get
            {
                if (StartDate.HasValue)
                {
                    if (EndDate.HasValue)
                    {
                        return TimeSpan.FromTicks((EndDate.Value - StartDate.Value).Ticks);
                    }
                    else
                    {
                        return TimeSpan.Zero;
                    }
                }
                else
                {
                    return TimeSpan.Zero;
                }
            }
        }

        public bool IsExecuted { get => Get<bool>(); set => Set(value); }

        public string ExplainPlan
        {
            get => Get<string>(); set
            {
                Set(value);
                // HasExplainPlan is only ever raised here; assigning an empty plan does not clear
                // it.
                if (!string.IsNullOrEmpty(value)) { HasExplainPlan = true; }
            }
        }

        public bool HasLog { get => Get<bool>(); set => Set(value); }

        public bool HasExplainPlan { get => Get<bool>(); set => Set(value); }

        public bool IsCancelled { get => Get<bool>(); set => Set(value); }
        public bool IsError { get => Get<bool>(); set => Set(value); }
        public IEnumerable<EngineQueryResultColumn> Columns { get => Get<IEnumerable<EngineQueryResultColumn>>(); set => Set(value); }

        public IEnumerable<EngineQueryResultLog> Log { get => Get<IEnumerable<EngineQueryResultLog>>(); set => Set(value); }

        public void AppendInfoLog(string message)
        {
            // The three helpers differ only in the category they assign.
            AppendLog(new EngineQueryResultLog() { Guid = GuidString.NewGuid(), Category = EngineQueryResultCategory.Info, LogDate = SystemClock.UtcNow, Message = message });
        }

        public void AppendWarningLog(string message)
        {
            AppendLog(new EngineQueryResultLog() { Guid = GuidString.NewGuid(), Category = EngineQueryResultCategory.Warning, LogDate = SystemClock.UtcNow, Message = message });
        }

        public void AppendErrorLog(string message)
        {
            AppendLog(new EngineQueryResultLog() { Guid = GuidString.NewGuid(), Category = EngineQueryResultCategory.Error, LogDate = SystemClock.UtcNow, Message = message });
        }

        public void AppendLog(EngineQueryResultLog item)
        {
            // Log must hold a List, as the constructor and this null branch provide, because new
            // entries are added through a cast.
            if (Log == null) { Log = new List<EngineQueryResultLog>(); }
            ((List<EngineQueryResultLog>)Log).Add(item);
            HasLog = true;
        }

        public IEnumerable<DynamicRecord> Items { get => Get<IEnumerable<DynamicRecord>>(); set => Set(value); }

        public DateTime? StartDate { get => Get<DateTime?>(); set => Set(value); }

        public DateTime? EndDate { get => Get<DateTime?>(); set => Set(value); }

        /// <summary>
        /// Count is set on its own by callers and is not derived from Items.
        /// </summary>
        public long Count { get => Get<long>(); set => Set(value); }

        public string ErrorMessage { get => Get<string>(); set => Set(value); }

        public string Message { get => Get<string>(); set => Set(value); }
    }

    [Serializable]
    public class EngineQueryResultColumn
    {
        public EngineQueryResultColumn()
        {
            DefaultContent = string.Empty;
            // Columns are orderable and searchable by default, with empty default content for
            // missing cells.
            Orderable = true;
            Searchable = true;
        }

        [JsonProperty("data")]
        public string Data { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("className")]
        public string ClassName { get; set; }

        [JsonProperty("orderable")]
        public bool Orderable { get; set; }

        [JsonProperty("searchable")]
        public bool Searchable { get; set; }

        [JsonProperty("defaultContent")]
        public string DefaultContent { get; set; }
    }

    [Serializable]
    public class EngineQueryResultLog
    {
        public GuidString Guid { get; set; }
        public DateTime LogDate { get; set; }
        public EngineQueryResultCategory Category { get; set; }
        /// <summary>
        /// Exposes the category's enum name as text for display.
        /// </summary>
        public string CategoryAsText { get => Category.ToString(); }
        public string Message { get; set; }
        /// <summary>
        /// Line and Position are left at 0 by the Append helpers.
        /// </summary>
        public int Line { get; set; }
        public int Position { get; set; }
    }
}
