/*
 * Integer constants for window data indices, system commands, resource ids and other values, plus
 * imports of two OLE Automation functions that work on VARIANT memory. The class holds no state,
 * and its private constructor keeps it from being instantiated.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace FendaLin.Basic.Internal
{
  internal class NativeConstants
  {
    /// <summary>
    /// All are public int constants. The window-long indices are the negative offsets Win32 uses
    /// for predefined window data; the system-command values lie in the 0xF000 range in steps of
    /// 0x10, and F020 and F020B share 0xF020 as F030 and F030B share 0xF030, so one switch cannot
    /// list both of a pair. Other names share values too, such as Const1073741824Bao and
    /// Const1073741824Bap. Some are sums of others: 12582912 is 8388608 plus 4194304, and
    /// -2138570752 is int.MinValue plus 8388608 plus 524288. Const512Zy to Const521Zv cover 512
    /// through 521.
    /// </summary>
    public const int
     //window long indices
     GwlExStyle = -20,
     GwlHInstance = -6,
     GwlHwndParent = -8,
     GwlId = -12,
     GwlStyle = -16,
     GwlUserData = -21,
     GwlWndProc = -4,

     //system commands
     SysCommandF110 = 0xF110,
     SysCommandF060 = 0xF060,
     SysCommandF150 = 0xF150,
     SysCommandF080 = 0xF080,
     SysCommandF020 = 0xF020,
     SysCommandF100 = 0xF100,
     SysCommandF030 = 0xF030,
     SysCommandF020B = 0xF020,
     SysCommandF090 = 0xF090,
     SysCommandF010 = 0xF010,
     SysCommandF040 = 0xF040,
     SysCommandF050 = 0xF050,
     SysCommandF120 = 0xF120,
     SysCommandF140 = 0xF140,
     SysCommandF000 = 0xF000,
     SysCommandF130 = 0xF130,
     SysCommandF070 = 0xF070,
     SysCommandF030B = 0xF030,

     Const4Vk = 0x4,
     Const0Vl = 0x0,
     Const2Vm = 0x2,
     Const10Vn = 0xA,

     Const3Vo = 0x3,
     Const6Vp = 0x6,

     Const1Vq = 0x1,
     Const4Vr = 0x4,
     Const2Vs = 0x2,
     Const1Vt = 0x1,
     Const3Vu = 0x3,
     Const9Vv = 0x9,
     Const1Vw = 0x1,
     Const5Vx = 0x5,
     Const10Vy = 0xA,
     Const3Vz = 0x3,
     Const2Wa = 0x2,
     Const7Wb = 0x7,
     Const8Wc = 0x8,
     Const4Wd = 0x4,
     Const1We = 0x1,

     //resource ids
     ResourceId1074 = 1074,
     ResourceId1109 = 1109,
     ResourceId198 = 198,
     ResourceId1063 = 1063,
     ResourceId1075 = 1075,
     ResourceId205 = 205,
     ResourceId1076 = 1076,
     ResourceId1077 = 1077,
     ResourceId1078 = 1078,
     ResourceId1079 = 1079,
     ResourceId1080 = 1080,
     ResourceId1103 = 1103,
     ResourceId1100 = 1100,
     ResourceId200 = 200,
     ResourceId1081 = 1081,
     ResourceId1082 = 1082,
     ResourceId1083 = 1083,
     ResourceId206 = 206,
     ResourceId1061 = 1061,
     ResourceId196 = 196,
     ResourceId186 = 186,
     ResourceId184 = 184,
     ResourceId1084 = 1084,
     ResourceId1102 = 1102,
     ResourceId1085 = 1085,
     ResourceId210 = 210,
     ResourceId178 = 178,
     ResourceId1111 = 1111,
     ResourceId176 = 176,
     ResourceId1086 = 1086,
     ResourceId1114 = 1114,
     ResourceId1099 = 1099,
     ResourceId190 = 190,
     ResourceId1110 = 1110,
     ResourceId209 = 209,
     ResourceId1087 = 1087,
     ResourceId197 = 197,
     ResourceId201 = 201,
     ResourceId187 = 187,
     ResourceId193 = 193,
     ResourceId182 = 182,
     ResourceId1088 = 1088,
     ResourceId1062 = 1062,
     ResourceId1108 = 1108,
     ResourceId194 = 194,
     ResourceId1089 = 1089,
     ResourceId181 = 181,
     ResourceId183 = 183,
     ResourceId1090 = 1090,
     ResourceId1091 = 1091,
     ResourceId1092 = 1092,
     ResourceId1093 = 1093,
     ResourceId185 = 185,
     ResourceId1094 = 1094,
     ResourceId1101 = 1101,
     ResourceId1095 = 1095,
     ResourceId204 = 204,
     ResourceId207 = 207,
     ResourceId179 = 179,
     ResourceId180 = 180,
     ResourceId177 = 177,
     ResourceId203 = 203,
     ResourceId1096 = 1096,
     ResourceId1113 = 1113,
     ResourceId1106 = 1106,
     ResourceId208 = 208,
     ResourceId1112 = 1112,
     ResourceId1097 = 1097,
     ResourceId1098 = 1098,
     ResourceId199 = 199,

     //misc
     Const31Zi = 31,
     Const16Zl = 16,
     Const273Zm = 273,
     Const1Zn = 1,
     Const2Zo = 2,
     Const32Bad = 32,
     Const49Zp = 49,
     Const48Baf = 48,
     Const256Zq = 256,
     Const257Zr = 257,
     Const258Zk = 258,
     Const274Bag = 274,
     Const533Zj = 533,
     Const1024Bah = 1024,
     Const8388608Bam = 8388608,
     Const12582912Ban = 12582912,
     Const1073741824Bao = 1073741824,
     Const1073741824Bap = 1073741824,
     Const33554432Baq = 33554432,
     Const67108864Bar = 67108864,
     Const134217728Bas = 134217728,
     Const4194304Bat = 4194304,
     Const16Bau = 16,
     Const1Baw = 1,
     Const4Bax = 4,
     Const8Bay = 8,
     Const32Baz = 32,
     Const256Bba = 256,
     Const512Bav = 512,
     Const131072Bbb = 131072,
     Const1048576Bbc = 1048576,
     Const536870912Bbd = 536870912,
     Const16777216Bbe = 16777216,
     Const65536Bbf = 65536,
     Const536870912Bbg = 536870912,
     Const131072Bbh = 131072,
     Const0Bbi = 0,
     Const13565952Bbj = 13565952,
     ConstMinus2147483648Bbk = -2147483648,
     ConstMinus2138570752Bbl = -2138570752,
     Const262144Bbm = 262144,
     Const524288Bbn = 524288,
     Const65536Bbo = 65536,
     Const262144Bbp = 262144,
     Const0Bbq = 0,
     Const13565952Bbr = 13565952,
     Const268435456Bbs = 268435456,
     Const2097152Bbt = 2097152,
     Const7Bae = 7,
     Const512Zy = 512,
     Const513Zt = 513,
     Const514Zu = 514,
     Const515Zs = 515,
     Const516Bab = 516,
     Const517Bac = 517,
     Const518Baa = 518,
     Const519Zw = 519,
     Const520Zx = 520,
     Const521Zv = 521,
     Const132Zz = 132,
     Const9Yy = 9,
     Const37Yw = 37,
     Const38Yz = 38,
     Const39Yx = 39,
     Const40Yv = 40,
     ConstMinus1Mg = -1;

    /// <summary>
    /// Frees whatever the VARIANT at pvarg holds and resets it to empty. pvarg must point to
    /// VARIANT memory that the caller owns and keeps alive for the call.
    /// </summary>
    [DllImport("oleaut32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    public static extern void VariantClear(IntPtr pvarg);

    /// <summary>
    /// Marks the VARIANT at pvarg as empty without freeing anything, so it suits fresh memory; on a
    /// VARIANT still holding data, that data would be left unreleased.
    /// </summary>
    [DllImport("oleaut32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    public static extern void VariantInit(IntPtr pvarg);

    private NativeConstants() { }
  }// NativeConstants
}
