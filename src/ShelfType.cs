/// <summary>
/// Which stock a shelf panel shows.
/// </summary>
public enum ShelfType
{
    Snacks,
    Toy,
    Icecreame
}
