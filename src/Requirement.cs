/// <summary>
/// Holds the constant Conditions.LEVEL, equal to ELevelingType.ByLevel, so it can be used wherever
/// a compile-time value is needed.
/// </summary>
public class Requirement
{
    public static class Conditions
    {
        public const ELevelingType LEVEL = ELevelingType.ByLevel;
    }
}
