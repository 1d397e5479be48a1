/*
 * Defines attributes for edit metadata: a repeatable property attribute that passes a key and
 * value to its base, and a repeatable class attribute that names a group.
 */
using System;

namespace ElviLor.Web.ViewModel.Attributes.Edit {
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class FormGroupConfigAttribute : EditFieldConfigAttribute {
        public FormGroupConfigAttribute(string key, string value) : base(key, value) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class EditGroupAttribute : Attribute {
        public EditGroupAttribute(string name) {
            Name = name;
        }

        public EditGroupAttribute(int order, string name) : this(name) {
            Order = order;
        }

        /// <summary>
        /// Stays null unless the constructor that takes an order is used.
        /// </summary>
        public int? Order { get; set; }

        public string Name { get; set; }
    }
}
