/// <summary>
/// Lists four key kinds: a plain one plus blue, red and green.
/// </summary>
public enum KeyType
{
    Normal,
    Blue,
    Red,
    Green
}
