/*
 * Wraps one finding of a folder check; the type is set at construction and never changes
 * afterward.
 */
namespace DSUtilities.IO
{
    /// <summary>
    /// The result of IDirectoryValidator.Validate.
    /// </summary>
    public class DirectoryValidationResult
    {
        public DirectoryValidationResult(DirectoryValidationResultType type)
        {
            DirectoryValidationResultType = type;
        }

        public DirectoryValidationResultType DirectoryValidationResultType { get; }
    }
}
