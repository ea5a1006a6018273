/// <summary>
/// Enum of leveling types whose only member, ByLevel, has the value 0.
/// </summary>
public enum ELevelingType
{
    ByLevel
}
