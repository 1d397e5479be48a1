using System.Collections;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using ElviLor.Abstractions;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Components.SolutionItem;
using ElviLor.Data.Directory;
using ElviLor.Data.Directory.Entities;
using ElviLor.Features.Directory;
using ElviLor.Features.Solution;
using ElviLor.Managers.Engine;
using ElviLor.Solution;
using Newtonsoft.Json;

namespace ElviLor.Components.Solution;

/// <summary>
/// A solution of directory objects: its catalogue is every kind of named directory record, and each
/// of its file items links one existing record through the ENTITY_TYPE and ENTITY_GUID arguments.
/// </summary>
public class SolutionComponent : ISolutionComponent
{
    public const string EntityType = "ENTITY_TYPE";
    public const string EntityGuid = "ENTITY_GUID";

    private static ICarbonManagerAdapter Manager => BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager();

    /// <summary>The kinds of object: the directory repositories of named records other than solutions and components.</summary>
    private static readonly Dictionary<string, PropertyInfo> s_kinds = typeof(IDirectoryDbContext).GetProperties()
        .Where(x => x.Name.EndsWith("Repository") && x.Name is not ("SolutionRepository" or "ComponentRepository"))
        .Where(x => ElementType(x.PropertyType) is { } type && typeof(INamed).IsAssignableFrom(type) && typeof(IEntity).IsAssignableFrom(type))
        .ToDictionary(x => x.Name[..^"Repository".Length]);

    private static Type ElementType(Type repository) => (repository.IsGenericType && repository.GetGenericTypeDefinition() == typeof(IEnumerable<>) ? repository : repository.GetInterfaces()
        .FirstOrDefault(x => x.IsGenericType && x.GetGenericTypeDefinition() == typeof(IEnumerable<>)))?.GetGenericArguments()[0];

    /// <summary>The catalogue Guid of a kind of object, the same on every call.</summary>
    public static GuidString ObjectGuidOf(string objectType) =>
        new(new Guid(MD5.HashData(Encoding.UTF8.GetBytes("ElviLor.Solution.Object:" + objectType))));

    /// <summary>The existing objects of that kind; none for a kind that is not in the catalogue.</summary>
    public static List<(GuidString Guid, string Name)> ObjectsOf(string objectType)
    {
        if (objectType == null || !s_kinds.TryGetValue(objectType, out var property))
            return new();
        using var context = Manager.GetFeature<IDirectoryCarbonFeature>().GetContext();
        return ((IEnumerable)property.GetValue(context)).Cast<IEntity>().Select(x => (x.Guid, ((INamed)x).Name)).ToList();
    }

    public ISolutionMenuModel LoadSolutionMenu()
    {
        var group = new SolutionMenuGroup();
        var solutions = Manager.GetFeature<ISolutionCarbonFeature>();
        using (var context = Manager.GetFeature<IDirectoryCarbonFeature>().GetContext())
        {
            foreach (var registration in context.ComponentRepository.GetByComponentType(typeof(ISolutionItemComponent)).OrderBy(x => x.Name))
            {
                if (solutions.GetSolutionItemComponent(registration.Guid) is not { } component)
                    continue;
                var item = new SolutionMenuItem { ComponentGuid = registration.Guid, Text = registration.Name, ItemType = component.ItemType, CanAdd = component.CanAdd, CanDelete = component.CanDelete };
                if (component.CanAdd) item.Classes.Add("can-add");
                if (component.CanDelete) item.Classes.Add("can-delete");
                group.MenuItems.Add(item);
            }
        }
        var menu = new SolutionMenu();
        menu.MenuGroups.Add(group);
        return menu;
    }

    public IEnumerable<ISolutionObjectModel> LoadSolutionObjects() => s_kinds.Keys.OrderBy(x => x)
        .Select(kind => new SolutionObject
        {
            ObjectGuid = ObjectGuidOf(kind),
            ObjectType = kind,
            Text = kind,
            ListOfValuesVM = new DirectoryObjectList(kind),
            DeleteAction = guid => DeleteObject(kind, guid),
        })
        .ToList();

    /// <summary>The item with its arguments, and the record it links as JSON in Data; null for no item.</summary>
    public ISolutionDetailModel LoadSolutionDetail(ISolutionItem solutionItem)
    {
        if (solutionItem == null)
            return null;
        var detail = new SolutionDetail
        {
            SolutionItemGuid = solutionItem.Guid,
            ParentSolutionItemGuid = solutionItem.ParentGuid,
            ComponentGuid = solutionItem.ComponentGuid,
            Sequence = solutionItem.Sequence,
            ItemType = solutionItem.ItemType,
            Text = solutionItem.Name,
            Arguments = new Dictionary<string, object>(solutionItem.GetParametersAsDictionary()),
        };
        if (Linked(detail.Arguments) is (var kind, var guid))
        {
            detail.SolutionObjectGuid = ObjectGuidOf(kind);
            using var context = Manager.GetFeature<IDirectoryCarbonFeature>().GetContext();
            var record = ((IEnumerable)s_kinds[kind].GetValue(context)).Cast<IEntity>().FirstOrDefault(x => x.Guid == guid);
            detail.Data = record == null ? null : JsonConvert.SerializeObject(record, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
        }
        return detail;
    }

    /// <summary>An item linking a record takes the record's kind and, when it has no text, the record's name.</summary>
    public ISolutionDetailModel UpdateFromComponent(ISolutionDetailModel solutionDetail)
    {
        if (Linked(solutionDetail.Arguments) is (var kind, var guid))
        {
            solutionDetail.SolutionObjectGuid = ObjectGuidOf(kind);
            if (string.IsNullOrEmpty(solutionDetail.Text))
                solutionDetail.Text = ObjectsOf(kind).FirstOrDefault(x => x.Guid == guid).Name;
        }
        return solutionDetail;
    }

    /// <summary>Deletes the record the item links, if any; false when the item's kind may not be deleted.</summary>
    public bool DeleteSolutionItem(ISolutionItem solutionItem)
    {
        if (Manager.GetFeature<ISolutionCarbonFeature>().GetSolutionItemComponent(solutionItem.ComponentGuid) is { CanDelete: false })
            return false;
        if (Linked(solutionItem.GetParametersAsDictionary()) is (var kind, var guid))
            DeleteObject(kind, guid);
        return true;
    }

    private static void DeleteObject(string kind, GuidString guid)
    {
        using var context = Manager.GetFeature<IDirectoryCarbonFeature>().GetContext();
        var repository = s_kinds[kind].GetValue(context);
        var contract = typeof(IRepository<>).MakeGenericType(ElementType(s_kinds[kind].PropertyType));
        contract.GetMethod(nameof(IRepository<IEntity>.Remove), new[] { typeof(GuidString) }).Invoke(repository, new object[] { guid });
        contract.GetMethod(nameof(IRepository<IEntity>.Save)).Invoke(repository, null);
    }

    /// <summary>The kind and Guid of the record that the arguments link, when they name a kind of the catalogue.</summary>
    private static (string Kind, GuidString Guid)? Linked(IDictionary<string, object> arguments) =>
        arguments != null && arguments.TryGetValue(EntityType, out var kind) && kind?.ToString() is { } name && s_kinds.ContainsKey(name)
            && arguments.TryGetValue(EntityGuid, out var guid) && GuidString.TryParse(guid?.ToString(), out var parsed)
            ? (name, parsed)
            : null;
}
