namespace RENTAREX
{
    /// <summary>
    /// All actions that make changes to data must be undoable
    /// </summary>
    public interface IUndoable
    {
        void Undo();
    }
}
