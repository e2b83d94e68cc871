/*
 * Lets an object report, per property name, whether it handles its own undo.
 */
namespace QuataTro.Automation
{
    public interface IPropGridObjectHandlesOwnUndo
    {
        bool PropertyHandlesOwnUndo(string propName);
    }
}
