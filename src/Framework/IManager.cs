namespace Framework
{
    /// <summary>
    /// A manager that GM registers and reaches by its type; GM disposes its serialized managers when it is destroyed.
    /// </summary>
    public interface IManager
    {
        void Dispose();
    }
}
