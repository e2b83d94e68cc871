/*
 * Exposes an editable user comment and precision, both as strings, each paired with a read-only
 * flag saying whether it is present.
 */
namespace QuataTro.Automation
{
    public interface IToolDragDropVariable
    {
        string UserComment
        {
            get;
            set;
        }

        string Precision
        {
            get;
            set;
        }

        bool UserCommentPresent
        {
            get;
        }

        bool PrecisionPresent
        {
            get;
        }
    }
}
