/*
 * Grid sort direction; lowercase members asc and desc display as Ascending and Descending.
 */
using ElviLor.Abstractions.Attributes;

namespace ElviLor.Web.ViewModel.Attributes.Grid
{
    public enum SortDirection
    {
        [LocalizedDisplay(Name = "Ascending")]
        asc,
        [LocalizedDisplay(Name = "Descending")]
        desc
    }
}
