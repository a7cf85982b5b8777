namespace FileUploader
{
    /// <summary>What happens to the local file once it is uploaded: kept (Copy) or deleted (Move).</summary>
    public enum ActionType
    {
        Copy,
        Move
    }
}
