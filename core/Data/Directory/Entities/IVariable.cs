/*
 * Declares a directory entity exposing a variable's type, mask and display value, all get-only.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities.Base;

namespace ElviLor.Data.Directory.Entities;

public interface IVariable : IDirectoryEntity
{
    string DisplayValue { get; }

    string VariableMask { get; }

    string VariableType { get; }
}
