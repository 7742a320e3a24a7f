/*
 * Declares a killable Basic thread and a collection that adds and removes threads and has a
 * handler matching the debug trace event signature.
 */
#region Using Directives

using FendaLin.Basic.Classic;

#endregion
namespace FendaLin.Basic
{
public interface IBasicThread
{
    IBasicThreadCollection BasicThreadCollection
    { get; }
    bool InKill { get; }
    bool IsAlive { get; }
    bool Kill();
}

public interface IBasicThreadCollection
{
    void AddBasicThread(IBasicThread basicThread);
    void RemoveBasicThread(IBasicThread basicThread);
    void OnDebugTrace(object sender, TextEventArgs e);
}
}
