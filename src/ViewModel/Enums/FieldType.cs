/*
 * Input field kinds for view model editors, from text inputs to select lists, each labelled by a
 * localized display name.
 */
using ElviLor.Abstractions.Attributes;

namespace ElviLor.Web.ViewModel.Enums
{
    /// <summary>
    /// Values are implicit, so TextInput is 0 and SelectList is 14; inserting a member shifts every
    /// later number.
    /// </summary>
    public enum FieldType
    {
        [LocalizedDisplay(Name = "Text Input")]
        TextInput,
        [LocalizedDisplay(Name = "Password")]
        Password,
        [LocalizedDisplay(Name = "Date Time")]
        DateTime,
        [LocalizedDisplay(Name = "Date")]
        Date,
        [LocalizedDisplay(Name = "Time")]
        Time,
        [LocalizedDisplay(Name = "Number")]
        Number,
        [LocalizedDisplay(Name = "Email")]
        Email,
        [LocalizedDisplay(Name = "Text Area")]
        TextArea,
        [LocalizedDisplay(Name = "Checkbox")]
        Checkbox,
        [LocalizedDisplay(Name = "Radio")]
        Radio,
        [LocalizedDisplay(Name = "Select")]
        Select,
        /// <summary>
        /// The display name is hyphenated, unlike the member name.
        /// </summary>
        [LocalizedDisplay(Name = "Multi-Select")]
        MultiSelect,
        [LocalizedDisplay(Name = "Button")]
        Button,
        [LocalizedDisplay(Name = "Drop-Down List")]
        DropDownList,
        [LocalizedDisplay(Name = "Select List")]
        SelectList
    }
}
