/*
 * A tag set, a named directory record with no members of its own.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Data.Directory.Model;

public class TagSet : NamedDirectoryRecord, ITagSet
{
}
