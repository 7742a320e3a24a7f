/*
 * Turns a compact menu definition string into menu items and merges them into a host menu, once
 * for ToolStrip menus and once for classic MainMenu menus. Merge calls Build_, which cuts one item
 * at a time off the string with ScanToItemDef, splits off any braced submenu with
 * ScanToSubMenuDef, decodes the rest with DecodeItem and constructs the item, recursing into
 * submenus. Merge then hides optional top-level menus and the File exit entries by their position.
 * Fixup refreshes one drop-down's items from the control: enabled and checked state, recent-file
 * entries and the design-mode entry.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Globalization;

namespace FendaLin.Basic.Classic
{
  public class BasicIdeToolStripMenuItem : ToolStripMenuItem
  {
    /// <summary>
    /// Per thread and shared by all items: the item that last raised Selected2. Only
    /// CheckNewSelection assigns it and nothing clears it, so leaving an item and coming back
    /// without selecting another raises nothing.
    /// </summary>
    [ThreadStatic]
    private static BasicIdeToolStripMenuItem _lastSelectedItem;

    private EventHandler _selected2Handler;
    private string _description;
    /// <summary>
    /// Shown in quotes after Description; set by SetFileName, and null or empty adds nothing.
    /// </summary>
    private string _fileCaption;
    
    /// <summary>
    /// Set only by the private constructor from the decoded definition; items made with the public
    /// constructor keep the enum's default value.
    /// </summary>
    public readonly CommandConstants CmdId;
    
    private IContainer components;
    
    internal void SetFileName(string sFileName, string sCaption)
    {
      // Names starting with '?' or '*' are shown by their caption, others by the file name itself.
      // sFileName must be non-empty because its first character is read; Fixup calls this only
      // after checking that.
      if (sFileName[0] == '?' || sFileName[0] == '*')
      {
        _fileCaption = sCaption;
      }
      else
      {
        _fileCaption = sFileName;
      }
    }// SetFileName

    /// <summary>
    /// Backed by a private delegate; OnSelected2, called from CheckNewSelection, is the only place
    /// it is raised.
    /// </summary>
    public event EventHandler Selected2
    {
      add
      {
        _selected2Handler += value;
      }
      remove
      {
        _selected2Handler -= value;
      }
    }

    public string Description
    {
      get
      {
        // Example: description "Open recent" with file caption "a.bas" gives "Open recent
        // 'a.bas'".
        string s = _description;
        if (_fileCaption != null && _fileCaption != "")
        {
          s += " '" + _fileCaption + "'";
        }
        return s;
      }
    }

    public BasicIdeToolStripMenuItem() :base() { }

    /// <summary>
    /// Used only by Build_. onClick goes to the base constructor, onPopup to DropDownOpening and
    /// onSelect to Selected2, so every item built from one definition shares the same three
    /// handlers.
    /// </summary>
    private BasicIdeToolStripMenuItem(System.Windows.Forms.MergeAction mergeAction, 
      int mergeOrder, BasicIdeMenuItemInfoStruct info, Bitmap bitmap,  
      System.EventHandler onClick, System.EventHandler onPopup, System.EventHandler onSelect):
      base(info.text,null, onClick)
    {
      InitializeComponent();
      DropDownOpening += onPopup;
      Selected2 += onSelect;

      if (info.bitmapid != -1)
      {
        // The bitmap is a strip of 16-pixel-wide images: bitmapid 3 cuts columns 48 to 63 at full
        // height. bitmap must be non-null whenever an item has a bitmapid.
        Rectangle r = new Rectangle(info.bitmapid * 16, 0, 16, bitmap.Height);
        this.Image = bitmap.Clone(r, bitmap.PixelFormat);
        // The strip's top-left pixel is the transparent colour for every image cut from it.
        this.ImageTransparentColor = bitmap.GetPixel(0, 0);
      }

      MergeAction = mergeAction;
      MergeIndex = mergeOrder;

      CmdId = info.cmdid;
      _description = info.description;
      // A shortcut of 131104 leaves ShortcutKeys unset. Other values are cast to Keys; if the
      // setter rejects the combination, the exception is swallowed and the item has no shortcut.
      if (info.shortcut != 131104)
      {
        try
        {
          ShortcutKeys= (Keys)info.shortcut;
        }
        catch { }
      }
    }

    protected override void OnMouseEnter(EventArgs e)
    {
      base.OnMouseEnter(e);
      CheckNewSelection();
    }

    /// <summary>
    /// Checking after painting as well as on mouse entry also catches selection changes made
    /// without the mouse, such as by keyboard, as long as they repaint the item.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      CheckNewSelection();
    }

    protected virtual void OnSelected2(EventArgs e)
    {
      if (_selected2Handler != null)
      {
        _selected2Handler(this, e);
      }
    }// OnSelected2

    private void CheckNewSelection()
    {
      // Selected2 fires only on a change of item: later paints of the same selected item do
      // nothing because _lastSelectedItem already points at it.
      if (Selected)
      {
        if (this != _lastSelectedItem)
        {
          _lastSelectedItem = this;
          OnSelected2(new EventArgs());
        }
      }
    }// CheckNewSelection

    /// <summary>
    /// File is taken to be the first top-level menu, sheet the second-to-last and Help the last,
    /// and File's drop-down must end with a separator and the exit item. Hidden parts are set
    /// Available false rather than removed, so they still take part in the merge.
    /// </summary>
    internal static void Merge(MenuStrip mainMenuStrip, string menudef, Bitmap bitmap,
      System.EventHandler onClick, System.EventHandler onPopup, System.EventHandler onSelect,
      bool fileMenuVisible, bool helpMenuVisible, bool sheetMenuVisible, bool fileExitVisible)
    {
      System.Windows.Forms.MenuStrip menu = new System.Windows.Forms.MenuStrip();
      // Built into a throwaway strip so positions can be adjusted before any item reaches the
      // host's menu.
      Build_(menu, null, menudef, bitmap, onClick, onPopup, onSelect);


      // remove unavailable menu
      ToolStripMenuItem miFile = menu.Items[0] as ToolStripMenuItem;
      miFile.Available = fileMenuVisible;

      ToolStripMenuItem miSheet = menu.Items[menu.Items.Count - 2] as ToolStripMenuItem;
      miSheet.Available = sheetMenuVisible;
      
      ToolStripMenuItem miHelp = menu.Items[menu.Items.Count - 1] as ToolStripMenuItem;
      miHelp.Available = helpMenuVisible;

      if (!fileExitVisible)
      {
        int count = miFile.DropDownItems.Count;
        miFile.DropDownItems[count - 2].Available = false; //"--"
        miFile.DropDownItems[count - 1].Available = false;//exit
      }

      // merge in IDE main menu

      ToolStripMenuItem[] subMenus = new ToolStripMenuItem[menu.Items.Count];
      // A snapshot is needed: adding an item to the host's collection takes it out of the
      // temporary strip, so indexing menu.Items while merging would skip items.
      for (int i = 0; i < menu.Items.Count; i++)
      {
        subMenus[i] = menu.Items[i] as ToolStripMenuItem;
      }

      for (int i = 0; i < subMenus.Length; i++)
      {
        ToolStripMenuItem subMenu = subMenus[i];
        if (subMenu != null)
        {
          // go through IDE's main menu
          for (int j = 0; j < mainMenuStrip.Items.Count; j++)
          {
            ToolStripMenuItem miparent = mainMenuStrip.Items[j] as ToolStripMenuItem;
            if (miparent != null)
            {
              // The main strip is assumed ordered by MergeIndex. Example: main indexes 5 and 15,
              // new menus 0, 10 and 20: 0 goes before 5, 10 before 15, and 20 finds no larger
              // index and is appended.
              if (miparent.MergeIndex > subMenu.MergeIndex)
              {
                // insert before merge index
                mainMenuStrip.Items.Insert(j, subMenu);
                subMenu = null;
                break;
              }
              else if (miparent.MergeIndex == subMenu.MergeIndex)
              {
                // On an equal index the existing item's MergeAction decides: Replace or Remove
                // drop the new menu; Append, MatchOnly and Insert keep it, and it is then appended
                // at the end rather than placed beside the match.
                switch (miparent.MergeAction)
                {
                  case MergeAction.Append:
                  case MergeAction.MatchOnly:
                  case MergeAction.Insert:
                    break;
                  case MergeAction.Replace:
                  case MergeAction.Remove:
                    subMenu = null;
                    break;
                }
                break;
              }
            }
          }

          if (subMenu != null)
          {
            // append at end
            mainMenuStrip.Items.Add(subMenu);
          }
        }
      }
    }//Merge

    /// <summary>
    /// Recursive builder. With menuitem null the items become top-level entries of menuStrip;
    /// otherwise they go into menuitem's drop-down. Only top-level items get a real MergeIndex.
    /// </summary>
    private static void Build_(System.Windows.Forms.MenuStrip menuStrip, System.Windows.Forms.ToolStripMenuItem menuitem, string menudef,
      Bitmap bitmap, System.EventHandler onClick, System.EventHandler onPopup, System.EventHandler onSelect)
    {
      int count = 0;
      while (!String.IsNullOrEmpty(menudef))
      {
        string itemdef = ScanToItemDef(ref menudef);
        string submenudef = ScanToSubMenuDef(ref itemdef);
        BasicIdeMenuItemInfoStruct info = DecodeItem(itemdef);
        ToolStripItem toolstrip_item = null;
        // An item whose text is exactly "-" becomes a separator; its decoded id, shortcut and
        // description go unused.
        if (info.text == "-")
        {
          toolstrip_item= new ToolStripSeparator();
        }
        else
        {
          toolstrip_item = new BasicIdeToolStripMenuItem(MergeAction.Insert, 0, info, bitmap, onClick, onPopup, onSelect);
        }  
        if (menuitem == null)
        {
          // Top-level indexes step by 10 in definition order (0, 10, 20), so a host item with
          // index 15 falls between the second and third in Merge.
          toolstrip_item.MergeIndex = count;
          menuStrip.Items.Add(toolstrip_item);
          count += 10;
        }
        else
        {
          menuitem.DropDownItems.Add(toolstrip_item);
        }

        if (toolstrip_item != null && !String.IsNullOrEmpty(submenudef))
        {
          Build_(menuStrip, toolstrip_item as ToolStripMenuItem, submenudef, bitmap, onClick, onPopup, onSelect);
        }
      }// while
    }// Build_

    //fix-up menus that need custom handling after app events (OnPopup, etc).
    internal static void Fixup(ToolStripMenuItem miParent, BasicIdeCtl basic)
    {
      // index counts every drop-down entry, separators included, so index - 1 is the entry just
      // above the current item.
      int index = 0;

      foreach (ToolStripItem si in miParent.DropDownItems)
      {
        if (si is BasicIdeToolStripMenuItem)
        {
          BasicIdeToolStripMenuItem mi = si as BasicIdeToolStripMenuItem;
          mi.Enabled = basic.IsMenuCommandEnabled(mi.CmdId);
          mi.Checked = basic.IsMenuCommandChecked(mi.CmdId);

          // Relies on FileMRU1 to FileMRU9 being consecutive enum values: FileMRU3 gives 3.
          if (mi.CmdId >= CommandConstants.FileMRU1 && mi.CmdId <= CommandConstants.FileMRU9)
          {
            int mruNumber = (int)mi.CmdId - (int)CommandConstants.FileMRU1 + 1;
            // An entry shows only if its number is within FileMRULimit and the control holds a
            // non-empty name in that slot; with a limit of 4, FileMRU5 to FileMRU9 are hidden
            // without reading the list.
            mi.Available = mruNumber <= basic.FileMRULimit;

            if (mi.Available)
            {
              string fileName = basic.FileMRU[mruNumber - 1];
              mi.Available = !String.IsNullOrEmpty(fileName);
              if (mi.Available)
              {
                string caption = basic.MacroCaption(fileName);
                // Example: slot 2 with caption "Report" gives "&2 Report"; the ampersand makes the
                // digit the access key.
                mi.Text = "&" + mruNumber + " " + caption;
                mi.SetFileName(fileName, caption);
              }
            }

            // Only entry 1 drives the entry above the list, so an empty list or a limit of 0 hides
            // it along with the entries.
            if (mruNumber == 1)
            {
              // handle separator preceding first item
              miParent.DropDownItems[index-1].Available= mi.Available;
            }
          }
          else if (mi.CmdId == CommandConstants.MacroDesignMode)
          {
            // Shown only when the control reports design mode as available; the entry above
            // follows it.
            mi.Available = basic.DesignModeVisible;
            // handle separator preceding first item
            miParent.DropDownItems[index - 1].Available = mi.Available;
          }
        }

        index++;
      }
    }// Fixup

    /// <summary>
    /// Cuts the first item off menudef at the first '|' outside braces and returns it; menudef
    /// keeps the rest without that '|'. Example: "1,0:File{2,0:Open|3,0:Save}|4,0:Help" returns
    /// "1,0:File{2,0:Open|3,0:Save}" and leaves "4,0:Help".
    /// </summary>
    private static string ScanToItemDef(ref string menudef)
    {
      int nested = 0;
      int pos = 0;
      int len;
      for (len = menudef.Length; pos < len && (nested > 0 || menudef[pos] != '|'); pos++)
      {
        if (menudef[pos] == '{')
        {
          nested++;// nested submenu begin
        }
        else if (menudef[pos] == '}')
        {
          nested--;// nested submenu end
        }
      }

      string itemdef = menudef.Substring(0, pos);
      // No top-level '|' left means this was the last item, so menudef becomes empty and Build_'s
      // loop ends.
      if (pos == menudef.Length)
      {
        menudef = "";
      }
      else
      {
        menudef = menudef.Substring(pos + 1);
      }
      return itemdef;
    }//ScanToItemDef

    /// <summary>
    /// Returns the text between the item's first '{' and last '}' and trims the item at that '{'.
    /// Example: "1,0:File{2,0:Open|3,0:Save}" returns "2,0:Open|3,0:Save" and leaves "1,0:File".
    /// Without a '{' it returns an empty string and leaves the item unchanged.
    /// </summary>
    private static string ScanToSubMenuDef(ref string menuitemdef)
    {
      string s = "";
      int posBegin = menuitemdef.IndexOf('{');
      if (posBegin > -1)
      {
        int posEnd = menuitemdef.LastIndexOf('}');
        // A '{' must have a '}' after it, or the length goes negative and Substring throws.
        s = menuitemdef.Substring(posBegin + 1, posEnd - posBegin - 1);
        // strip nested submenu from itemdef
        menuitemdef = menuitemdef.Substring(0, posBegin);
      }
      return s;
    }//ScanToSubMenuDef

    /// <summary>
    /// Item format is ids before a ':' and the caption after it. Example: "101,0,3:&amp;Open" then
    /// a tab and "Ctrl+O", a newline and "Opens a file" gives cmdid 101, shortcut 0, bitmapid 3,
    /// text "&amp;Open" and description "Opens a file". A ':' is required, or sa[1] is out of
    /// range.
    /// </summary>
    private static BasicIdeMenuItemInfoStruct DecodeItem(string menuitemdef)
    {
      BasicIdeMenuItemInfoStruct info = new BasicIdeMenuItemInfoStruct();
      string[] sa =
        menuitemdef.Split(new char[] { ':' }, 2);

      string[] sa2 =
        sa[0].Split(new char[] { ',' }, 3);

      // The id is parsed as a 16-bit value first, so ids outside -32768 to 32767 throw
      // OverflowException.
      info.cmdid = (CommandConstants)short.Parse(sa2[0],CultureInfo.InvariantCulture);

      info.shortcut = int.Parse(sa2[1], CultureInfo.InvariantCulture);

      // With the comma split capped at 3 parts, everything after the second comma is the bitmap id
      // text, so a fourth field makes int.Parse fail.
      if (sa2.Length > 2)
      {
        info.bitmapid = int.Parse(sa2[2], CultureInfo.InvariantCulture);
      }

      // The first line holds the caption and the second the description; a third line, if any, is
      // dropped, and text after a tab on the caption line is discarded.
      string[] sa3 =
        sa[1].Split(new char[] { '\n' }, 3);

      string[] sa4 =
        sa3[0].Split(new char[] { '\t' }, 2);

      info.text = sa4[0];

      if (sa3.Length > 1)
      {
        info.description = sa3[1];
      }

      return info;
    }//DecodeItem

      /// <summary>
      /// components is disposed only on an explicit Dispose, not from finalization.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
          if (disposing && (components != null))
          {
              components.Dispose();
          }
          base.Dispose(disposing);
      }

      private void InitializeComponent()
      {
          this.components = new System.ComponentModel.Container();
      }
  }//class BasicIdeToolStripMenuItem


  /// <summary>
  /// Classic MainMenu version of the same item: same definition format and Description rules, but
  /// no images and no Selected2; onSelect goes to the base MenuItem's Select event.
  /// </summary>
  public class BasicIdeMenuItem : MenuItem
  {
    private string _description;
    private string _fileCaption;

    public readonly CommandConstants CmdId;

    internal void SetFileName(string sFileName,string sCaption)
    {
      if (sFileName[0]=='?' || sFileName[0]=='*')
      {
        _fileCaption = sCaption;
      }
      else
      {
        _fileCaption = sFileName;
      }
    }// SetFileName

    public string Description 
    {
      get
      {
        string s = _description;
        if (_fileCaption != null && _fileCaption != "")
        {
          s += " '" + _fileCaption+"'";
        }
        return s;
      }
    }

    public BasicIdeMenuItem() : base() { }

    /// <summary>
    /// Shortcut.None goes to the base and the real shortcut is set afterwards, so a value the
    /// Shortcut setter rejects is swallowed instead of failing construction; 131104 again means no
    /// shortcut.
    /// </summary>
    private BasicIdeMenuItem(MenuMerge mergeType, int mergeOrder, 
      BasicIdeMenuItemInfoStruct info, EventHandler onClick, EventHandler onPopup, EventHandler onSelect)
      :
      base(mergeType, mergeOrder, Shortcut.None, info.text, onClick, onPopup, onSelect, null)
    {
      CmdId = info.cmdid;
      _description = info.description;
      if (info.shortcut != 131104)
      {
        try
        {
          base.Shortcut = (Shortcut)info.shortcut;
        }
        catch { }
      }
    }
    
    /// <summary>
    /// Same positional rules as the ToolStrip Merge, but hidden parts are set Visible false and
    /// placement is left to MainMenu.MergeMenu, using the MergeOrder and MenuMerge.Add values set
    /// in Build_.
    /// </summary>
    internal static void Merge(Menu mainMenu, string menudef, 
      EventHandler onClick, EventHandler onPopup, EventHandler onSelect,
      bool fileMenuVisible, bool helpMenuVisible, bool sheetMenuVisible, bool fileExitVisible)
    {
      MainMenu menu = new MainMenu();
      Build_(menu, null, menudef, onClick, onPopup, onSelect);

      // remove unavailable menu
      MenuItem miFile = menu.MenuItems[0];
      miFile.Visible = fileMenuVisible;

      MenuItem miSheet = menu.MenuItems[menu.MenuItems.Count-2];
      miSheet.Visible = sheetMenuVisible;

      MenuItem miHelp = menu.MenuItems[menu.MenuItems.Count-1];
      miHelp.Visible = helpMenuVisible;

      if (!fileExitVisible)
      {
        int count = miFile.MenuItems.Count;
        miFile.MenuItems[count-2].Visible = false;
        miFile.MenuItems[count-1].Visible = false;
      }


      // merge in IDE main menu
      mainMenu.MergeMenu(menu);
    }

    /// <summary>
    /// Top-level items get MergeOrder 0, 10, 20 in definition order, as in the ToolStrip version.
    /// </summary>
    private static void Build_(Menu menu, MenuItem menuitem, string menudef, 
      EventHandler onClick, EventHandler onPopup, EventHandler onSelect)
    {
      int count = 0;
      while (!String.IsNullOrEmpty(menudef))
      {
        string itemdef = ScanToItemDef(ref menudef);
        string submenudef = ScanToSubMenuDef(ref itemdef);
        BasicIdeMenuItemInfoStruct info = DecodeItem(itemdef);
        BasicIdeMenuItem newMenuitem = new BasicIdeMenuItem(MenuMerge.Add, 0, info, onClick, onPopup, onSelect);
        if (menuitem == null)
        {
          newMenuitem.MergeOrder = count;
          menu.MenuItems.Add(newMenuitem);
          count += 10;
        }
        else
        {
          menuitem.MenuItems.Add(newMenuitem);
        }

        if (newMenuitem != null && !String.IsNullOrEmpty(submenudef))
        {
          Build_(menu, newMenuitem, submenudef, onClick, onPopup, onSelect);
        }
      }// while
    }// Build_

    //fix-up menus that need custom handling after app events (OnPopup, etc).
    internal static void Fixup(MenuItem miParent, BasicIdeCtl basic)
    {
      // Position comes from each item's own Index rather than a counter, so bi.Index - 1 is the
      // entry above it.
      foreach (MenuItem mi in miParent.MenuItems)
      {
        if (mi is BasicIdeMenuItem)
        {
          BasicIdeMenuItem bi = (BasicIdeMenuItem)mi;
          bi.Enabled = basic.IsMenuCommandEnabled(bi.CmdId);
          bi.Checked = basic.IsMenuCommandChecked(bi.CmdId);

          if (bi.CmdId >= CommandConstants.FileMRU1 && bi.CmdId <= CommandConstants.FileMRU9)
          {
            int mruNumber = (int)bi.CmdId - (int)CommandConstants.FileMRU1 + 1;
            bi.Visible = mruNumber <= basic.FileMRULimit;

            if (bi.Visible)
            {
              string fileName = basic.FileMRU[mruNumber - 1];
              bi.Visible = !String.IsNullOrEmpty(fileName);

              if (bi.Visible)
              {
                string caption = basic.MacroCaption(fileName);
                bi.Text = "&" + mruNumber + " " + caption;
                bi.SetFileName(fileName, caption);
              }
            }

            if (mruNumber == 1)
            {
              // handle separator preceding first item
              miParent.MenuItems[bi.Index - 1].Visible = bi.Visible; 
            }
          }
          else if (bi.CmdId == CommandConstants.MacroDesignMode)
          {
            bi.Visible = basic.DesignModeVisible;
            // handle separator preceding first item
            miParent.MenuItems[bi.Index - 1].Visible = bi.Visible;
          }
        }
      }
    }// Fixup

    private static string ScanToItemDef(ref string menudef)
    {
      int nested = 0;
      int pos = 0;
      int len;
      for (len = menudef.Length; pos < len && (nested > 0 || menudef[pos] != '|'); pos++)
      {
        switch (menudef[pos])
        {
          case '{':
            nested++;// nested submenu start
            break;
          case '}':
            nested--;// nested submenu end
            break;
        }
      }

      string itemdef = menudef.Substring(0, pos);
      if (pos == menudef.Length)
      {
        menudef = "";
      }
      else
      {
        menudef = menudef.Substring(pos + 1);
      }
      return itemdef;
    }//ScanToItemDef

    private static string ScanToSubMenuDef(ref string menuitemdef)
    {
      string s = "";
      int posBegin = menuitemdef.IndexOf('{');
      if (posBegin > -1)
      {
        int posEnd = menuitemdef.LastIndexOf('}');
        s = menuitemdef.Substring(posBegin + 1, posEnd - posBegin - 1);
        // strip nested submenu from itemdef
        menuitemdef = menuitemdef.Substring(0, posBegin);
      }
      return s;
    }//ScanToSubMenuDef

    /// <summary>
    /// Unlike the ToolStrip version, the comma split is unlimited and any third field is ignored,
    /// since classic items carry no image.
    /// </summary>
    private static BasicIdeMenuItemInfoStruct DecodeItem(string menuitemdef)
    {
      BasicIdeMenuItemInfoStruct info = new BasicIdeMenuItemInfoStruct();
      string[] sa =
       menuitemdef.Split(new char[] { ':' }, 2);
      string[] sa2 =
        sa[0].Split(new char[] {','});

      info.cmdid = (CommandConstants)(short.Parse(sa2[0], CultureInfo.InvariantCulture));
      info.shortcut = int.Parse(sa2[1], CultureInfo.InvariantCulture);

      string[] sa3 =
        sa[1].Split(new char[] { '\n' }, 3);
      string[] sa4 =
        sa3[0].Split(new char[] { '\t' }, 2);
      info.text = sa4[0];

      if (sa3.Length > 1)
      {
        info.description = sa3[1];
      }
      return info;
    }//DecodeItem
  }// class BasicIdeMenuItem
}
