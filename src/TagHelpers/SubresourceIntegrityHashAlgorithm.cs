/*
 * Flags for SRI hash algorithms; bit values let several combine, e.g. 1|4 = 5.
 */
using System;

namespace ElviLor.Web.TagHelpers;

[Flags]
public enum SubresourceIntegrityHashAlgorithm
{
    SHA256 = 1,
    SHA384 = 2,
    SHA512 = 4
}
