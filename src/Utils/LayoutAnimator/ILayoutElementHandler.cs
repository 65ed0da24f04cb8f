namespace Utils.LayoutAnimator
{
    /// <summary>
    /// What a layout tells its elements, and what it asks them before it hides or reuses them.
    /// </summary>
    public interface ILayoutElementHandler
    {
        void OnAddedToLayoutGroup();
        void OnRemovedFromLayoutGroup();

        /// <summary>
        /// False: once removed, the element is destroyed instead of being bound to other data.
        /// </summary>
        bool IsReusable();

        /// <summary>
        /// True while the element still plays an animation; it then hides itself when done.
        /// </summary>
        bool IsAnimating();
    }
}
