using System.Reflection;

namespace ElviLor.Utils;

/// <summary>Loads assemblies for components and their helpers.</summary>
public static class AssemblyUtils
{
    /// <summary>Loads the assembly from its bytes, so the file is not kept open.</summary>
    public static Assembly LoadUsingBytes(string path) => Assembly.Load(File.ReadAllBytes(path));
}
