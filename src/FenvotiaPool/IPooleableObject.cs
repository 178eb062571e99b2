namespace FenvotiaPool
{
    /// <summary>An object a Pool can make copies of and destroy.</summary>
    public interface IPooleableObject
    {
        IPooleableObject Generate();
        void DestroyObject();
    }
}
