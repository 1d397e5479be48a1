namespace ElviLor.Enums;

/// <summary>What an item of a solution is.</summary>
public enum SolutionItemType
{
    File,
    Module
}
