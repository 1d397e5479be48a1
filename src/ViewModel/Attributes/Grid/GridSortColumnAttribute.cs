/*
 * Gives a property a sort direction for the grid. The attribute is repeatable, so one property may
 * carry several directions.
 */
using System;

namespace ElviLor.Web.ViewModel.Attributes.Grid
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class GridSortColumnAttribute : Attribute
    {
        public SortDirection Direction { get; set; }

        public GridSortColumnAttribute(SortDirection direction)
        {
            Direction = direction;
        }
    }
}
