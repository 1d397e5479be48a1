/*
 * Grid row model for ICalendar entities, a DataTables and Kendo grid source whose columns and
 * mapping come from BaseComponentDTO.
 */
using ElviLor.Data.Directory.Entities;
using ElviLor.Web.Models.Entities.Base;
using ElviLor.Web.ViewModel.Attributes.Grid.DataTables;
using ElviLor.Web.ViewModel.Attributes.Grid.Kendo;

namespace ElviLor.Web.Models.Entities
{
    [DataTablesGridSource]
    [KendoGridSource]
    public class CalendarDTO : BaseComponentDTO<ICalendar>
    {
    }
}
