namespace AuthenticationManager
{
    using System.Windows.Forms;

    /// <summary>
    /// A form that covers itself while the program is locked.
    /// </summary>
    public interface ILockable
    {
        void Lock(Cursor cursor);
    }
}
