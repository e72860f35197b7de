/// <summary>
/// Item category; the Items table stores it as a number in column 2.
/// </summary>
public enum ItemType
{
    Snack,
    Toy,
    IceCreame,
    Sausage
}
