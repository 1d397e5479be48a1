/*
 * Adds one value-and-label choice to a property and can be repeated for several choices.
 */
using System;

namespace ElviLor.Web.ViewModel.Attributes.Edit
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class EditFieldOptionAttribute : Attribute
    {
        /// <summary>
        /// Plain int, so an option made without an order gets 0.
        /// </summary>
        public int Order { get; set; }
        public string Label { get; set; }
        public object Value { get; set; }
    
        public EditFieldOptionAttribute(object value, string label)
        {
            Value = value;
            Label = label;
        }

        public EditFieldOptionAttribute(int order, object value, string label) : this(value, label)
        {
            Order = order;
        }
    }
}
