/*
 * Grid model for message channels. The inherited mapping fills the component, source, enabled flag
 * and name fields, but it does not assign the channel-specific auto-properties below, so they keep
 * their defaults until set directly.
 */
namespace ElviLor.Web.Models.Entities;

using ElviLor.Abstractions.Types;
using ElviLor.Web.Models.Entities.Base;
using Data.Directory.Entities;
using ViewModel.Attributes.Grid.Kendo;
using ViewModel.Attributes.Grid.DataTables;

[KendoGridSource]
[DataTablesGridSource]
public class MessageChannelDTO : BaseComponentDTO<IMessageChannel>
{
    public virtual int ViewCount { get; set; }

    public virtual DateTime? LastViewedDate { get; set; }
    
    public virtual GuidString? AdministratorUserAccountGuid
    {
        set;
        get;
    }
    
    public virtual GuidString? ApplicationGuid
    {
        set;
        get;
    }

    public virtual string? InviteCode
    {
        set;
        get;
    }

    public virtual bool IsClosedFlag { get; set; }
    
    public virtual DateTime? ClosedDate { get; set; }
    
    public virtual string? Topic { get; set; }
    
    public virtual string? WelcomeMessage { get; set; }
    
    /// <summary>
    /// PinnedItems and Files hold guids only; nothing here loads the items or files they refer to.
    /// </summary>
    public virtual IEnumerable<GuidString>? PinnedItems { get; set; }
    
    public virtual IEnumerable<GuidString>? Files { get; set; }

    public MessageChannelDTO()
    {
    }
}
