/*
 * Adds no members, so all behavior comes from LookupDropDownParameterHelper.
 */
using ElviLor.Components.Web.Helpers.ResponseHelpers.Helpers.ParameterValueHelpers;

namespace ElviLor.Web.Helpers.EntityHelpers;

public class GraphDropDownParameterHelper : LookupDropDownParameterHelper
{
}
