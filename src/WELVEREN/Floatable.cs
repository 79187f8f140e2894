namespace WELVEREN
{
    /// <summary>
    /// Marks an item that keeps its holder afloat while swimming.
    /// </summary>
    public interface Floatable
    {
    }
}
