/*
 * Defines one undoable change with Undo and Redo, a plain and an anonymous description, a
 * ChangeEffectLevel and strings for logging; IUndoRecordMultiple adds an untyped ArrayList of
 * UndoRecords.
 */
using System.Collections.Generic;

namespace QuataTro.Automation
{
    public interface IUndoRecord
    {
        void Undo();
        void Redo();
        string Description { get; }
        ChangeEffectLevel ChangeLevel { get; }
        List<string> GetChangesForLogging();
        string AnonymousDescription { get; }
    }

    public interface IUndoRecordMultiple : IUndoRecord
    {
        System.Collections.ArrayList UndoRecords
        {
            get;
        }
    }
}
