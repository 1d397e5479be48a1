/*
 * Declares a directory component carrying a character set, a collation and a read-only flag.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities.Base;

namespace ElviLor.Data.Directory.Entities;

public interface IDataModel : IDirectoryComponent
{
    string CharacterSet { get; set; }

    string Collation { get; set; }

    bool IsReadOnly { get; set; }
}
