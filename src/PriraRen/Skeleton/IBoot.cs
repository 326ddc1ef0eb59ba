namespace PriraRen.Skeleton
{
    /// <summary>
    /// A step of the boot sequence: started by Init, done when IsBootFinished turns true.
    /// </summary>
    public interface IBoot
    {
        float Progress { get; }

        bool IsBootFinished { get; }

        void Init();
    }
}
