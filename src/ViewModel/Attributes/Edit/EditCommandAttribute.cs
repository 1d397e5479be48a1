/*
 * Marks a property as an edit-form command with a name, label text, optional order and click
 * handler name. Every constructor chains to the two-argument one, so CommandType is Button after
 * construction unless a named argument sets it.
 */
using System;

namespace ElviLor.Web.ViewModel.Attributes.Edit
{
    [AttributeUsage(AttributeTargets.Property)]
    public class EditCommandAttribute : Attribute
    {
        /// <summary>
        /// Nullable so that an unordered command can be told apart. Attribute syntax cannot set an
        /// int? by name, so a value comes only through the order constructors.
        /// </summary>
        public int? Order { get; set; }
        public CommandType CommandType { get; set; }
        public string Name { get; set; }
        public string Text { get; set; }
        public string CommandFunction { get; set; }
        public string ButtonClass { get; set; }

        public EditCommandAttribute(string name, string text)
        {
            CommandType = CommandType.Button;
            Name = name;
            Text = text;
        }

        /// <summary>
        /// Create a new command
        /// </summary>
        /// <param name="name">Id of the command</param>
        /// <param name="text">Text of the button</param>
        /// <param name="commandFunction">The function used to handle the button click</param>
        public EditCommandAttribute(string name, string text, string commandFunction) : this(name, text)
        {
            CommandType = CommandType.Button;
            Name = name;
            Text = text;
            CommandFunction = commandFunction;
        }

        public EditCommandAttribute(int order, string name, string text) : this(name, text)
        {
            Order = order;
        }

        public EditCommandAttribute(int order, string name, string text, string commandFunction) : this(order, name, text)
        {
            this.CommandFunction = commandFunction;
        }
    }
}
