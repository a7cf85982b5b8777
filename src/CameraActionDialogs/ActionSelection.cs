namespace CameraActionDialogs
{
    /// <summary>
    /// An available setting item paired with the action text of a selected entry.
    /// </summary>
    internal sealed class ActionSelection<TItem, TAction>
    {
        public readonly TItem availableSettingItem;

        public readonly TAction action;

        public ActionSelection(TItem availableSettingItem, TAction action)
        {
            this.availableSettingItem = availableSettingItem;
            this.action = action;
        }
    }
}
