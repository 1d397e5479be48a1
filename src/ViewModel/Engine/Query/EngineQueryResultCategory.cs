/*
 * Serializable outcome categories for engine query results, each with a localized display name;
 * Info is the default zero.
 */
using ElviLor.Abstractions.Attributes;
using System;

namespace ElviLor.Web.ViewModel.Engine.Query
{
    [Serializable]
    public enum EngineQueryResultCategory
    {
        [LocalizedDisplay(Name = "Info")]
        Info,
        [LocalizedDisplay(Name = "Error")]
        Error,
        [LocalizedDisplay(Name = "Warning")]
        Warning,
        [LocalizedDisplay(Name = "Success")]
        Success
    }
}
