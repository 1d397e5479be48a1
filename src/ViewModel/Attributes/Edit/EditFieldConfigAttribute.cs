/*
 * Attaches one key-and-value setting to a property. Several of these may be applied to the same
 * property, one per setting.
 */
using System;

namespace ElviLor.Web.ViewModel.Attributes.Edit
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class EditFieldConfigAttribute : Attribute
    {
        public string Key { get; set; }
        public string Value { get; set; }

        public EditFieldConfigAttribute(string key, string value)
        {
            Key = key;
            Value = value;
        }
    }
}
