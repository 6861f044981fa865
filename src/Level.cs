/// <summary>
/// Holds one integer level and has no behaviour of its own.
/// </summary>
public class Level
{
    public int level;
}
