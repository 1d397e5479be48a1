/*
 * Backs a server-side data grid: it takes an entity query, narrows it with an optional pre-filter,
 * the page's own filters and an optional post-filter, then sorts and pages it and converts the
 * page into view models. Assigning PageInfo starts this work through SetDataList, which recomputes
 * Total, FilteredTotal and Data and then pushes change notifications. The grid switches, table
 * height and actions column come from a grid-source attribute on the model type. The column list
 * comes from column attributes on the model's properties. Add, Update and Remove act as commands:
 * setting them passes the value to virtual record hooks and then pushes updates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using ElviLor.Abstractions;
using ElviLor.Abstractions.Interfaces;
using ElviLor.Abstractions.Types;
using ElviLor.Extensions;
using ElviLor.Logging;
using ElviLor.Models;
using ElviLor.Utils;
using ElviLor.Web.ViewModel.Attributes.Grid;
using ElviLor.Web.ViewModel.Base.Grid.Kendo;
using ElviLor.Web.ViewModel.Kendo.Types;
using Newtonsoft.Json;

namespace ElviLor.Web.ViewModel.Base.Grid
{
    /// <summary>
    /// Subclasses supply the entity query and the data-source definition. Every other member here
    /// works from those two, from PageInfo and from the attributes on TModel.
    /// </summary>
    public abstract class GridVM<TModel, TEntity, TPageInfo, TDataSourceDef, TColumnDef, TGridSourceAttribute> : NotifiableVM<GridVM<TModel, TEntity, TPageInfo, TDataSourceDef, TColumnDef, TGridSourceAttribute>>, IGridVM<TPageInfo, TDataSourceDef, TColumnDef>
        where TModel : EntityModel<TEntity>, new()
        where TEntity : IEntity
        where TPageInfo : PageInfo, new()
        where TDataSourceDef : class
        where TColumnDef : ColumnDef, new()
        where TGridSourceAttribute : GridSourceAttribute
    {
        /// <summary>
        /// Optional hook applied before any counting, so rows it removes are left out of both Total
        /// and FilteredTotal.
        /// </summary>
        public Func<IQueryable<TEntity>, IQueryable<TEntity>> PreFilter;
        /// <summary>
        /// Optional hook applied after the page filters and sorting but before paging, so its
        /// effect shows only in FilteredTotal and Data.
        /// </summary>
        public Func<IQueryable<TEntity>, IQueryable<TEntity>> PostFilter;

        [Ignore, JsonIgnore]
        public abstract IQueryable<TEntity> Entities { get; }
        public abstract TDataSourceDef DataSource { get; }

        /// <summary>
        /// Read by reflection on every access and not cached. It is null when TModel has no
        /// attribute of this type, and the properties below then fall back to their defaults.
        /// </summary>
        public virtual TGridSourceAttribute DataSourceAttribute => Attribute.GetCustomAttributes(typeof(TModel), typeof(TGridSourceAttribute)).FirstOrDefault() as TGridSourceAttribute;


        /// <summary>
        /// Starts with zero counts and an empty list, so bindings have values before the first
        /// PageInfo is assigned.
        /// </summary>
        public GridVM()
        {
            Total = 0;
            FilteredTotal = 0;
            Data = new List<TModel>();
        }

        

        public TPageInfo PageInfo
        {
            get => Get<TPageInfo>();
            // Setting a page request recomputes the data at once. SetDataList runs after Set, so
            // it sees the new value.
            set
            {
                Set(value);

                Changed(() => Entities);
                
                SetDataList();
            }
        }

        public int Total { get => Get<int>(); set => Set(value); }
        public int FilteredTotal { get => Get<int>(); set => Set(value); }

        public virtual IEnumerable<TModel> Data { get => Get<IEnumerable<TModel>>(); set => Set(value); }

        /// <summary>
        /// Like the other grid switches below, this is false when the model type carries no
        /// grid-source attribute.
        /// </summary>
        public bool Groupable
        {
            get
            {
                var config = DataSourceAttribute;
                if (config == null) { return false; }
                return config.Groupable;
            }
        }

        public bool Sortable
        {
            get
            {
                var config = DataSourceAttribute;
                if (config == null) { return false; }
                return config.Sortable;
            }
        }

        public bool Resizable
        {
            get
            {
                var config = DataSourceAttribute;
                if (config == null) { return false; }
                return config.Resizable;
            }
        }

        public bool Filterable
        {
            get
            {
                var config = DataSourceAttribute;
                if (config == null) { return false; }
                return config.Filterable;
            }
        }

        public bool Orderable
        {
            get
            {
                var config = DataSourceAttribute;
                if (config == null) { return false; }
                return config.Orderable;
            }
        }

        public string DetailTemplate
        {
            get
            {
                var config = DataSourceAttribute;
                if (config == null) { return null; }
                return config.DetailTemplate;
            }
        }

        public bool IncludeActions
        {
            get
            {
                var config = DataSourceAttribute;
                if (config == null) { return false; }
                return config.IncludeActions;
            }
        }

        /// <summary>
        /// Falls back to 100 when no attribute is present.
        /// </summary>
        public int TableHeight
        {
            get
            {
                var config = DataSourceAttribute;
                if (config == null) { return 100; }
                return config.TableHeight;
            }
        }

        /// <summary>
        /// Built anew on each read. Field and Title both take the attribute's actions header text,
        /// and all three attribute-based values are null when the attribute is missing.
        /// </summary>
        internal TColumnDef ActionColumnDef
        {
            get
            {
                var def = new TColumnDef
                {
                    Field = DataSourceAttribute?.ActionsHeaderText,
                    Title = DataSourceAttribute?.ActionsHeaderText,
                    Template = DataSourceAttribute?.ActionsHtml,
                    Orderable = false,
                    Filterable = false,
                    ClassName = "text-center"
                };

                return def;
            }
        }

        public GuidString NewGuid
        {
            get => Get<GuidString>();
            // Any assigned value pushes updates, even if it equals the current one.
            set
            {
                Set(value);
                PushUpdates();
            }
        }

        public string Save
        {
            get => Get<string>();
            set { }
        }

        /// <summary>
        /// Write-only command: a JSON string set here is deserialized into TModel and passed to
        /// AddRecord. Null or empty strings are ignored and trigger no notifications.
        /// </summary>
        public string Add
        {
            get => Get<string>();
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    AddRecord(JsonConvert.DeserializeObject<TModel>(value));

                    Changed(() => Data);
                    Changed(() => DataSource);

                    PushUpdates();
                }
            }
        }

        /// <summary>
        /// Unlike Add, only null is ignored here, so an empty string still goes to
        /// DeserializeObject.
        /// </summary>
        public string Update
        {
            get => Get<string>();
            set
            {
                if (value != null)
                {
                    UpdateRecord(JsonConvert.DeserializeObject<TModel>(value));
                    Changed(() => Data);
                    Changed(() => DataSource);

                    PushUpdates();
                }
            }
        }

        /// <summary>
        /// Reads always return GuidString.Empty. Only the setter matters, and it forwards the value
        /// to RemoveRecord without any check.
        /// </summary>
        public GuidString Remove
        {
            get => GuidString.Empty;
            set
            {
                RemoveRecord(value);
                Changed(() => Data);
                Changed(() => DataSource);
                PushUpdates();
            }
        }

        /// <summary>
        /// Built by reflection on every read from the public TModel properties that carry
        /// GridColumnAttribute. Field is the property name and the other settings copy the
        /// attribute.
        /// </summary>
        public virtual List<TColumnDef> Columns
        {
            get
            {
                List<TColumnDef> tempColumns = new List<TColumnDef>();
                foreach (var prop in typeof(TModel).GetProperties().Where(x => Attribute.IsDefined(x, typeof(GridColumnAttribute))))
                {
                    var column = (GridColumnAttribute)Attribute.GetCustomAttribute(prop, typeof(GridColumnAttribute));
                    tempColumns.Add(new TColumnDef
                        {
                            Order = column.Order,
                            Field = prop.Name,
                            Title = column.Title,
                            Template = column.Template,
                            Hidden = column.Hidden,
                            Width = column.Width,
                            ClassName = column.ClassName,
                            Orderable = column.Orderable,
                            Filterable = column.Filterable,
                        }
                    );
                }

                // Columns with an Order come first in ascending order, and columns without one
                // follow in reflection order, because LINQ's sort is stable. For orders 2, none, 1
                // the result is 1, 2, then the unordered column.
                tempColumns = tempColumns.OrderByDescending(x => x.Order.HasValue).ThenBy(x => x.Order).ToList();

                return tempColumns;
            }
        }

        /// <summary>
        /// Runs only when the converted page holds at least one item. Overrides can reshape the
        /// converted page.
        /// </summary>
        public virtual IEnumerable<TModel> PostConvert(IEnumerable<TModel> convertedModel)
        {
            return convertedModel;
        }

        /// <summary>
        /// Used when PageInfo is set but holds no sort entries. Ordering by a constant yields an
        /// ordered query without changing the order of the rows.
        /// </summary>
        public virtual IOrderedQueryable<TEntity> DefaultSort(IQueryable<TEntity> model)
        {
            return model.OrderBy(x => 1);
        }

        /// <summary>
        /// Rebuilds counts and the current page in a fixed order: pre-filter, Total, page filters,
        /// sort, post-filter, paging, conversion, FilteredTotal. Any exception outside the inner
        /// try blocks resets everything to zero and empty. Notifications are still sent at the end
        /// either way.
        /// </summary>
        public virtual void SetDataList()
        {
            try
            {
                var Model = Entities;
                if (this.PreFilter != null)
                {
                    Model = this.PreFilter.Invoke(Model);
                }

                // Counted after the pre-filter only. For example, 500 entities with a pre-filter
                // leaving 120 give Total 120, whatever the page filters do.
                Total = Model.Count();

                // With no PageInfo, no filters or sorting are applied at all, not even
                // DefaultSort.
                if (PageInfo != null)
                {
                    if (this.PageInfo.Filter != null)
                    {
                        foreach (var filter in this.PageInfo.Filter)
                        {
                            try
                            {
                                // Filters with an empty term are skipped, so a blank filter box
                                // places no limit on the data.
                                if (string.IsNullOrEmpty(filter.FilterTerm)) { continue; } 
                                // These two methods go through the string-matching WhereLike
                                // extension with '%' as the wildcard. Every other method is
                                // treated as a typed comparison.
                                if (filter.FilterMethod == "Contains" || filter.FilterMethod == "Equals")
                                {
                                    Model = Model.WhereLike(filter.Field, filter.FilterTerm, '%', filter.FilterMethod);    
                                }
                                else
                                {
                                    // Builds a member-access lambda for the named field. The term
                                    // is then converted to that member's type, so a term such as
                                    // "5" on an int field becomes the constant 5.
                                    LambdaExpression expr = LambdaUtils.CreateExpression<TEntity>(filter.Field);
                                    UnaryExpression constExp = Expression.Convert(Expression.Constant(filter.FilterTerm.ConvertToType(expr.ReturnType)), expr.ReturnType);
                                    BinaryExpression binExpr = null;
                                    
                                    if (filter.FilterMethod == "GreaterThanOrEqual")
                                    {
                                        binExpr = Expression.GreaterThanOrEqual(expr.Body, constExp);    
                                    }
                                    else if (filter.FilterMethod == "LessThanOrEqual")
                                    {
                                        binExpr = Expression.LessThanOrEqual(expr.Body, constExp);    
                                    }

                                    // Method names other than the two comparisons leave binExpr
                                    // null and add no condition.
                                    if (binExpr != null)
                                    {
                                        Model = Model.Where(Expression.Lambda<Func<TEntity, bool>>(binExpr, expr.Parameters.Single()));    
                                    }
                                    
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failing filter is logged and skipped. Filters before and after
                                // it still apply.
                                CarbonLogger.Error($"Error applying filter, Field: {filter.Field}, FilterMethod: {filter.FilterMethod}", 266).Log();
                                CarbonLogger.CreateFromException(ex, 267).Log();
                            }
                        }
                    }

                    // Entries with a direction of exactly "asc" sort ascending. Any other value,
                    // null included, sorts descending.
                    if (this.PageInfo.Sort != null && this.PageInfo.Sort.Count > 0)
                    {
                        var ordered = false;
                        for (int i = 0; i < this.PageInfo.Sort.Count; i++)
                        {
                            PageSort sort = null;
                            try
                            {
                                sort = this.PageInfo.Sort[i];
                                if (string.IsNullOrEmpty(sort.Field)) { continue;}
                                // The first sort entry that gets here starts the ordering and
                                // later ones add to it, so entries with an empty field are
                                // skipped wherever they stand.
                                if (!ordered)
                                {
                                    if (sort.Direction == "asc")
                                    {
                                        Model = Model.OrderBy(sort.Field);
                                    }
                                    else
                                    {
                                        Model = Model.OrderByDescending(sort.Field);
                                    }
                                    ordered = true;
                                }
                                else
                                {
                                    if (sort.Direction == "asc")
                                    {
                                        Model = Model.ThenBy(sort.Field);
                                    }
                                    else
                                    {
                                        Model = Model.ThenByDescending(sort.Field);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failing sort entry is logged and skipped. Entries already
                                // applied stay in place.
                                CarbonLogger.Error($"Error applying sort, Field: {sort.Field}", 302).Log();
                                CarbonLogger.CreateFromException(ex, 303).Log();
                            }
                        }
                    }
                    else
                    {
                        Model = DefaultSort(Model);
                    }
                }


                if (this.PostFilter != null)
                {
                    Model = this.PostFilter.Invoke(Model);
                }

                // Page numbers start at 1. A missing PageInfo and a page of 0 both mean the first
                // page.
                int Page = PageInfo?.Page ?? 1;
                if (Page == 0) { Page = 1; }

                int PageSize;
                // A page size of zero or less means "show everything" when there are rows. With no
                // PageInfo and Total above 0 this branch also runs, because the missing size
                // counts as 0.
                if ((this.PageInfo?.PageSize ?? 0) <= 0 && this.Total > 0)
                {
                    PageSize = this.Total;
                }
                else
                {
                    // Reached when a positive size was given or Total is 0. In the latter case a
                    // PageSize of 0 stays 0, and Take(0) yields no rows.
                    PageSize = this.PageInfo?.PageSize ?? 10;
                }
                
                
                // For example, page 3 with size 25 skips 50 rows and takes rows 51 to 75.
                var PagedModel = Model.Skip((Page - 1) * PageSize).Take(PageSize);
                try
                {
                    // ToList runs the query inside this try. The Select after it is deferred by
                    // LINQ, so the conversion lambda runs when the result is enumerated.
                    Data = PagedModel.ToList().Select(item =>
                    {
                        var tmp = new TModel();
                        try
                        {
                            // A row that fails to convert is logged and still returned, as a
                            // default TModel that may be partly filled.
                            tmp.ToModel(item);
                        }
                        catch (Exception ex)
                        {
                            CarbonLogger.Error($"Error Converting Model: {item}", 347).Log();
                            CarbonLogger.CreateFromException(ex, 348).Log();
                        }

                        return tmp;
                    });
                }
                catch (Exception ex)
                {
                    CarbonLogger.Error($"Error Collaspe Data Set", 357).Log();
                    CarbonLogger.CreateFromException(ex, 358).Log();
                }

                // Guarantees a non-null Data after a failed materialization, since the catch above
                // leaves Data unchanged.
                if (Data == null)
                {
                    Data = new List<TModel>();
                }
                

                // Counts the filtered, post-filtered query before paging. For example, 120
                // pre-filtered rows narrowed to 40 give FilteredTotal 40, while Data holds at most
                // one page.
                FilteredTotal = Model.Count();
                if (Data != null && Data.Any())
                {
                    Data = PostConvert(Data);
                }
                
            }
            catch (Exception ex)
            {
                CarbonLogger.Error($"Error in SetDataList", 376).Log();
                CarbonLogger.CreateFromException(ex, 377).Log();
                
                // Keeps the counts and Data consistent after a failure instead of leaving partial
                // results.
                Total = 0;
                FilteredTotal = 0;
                Data = new List<TModel>();
            }

            Changed(() => Total);
            Changed(() => FilteredTotal);
            Changed(() => Data);
            PushUpdates();
        }

        /// <summary>
        /// Default hooks do nothing. Subclasses must override them for Add, Update and Remove to
        /// have any effect beyond notifications.
        /// </summary>
        public virtual void AddRecord(TModel record)
        {
            
        }

        public virtual void UpdateRecord(TModel record)
        {
        }

        public virtual void RemoveRecord(GuidString guid)
        {
        }
    }

    /// <summary>
    /// Column settings sent to the client, with JSON names chosen by the attributes below.
    /// Subclasses can override the virtual properties to change those names.
    /// </summary>
    public class ColumnDef
    {
        /// <summary>
        /// Used only on the server to order the column list, and never serialized.
        /// </summary>
        [JsonIgnore]
        public virtual int? Order { get; set; }
        [JsonProperty("title")]
        public virtual string Title { get; set; }
        [JsonProperty("field")]
        public virtual string Field { get; set; }
        [JsonProperty("template")]
        public virtual string Template { get; set; }
        [JsonProperty("hidden")]
        public virtual bool Hidden { get; set; }

        
        [JsonProperty("orderable")]
        public virtual bool Orderable { get; set; }
        
        /// <summary>
        /// Serialized as "searchable" here. KendoColumnDef overrides it to serialize as
        /// "filterable".
        /// </summary>
        [JsonProperty("searchable")]
        public virtual bool Filterable { get; set; }
        [JsonProperty("width")]
        public virtual int? Width { get; set; }
        [JsonProperty("className")]
        public virtual string ClassName { get; set; }
    }
}
