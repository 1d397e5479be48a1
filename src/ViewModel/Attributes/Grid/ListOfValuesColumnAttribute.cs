/*
 * Describes a column in a list-of-values view: title, order, field, templates and width.
 */
using System;

namespace ElviLor.Web.ViewModel.Attributes.Grid
{
    [AttributeUsage(AttributeTargets.Property)]
    public class ListOfValuesColumnAttribute : Attribute
    {
        public int? Order { get; set; }
        public string Title { get; set; }
        public string Template { get; set; }
        public string HeaderTemplate { get; set; }
        public string Field { get; set; }
        public int Width { get; set; }

        /// <summary>
        /// Every constructor reaches this one, so Width is 150 unless a named argument sets it. The
        /// order-and-title form chains through the title one.
        /// </summary>
        public ListOfValuesColumnAttribute()
        {
            Width = 150;
        }

        public ListOfValuesColumnAttribute(int order) : this()
        {
            Order = order;
        }

        public ListOfValuesColumnAttribute(string title) : this()
        {
            Title = title;
        }

        public ListOfValuesColumnAttribute(int order, string title) : this(title)
        {
            Order = order;
        }
    }
}
