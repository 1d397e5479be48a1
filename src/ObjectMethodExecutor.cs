using System;
using System.Reflection;
using System.Threading.Tasks;

namespace ElviLor.Web;

/// <summary>What a method returns: its return type and, for a Task&lt;T&gt;, the T.</summary>
public class ObjectMethodExecutor<T>
{
    public ObjectMethodExecutor(MethodInfo methodInfo, TypeInfo targetTypeInfo)
    {
        MethodReturnType = methodInfo.ReturnType;
        TaskGenericType = MethodReturnType.IsGenericType && MethodReturnType.GetGenericTypeDefinition() == typeof(Task<>)
            ? MethodReturnType.GetGenericArguments()[0] : null;
    }

    public Type MethodReturnType { get; }

    /// <summary>The T of a Task&lt;T&gt; return type, otherwise null.</summary>
    public Type TaskGenericType { get; }
}
