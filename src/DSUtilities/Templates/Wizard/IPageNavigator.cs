namespace DSUtilities.Templates.Wizard
{
    /// <summary>
    /// Decides which page follows or precedes a page; null means there is none.
    /// </summary>
    public interface IPageNavigator
    {
        IPage MoveNext();

        IPage MoveBack();
    }
}
