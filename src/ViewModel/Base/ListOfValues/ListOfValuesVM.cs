/*
 * Turns a Kendo grid view-model into a list-of-values picker. Columns come from TModel properties
 * marked with ListOfValuesColumnAttribute, and the chosen Value is resolved back to a model by
 * querying Entities on ValueField. Setting Value signals SelectedValueModel, which rebuilds that
 * query each time it is read, and SetDataList flips DataChanged after the base reload. Page
 * toolbar, title and route are null, and the text field is left to subclasses.
 */
using ElviLor.Abstractions;
using ElviLor.ComponentModel.Attributes;
using ElviLor.Extensions;
using ElviLor.JavaScript.Json;
using ElviLor.Logging;
using ElviLor.Models;
using ElviLor.ViewModel;
using ElviLor.Web.Events;
using ElviLor.Web.Models;
using ElviLor.Web.ViewModel.Attributes.Grid;
using ElviLor.Web.ViewModel.Base.Grid;
using ElviLor.Web.ViewModel.Base.Grid.Kendo;
using Microsoft.AspNetCore.Html;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace ElviLor.Web.ViewModel.Base.ListOfValues;



public class ValueMapper
{
    public IEntity Entity { get; set; }
    public int Index { get; set; }
}

public abstract class ListOfValuesVM<TModel, TEntity, TValue> : 
    KendoGridVM<TModel, TEntity>, 
    IListOfValuesVM
    where TModel : EntityModel<TEntity>, new()
    where TEntity : IEntity
{
    protected ListOfValuesVM() : base()
    {
        
    }

    #region Properties
    public bool DataChanged { get => Get<bool>(); set => Set(value); }

    public TModel SelectedValueModel
    {
        get
        {
            // Builds entity => entity.ValueField == Value, with Value converted to the field's
            // type; by default this compares Guid. These two steps sit before the try, so their
            // exceptions reach the caller.
            var lambda = ElviLor.Utils.LambdaUtils.CreateExpression<TEntity>(ValueField);
            var constant = Expression.Constant(Value.ConvertToType(lambda.ReturnType));

            try
            {
                var expression = Expression.Lambda<Func<TEntity, bool>>(Expression.Equal(lambda.Body, constant), lambda.Parameters.Single());

                var result = Entities.FirstOrDefault(expression);

                if(result is not null)
                {
                    var model = new TModel();

                    // A mapping failure is logged, but the partly filled model is still returned.
                    try
                    {
                        model.ToModel(result);
                    }
                    catch(Exception exc)
                    {
                        CarbonLogger.CreateFromException(exc).Log();
                    }

                    return model;
                }
            }
            catch(Exception exc)
            {
                CarbonLogger.LogException(exc);
            }

            // Reached when no entity matches or the query throws; for a class model this is null.
            return default(TModel);
        }
    }

    #endregion

    #region Methods
    public override void SetDataList()
    {
        base.SetDataList();

        // Toggled rather than set to true so every reload counts as a change, even two in a row.
        DataChanged = !DataChanged;
    }

    #endregion

    #region Properties

    public override string Toolbar => null;
    public override string PageTitle => null;
    public override string PageRoute => null;

    public abstract string TextField { get; }
    public virtual string ValueField => nameof(IEntity.Guid);
    public virtual string Filter => "contains";
    /// <summary>
    /// Columns is rebuilt by reflection over TModel on each read.
    /// </summary>
    public virtual List<string> FilterFields => Columns.Select(x => x.Field).ToList();


    public virtual bool RestrictToList => true;
    public virtual int MinLength => 1;
    public virtual bool EnforceMinLength => false;

    public virtual bool Virtual => true;

    public TValue Value
    {
        get => Get<TValue>();
        set
        {
            Set(value);

            // SelectedValueModel has no setter and is derived from Value, so its change is raised
            // here.
            Changed(() => SelectedValueModel);
        }
    }
    #endregion

    public override List<KendoColumnDef> Columns
    {
        get
        {
            var columns = new List<KendoColumnDef>();

            foreach(var property in typeof(TModel).GetProperties().Where(x => Attribute.IsDefined(x, typeof(ListOfValuesColumnAttribute))))
            {
                var attr = (ListOfValuesColumnAttribute)Attribute.GetCustomAttribute(property, typeof(ListOfValuesColumnAttribute));

                var column = new KendoColumnDef()
                {
                    Order = attr.Order,
                    Field = property.Name, 
                    Title = attr.Title,
                    Template = attr.Template,
                    Width = attr.Width,
                };

                columns.Add(column);
            }

            // Columns with an Order come first in ascending order, and those without keep
            // reflection order at the end: orders 2, none, 1 become 1, 2, none.
            columns = columns.OrderByDescending(x => x.Order.HasValue).ThenBy(x => x.Order).ToList();

            return columns;
        }
    }
}
