/// <summary>
/// An object kept by an ObjectPool; Reset readies it for the next use.
/// </summary>
public interface IPoolObject
{
    void Reset();
}
