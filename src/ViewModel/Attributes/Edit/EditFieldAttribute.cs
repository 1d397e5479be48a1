/*
 * Describes how a property is shown as an edit-form field: label, field type, group, order, help
 * text, limits and pattern. The constructors chain to the label-and-type one, which leaves
 * Required false.
 */
using System;
using System.Collections.Generic;
using ElviLor.Web.ViewModel.Enums;

namespace ElviLor.Web.ViewModel.Attributes.Edit
{
    [AttributeUsage(AttributeTargets.Property)]
    public class EditFieldAttribute : Attribute
    {
        public string Group { get; set; }
        public int? Order { get; set; }
        public string Label { get; set; }
        public string Placeholder { get; set; }
        public FieldType Type { get; set; }
        public string HelpText { get; set; }
        public string FieldClass { get; set; }
        public bool Required { get; set; }
        /// <summary>
        /// Min, Max and Step exist because attribute syntax cannot set an int? by name. They write
        /// the nullable backing value and read 0 when it was never set. MinVal, MaxVal and StepVal
        /// stay null to mark a limit that was never given.
        /// </summary>
        public int Min { get => MinVal ?? 0; set => MinVal = value; }
        public int Max { get => MaxVal ?? 0; set => MaxVal = value; }
        public int Step { get => StepVal ?? 0; set => StepVal = value; }
        public int? MinVal { get; set; }
        public int? MaxVal { get; set; }
        public int? StepVal { get; set; }
        public string Pattern { get; set; }

        /// <summary>
        /// Cannot be set in attribute syntax, so it stays null unless code assigns it.
        /// </summary>
        public Dictionary<string, string> ConfigOptions { get; set; }

        public EditFieldAttribute(string label, FieldType type)
        {
            this.Type = type;
            this.Label = label;
            this.Required = false;
        }

        public EditFieldAttribute(int order, string label, FieldType type) : this(label, type)
        {
            Order = order;
        }

        public EditFieldAttribute(string label, FieldType type, string helpText) : this(label, type)
        {
            HelpText = helpText;
        }

        public EditFieldAttribute(int order, string label, FieldType type, string helpText) : this(label, type, helpText)
        {
            Order = order;
        }
    }
}
