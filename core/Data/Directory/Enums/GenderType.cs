namespace ElviLor.Data.Directory.Enums;

/// <summary>A client account's gender.</summary>
public enum GenderType
{
    Unspecified,
    Female,
    Male
}
