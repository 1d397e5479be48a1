/*
 * Kinds of edit command (submit, button or link), each with a localized display name; Submit is 0.
 */
using ElviLor.Abstractions.Attributes;

namespace ElviLor.Web.ViewModel.Attributes.Edit
{
    public enum CommandType
    {
        [LocalizedDisplay(Name="Submit")]
        Submit,
        [LocalizedDisplay(Name = "Button")]
        Button,
        [LocalizedDisplay(Name = "Link")]
        Link
    }
}
