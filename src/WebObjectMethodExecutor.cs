/*
 * Method executor that also records whether the method's result type can be treated as an
 * IActionResult.
 */
using System.Reflection;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Core;

namespace ElviLor.Web
{
    public class WebObjectMethodExecutor : ObjectMethodExecutor<WebObjectMethodExecutor>, IObjectMethodExecutor
    {
        public bool IsTypeAssignableFromIActionResult { get; }

        public WebObjectMethodExecutor(MethodInfo methodInfo, TypeInfo targetTypeInfo) : base(methodInfo, targetTypeInfo)
        {
            // When TaskGenericType is null, MethodReturnType is checked instead. Any type that
            // implements IActionResult counts, including subclasses of implementing classes.
            IsTypeAssignableFromIActionResult = typeof(IActionResult).IsAssignableFrom(TaskGenericType ?? MethodReturnType);
        }
    }
}
