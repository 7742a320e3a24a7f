/*
 * Captures script or COM error details in a read-only, COM-visible object, built either from the
 * host's error properties or from a .NET exception chain. Both constructors derive Number from the
 * full scode the same way. The exception constructor also splits a help link into file and context
 * and parses a trailing bracketed location from the message. ErrorException and ComObject use the
 * result to report errors together with their script file and line.
 */
using System;
using System.Runtime.InteropServices;
using FendaLin.Basic.Internal;
using System.Text;
using System.Globalization;

namespace FendaLin.Basic
{
    [ComVisible(true)]
    public class Error
    {
        int _number;
        int _Line;
        int _helpcontext;
        Exception _inner;
        string _text = "";
        string _description = "";
        string _file = "";
        string _helpfile = "";
        string _source = "";
        int _Offset = -1;
        /// <summary>
        /// Default scode, kept when the host reports no error text or when no exception in the
        /// chain qualifies.
        /// </summary>
        int _scode = -2147467259;

        /// <summary>
        /// Initializes a new instance of the Error class.
        /// </summary>
        ///
        /// <param name="host"> Host. </param>
        internal Error(IBasicHost host)
        {
            // Reads the host's error properties. With empty text it returns at once, leaving empty
            // strings, Line and Number zero, and Offset -1.
            _text = (string)host.GetProperty(PropCode.ErrorText);
            if (String.IsNullOrEmpty(_text))
            {
                return;
            }

            _description = _text;
            _file = (string)host.GetProperty(PropCode.ErrorFile);
            _helpfile = (string)host.GetProperty(PropCode.ErrorHelpFile);
            _helpcontext = (int)host.GetProperty(PropCode.ErrorHelpContext);
            _source = (string)host.GetProperty(PropCode.ErrorSource);
            _Line = (int)host.GetProperty(PropCode.ErrorLine);
            // Subtracts one from the host's offset, so a host value of 1 becomes 0, and a host
            // value of 0 gives -1, which ToString omits.
            _Offset = (int)host.GetProperty(PropCode.ErrorOffset) - 1;
            _scode = (int)host.GetProperty(PropCode.ErrorNumber);

            int sc = _scode;
            // Takes the high word of the scode: for 0x800A000D it is 0x800A, so sc is cut to
            // 0x000D and Number becomes 13.
            int facility = (sc >> 16) & 0xffff;
            if (facility == 0x8004 || facility == 0x800A)
            {
                sc &= 0xffff;
            }
            // Only values that fit in 16 bits are kept as short numbers. 0x80070005 has another
            // high word and is negative, so Number keeps the full scode.
            if ((sc & 0xffff) == sc)
            {
                _number = (ushort)sc;
            }
            else
            {
                _number = sc;
            }
            _inner = (Exception)host.GetProperty(PropCode.ErrorInnerException);
        }

        /// <summary>
        /// Builds details from the first exception in the chain that is a COMException or whose
        /// message holds CR LF followed by '['. Without one, Text and Description are the top
        /// message and the other fields keep their defaults.
        /// </summary>
        internal Error(Exception e, Exception innerException = null)
        {
            // The inner exception defaults to e itself when none is supplied.
            _inner = innerException ?? e;

            COMException ce = null;
            Exception loc = null;
            for (Exception next = e; next != null; next = next.InnerException)
            {
                ce = next as COMException;
                if (ce != null)
                {
                    loc = next;
                    break;
                }
                if (next.Message.Contains("\r\n["))
                {
                    loc = next;
                    break;
                }
            }

            _text = e.Message;
            _description = e.Message;
            if (loc != null)
            {
                _description = loc.Message;
                if (_description == null)
                {
                    _description = "Unknown error.";
                }
                _source = loc.Source;
                _helpfile = loc.HelpLink;
                // A help link like help.chm#42 becomes HelpFile help.chm and HelpContext 42; a
                // non-numeric context leaves HelpContext 0.
                int idx = _helpfile == null ? -1 : _helpfile.IndexOf('#');
                if (idx != -1)
                {
                    int.TryParse(_helpfile.Substring(idx + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out _helpcontext);
                    _helpfile = _helpfile.Substring(0, idx);
                }
                // Non-COM exceptions take their HRESULT from the runtime.
                _scode = ce == null ? Marshal.GetHRForException(loc) : ce.ErrorCode;
                int sc = _scode;
                int facility = (sc >> 16) & 0xffff;
                if (facility == 0x8004 || facility == 0x800A)
                {
                    sc &= 0xffff;
                }
                if ((sc & 0xffff) == sc)
                {
                    _number = (ushort)sc;
                }
                else
                {
                    _number = sc;
                }

                idx = _description.IndexOf('\r');
                if (idx != -1 && idx + 2 < _description.Length && _description[idx + 1] == '\n' && _description[idx + 2] == '[')
                {
                    string str = _description.Substring(idx + 3);
                    string desc = _description.Substring(0, idx);
                    idx = str.IndexOf('|');
                    if (idx != -1)
                    {
                        string file = str.Substring(0, idx);
                        str = str.Substring(idx + 1);
                        idx = str.IndexOf('#');
                        if (idx != -1)
                        {
                            str = str.Substring(idx + 1);
                            idx = str.IndexOf(']');
                            if (idx != -1)
                            {
                                string line = str.Substring(0, idx).Trim();
                                _Line = int.Parse(line,CultureInfo.InvariantCulture);
                                // A line of zero counts as no location and falls through to the
                                // numbered text.
                                if (_Line != 0)
                                {
                                    _file = file;
                                    _text = desc;
                                    return;
                                }
                            }
                        }
                    }
                }
                // Without a location, Text becomes the number in parentheses before the
                // description. Small numbers are written in decimal, as in (13) Overflow, and
                // others in hex, as in (0x80070005).
                StringBuilder sb = new StringBuilder();
                sb.Append('(');
                if ((sc & 0xffff) == sc)
                {
                    sb.Append(sc);
                }
                else
                {
                    sb.AppendFormat(null, "0x{0:x8}", sc);
                }
                sb.Append(") ");
                sb.Append(_description);

                _text = sb.ToString();
            }
        }

        public string Description
        {
            get { return _description; }
        }

        /// <summary>
        /// Creates a new ErrorException on every read, with this Error's inner exception as its
        /// cause.
        /// </summary>
        public FendaLin.Basic.ErrorException Exception
        {
            get { return new FendaLin.Basic.ErrorException(this, this.InnerException); }
        }

        public string HelpFile
        {
            get { return _helpfile; }
        }

        public int HelpContext
        {
            get { return _helpcontext; }
        }

        public string File
        {
            get { return _file; }
        }

        public Exception InnerException
        {
            get { return _inner; }
        }

        public int Line
        {
            get { return _Line; }
        }

        public int Number
        {
            get { return _number; }
        }

        public int Offset
        {
            get { return _Offset; }
        }

        public int scode
        {
            get { return _scode; }
        }

        public string Source
        {
            get { return _source; }
        }

        public string Text
        {
            get { return _text; }
        }

        /// <summary>
        /// Same value as Number.
        /// </summary>
        public int wCode
        {
            get { return _number; }
        }
        
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(_description);
            sb.Append(" [");
            sb.Append(_file);
            sb.Append("#");
            sb.Append(_Line);
            sb.Append("]");
            if (_Offset >= 0)
            {
                sb.Append("@");
                sb.Append(_Offset);
            }
            return sb.ToString();
        }
    }
}
