namespace DSUtilities.Templates.Wizard
{
    /// <summary>
    /// A page navigator working on one wizard's pages.
    /// </summary>
    public abstract class PageNavigator : IPageNavigator
    {
        public Wizard Wizard { get; protected set; }

        public abstract IPage MoveNext();

        public abstract IPage MoveBack();
    }
}
