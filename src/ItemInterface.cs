/// <summary>
/// Marks data rows that a GDItem can link to.
/// </summary>
public interface ItemInterface
{
}
