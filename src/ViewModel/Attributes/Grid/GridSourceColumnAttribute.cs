/*
 * Gives a grid column its type name, an editable flag that starts true, and an optional default
 * value.
 */
using System;

namespace ElviLor.Web.ViewModel.Attributes.Grid
{
    [AttributeUsage(AttributeTargets.Property)]
    public class GridSourceColumnAttribute : Attribute
    {
        public string Type { get; set; }
        public bool Editable { get; set; }
        public object DefaultValue { get; set; }

        public GridSourceColumnAttribute(string type)
        {
            this.Type = type;
            this.Editable = true;
        }
    }
}
