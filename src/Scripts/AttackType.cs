/// <summary>
/// Two kinds of attack, primary and secondary.
/// </summary>
public enum AttackType
{
    /// <summary>
    /// Being first, this is 0 and the enum's default value.
    /// </summary>
    Primary,
    Secondary
}
