/*
 * One immutable trace record: an event code, its trace kind, a text and any extra names passed as
 * trailing arguments.
 */
using FendaLin.Basic.Internal;

namespace FendaLin.Basic.Internal
{
  internal struct TraceEntry
  {
    public readonly EventCode Code;
    public readonly TraceConstants Kind;
    public readonly string Text;
    public readonly string[] Names;

    public TraceEntry(EventCode code, TraceConstants tracekind, string io, params string[] names)
    {
      Code = code;
      Kind = tracekind;
      Text = io;
      Names = names;
    }

    /// <summary>
    /// The enum member's name, or its number as text when Code matches no named member.
    /// </summary>
    public string CodeName { get { return Code.ToString(); } }
  }// TraceEntry
}
