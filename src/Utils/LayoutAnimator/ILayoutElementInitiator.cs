namespace Utils.LayoutAnimator
{
    /// <summary>
    /// A layout element that shows one datum; Init may be called again to bind another one.
    /// </summary>
    public interface ILayoutElementInitiator<in T>
    {
        void Init(T data);
    }
}
