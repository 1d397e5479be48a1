/*
 * Marks a property as a grid row command with a name and an optional order, text and click
 * handler. Constructors chain from the name-only one, which leaves IsHidden false. Each longer
 * form adds one value, and the order forms set Order last.
 */
using System;

namespace ElviLor.Web.ViewModel.Attributes.Grid
{
    [AttributeUsage(AttributeTargets.Property)]
    public class GridCommandAttribute : Attribute
    {
        /// <summary>
        /// Stays null unless an order constructor is used, since attribute syntax cannot set an
        /// int? by name.
        /// </summary>
        public int? Order { get; set; }
        public string Name { get; set; }
        public string Text { get; set; }
        public string CommandFunction { get; set; }
        public string ClassName { get; set; }
        public bool IsHidden { get; set; }

        public GridCommandAttribute(string name)

        {
            Name = name;
            IsHidden = false;
        }

        public GridCommandAttribute(int order, string name) : this(name)
        {
            Order = order;
        }

        public GridCommandAttribute(string name, string text) : this(name)
        {
            Text = text;
        }

        public GridCommandAttribute(int order, string name, string text) : this(name, text)
        {
            Order = order;
        }

        public GridCommandAttribute(string name, string text, string commandFunction) : this(name, text)
        {
            CommandFunction = commandFunction;
        }

        public GridCommandAttribute(int order, string name, string text, string commandFunction) : this(name, text, commandFunction)
        {
            Order = order;
        }
    }
}
