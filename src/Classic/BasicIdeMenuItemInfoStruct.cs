/*
 * Holds one menu item's values decoded from a menu definition; bitmapid -1 means no image.
 */
using System.Windows.Forms;
using FendaLin.Basic.Internal;

namespace FendaLin.Basic.Classic
{
  internal class BasicIdeMenuItemInfoStruct
  {
    public CommandConstants cmdid;
    public int shortcut;
    public string text;
    public string description;
    public int bitmapid = -1;
  }
}
