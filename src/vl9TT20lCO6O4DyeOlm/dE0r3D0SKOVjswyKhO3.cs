namespace vl9TT20lCO6O4DyeOlm
{
    using UyAdrG0U9IEDdrY7hYa;

    /// <summary>
    /// The import progress page's own data, filled by the pages before it.
    /// </summary>
    public class dE0r3D0SKOVjswyKhO3 : HlpyR80JSfvA4KF5BZe
    {
    }
}
