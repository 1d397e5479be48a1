/*
 * Marks a class with a view name; the constructor rejects null, empty or whitespace names with
 * ArgumentException, so ViewName is never blank.
 */
using System;
using Microsoft.AspNetCore.Mvc;

namespace ElviLor.Web
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ViewAttribute : Attribute
    {
        public string ViewName { get; }

        public ViewAttribute(string viewName)
        {
            if (string.IsNullOrWhiteSpace(viewName))
                throw new ArgumentException("Argument viewName can't be null or empty", nameof(viewName));

            ViewName = viewName;
        }
    }
}
