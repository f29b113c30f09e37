// TelnoVik.LIT.KELite.Tools.WinAPI (+ .Enums, .Interfaces, .Structs): the Windows calls the desktop program makes.
// On Windows they call user32/gdi32 and the taskbar COM object. Mono on Linux has no user32, gdi32 or COM: there
// SendMessage/PostMessage go to Mono's own WinForms message queue (its internal XplatUI, which is what Mono offers),
// while device contexts, layered windows, window styles and taskbar progress have no counterpart and do nothing
// (they return zero/false), so the program runs without those visual extras.
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using TelnoVik.LIT.KELite.Tools.WinAPI.Enums;
using TelnoVik.LIT.KELite.Tools.WinAPI.Interfaces;
using TelnoVik.LIT.KELite.Tools.WinAPI.Structs;

namespace TelnoVik.LIT.KELite.Tools.WinAPI
{
    public static class WinApi
    {
        /// <summary>
        /// Goes into BlendFunctionStruct.BlendOp for UpdateLayeredWindow.
        /// </summary>
        public const byte AC_SRC_OVER = 0x00;
        /// <summary>
        /// Goes into BlendFunctionStruct.AlphaFormat: blending uses the per-pixel alpha of the
        /// source bitmap.
        /// </summary>
        public const byte AC_SRC_ALPHA = 0x01;
        /// <summary>
        /// dwFlags value telling UpdateLayeredWindow to use the blend function it is given.
        /// </summary>
        public const int ULW_ALPHA = 0x02;

        /// <summary>
        /// Read again on every call. Any platform other than Win32NT, including Unix and MacOSX,
        /// takes the non-Windows branch of each wrapper below.
        /// </summary>
        internal static bool IsWindows => Environment.OSVersion.Platform == PlatformID.Win32NT;
    }

    public static class CommonWinMessages
    {
        /// <summary>
        /// Message number passed to SendMessage or PostMessage. Off Windows it goes into Mono's
        /// queue as the equivalent Msg value.
        /// </summary>
        public const int WM_MOUSEWHEEL = 0x020A;
    }

    public static class Constants
    {
        /// <summary>
        /// Bit for HDITEM.mask saying that only fmt is read or written.
        /// </summary>
        public const int HDI_FORMAT = 0x0004;
        /// <summary>
        /// HDF_SORTUP and HDF_SORTDOWN are separate bits in HDITEM.fmt, so one sort arrow is shown
        /// by setting one bit and clearing the other.
        /// </summary>
        public const int HDF_SORTUP = 0x0400;
        public const int HDF_SORTDOWN = 0x0200;
    }

    public enum WindowsMessages : uint
    {
        /// <summary>
        /// Offsets from the list-view and header message bases. LVM_GETHEADER returns the handle of
        /// the list view's header control, which the HDM_ messages then address.
        /// </summary>
        LVM_GETHEADER = 0x1000 + 31,
        HDM_GETITEM = 0x1200 + 11,
        HDM_SETITEM = 0x1200 + 12
    }

    public static class Funcs
    {
        /// <summary>
        /// Off Windows this overload returns zero and leaves lParam unchanged. Unlike the IntPtr
        /// overload it is not forwarded to Mono's queue, so header formats are neither read nor set
        /// there.
        /// </summary>
        public static IntPtr SendMessage(IntPtr hWnd, uint msg, int wParam, ref HDITEM lParam) =>
            WinApi.IsWindows ? Native.SendMessage(hWnd, msg, new IntPtr(wParam), ref lParam) : IntPtr.Zero;

        /// <summary>
        /// The message number is narrowed to int for Mono. Its queue returns zero when its
        /// SendMessage cannot be found.
        /// </summary>
        public static IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam) =>
            WinApi.IsWindows ? Native.SendMessage(hWnd, msg, wParam, lParam) : MonoMessages.Send(hWnd, (int)msg, wParam, lParam);

        /// <summary>
        /// Casts the message number and delegates, so it behaves on each platform exactly as the
        /// uint overload does.
        /// </summary>
        public static IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam) => SendMessage(hWnd, (uint)msg, wParam, lParam);

        public static IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, string lParam)
        {
            // On Windows the Unicode import marshals the string itself.
            if (WinApi.IsWindows) return Native.SendMessage(hWnd, (uint)msg, wParam, lParam);
            // Elsewhere the string is copied to unmanaged UTF-16 memory, with null sent as an
            // empty string, and that pointer becomes lParam.
            var text = Marshal.StringToHGlobalUni(lParam ?? "");
            // The buffer is freed in finally even when Send throws, so the receiver may use the
            // pointer only until the call returns.
            try { return MonoMessages.Send(hWnd, msg, wParam, text); }
            finally { Marshal.FreeHGlobal(text); }
        }

        /// <summary>
        /// HandleRef keeps its wrapper object alive during the native call. On Mono only the raw
        /// Handle is passed on.
        /// </summary>
        public static bool PostMessage(HandleRef hWnd, int msg, IntPtr wParam, IntPtr lParam) =>
            WinApi.IsWindows ? Native.PostMessage(hWnd, msg, wParam, lParam) : MonoMessages.Post(hWnd.Handle, msg, wParam, lParam);

        /// <summary>
        /// GetWindowLong returns 0 off Windows, which reads as no style bits set.
        /// </summary>
        public static int GetWindowLong(IntPtr hWnd, int index) => WinApi.IsWindows ? Native.GetWindowLong(hWnd, index) : 0;
        /// <summary>
        /// Off Windows there is no device context: GetDC returns IntPtr.Zero and ReleaseDC returns
        /// 0.
        /// </summary>
        public static IntPtr GetDC(IntPtr hWnd) => WinApi.IsWindows ? Native.GetDC(hWnd) : IntPtr.Zero;
        public static int ReleaseDC(IntPtr hWnd, IntPtr hDC) => WinApi.IsWindows ? Native.ReleaseDC(hWnd, hDC) : 0;

        /// <summary>
        /// The &amp;&amp; short-circuits, so off Windows the native function is never called and
        /// the result is false.
        /// </summary>
        public static bool UpdateLayeredWindow(IntPtr hwnd, IntPtr hdcDst, ref PointStruct pptDst, ref SizeStruct psize, IntPtr hdcSrc,
                                               ref PointStruct pprSrc, int crKey, ref BlendFunctionStruct pblend, int dwFlags) =>
            WinApi.IsWindows && Native.UpdateLayeredWindow(hwnd, hdcDst, ref pptDst, ref psize, hdcSrc, ref pprSrc, crKey, ref pblend, dwFlags);

        /// <summary>
        /// The runtime resolves each DllImport only on its first call. Because every wrapper checks
        /// IsWindows first, user32 is never loaded elsewhere.
        /// </summary>
        private static class Native
        {
            [DllImport("user32.dll")] public static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, ref HDITEM lParam);
            [DllImport("user32.dll")] public static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);
            /// <summary>
            /// CharSet.Unicode selects the wide entry point and marshals the string as UTF-16.
            /// </summary>
            [DllImport("user32.dll", CharSet = CharSet.Unicode)] public static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, string lParam);
            [DllImport("user32.dll")] public static extern bool PostMessage(HandleRef hWnd, int msg, IntPtr wParam, IntPtr lParam);
            [DllImport("user32.dll")] public static extern int GetWindowLong(IntPtr hWnd, int index);
            [DllImport("user32.dll")] public static extern IntPtr GetDC(IntPtr hWnd);
            [DllImport("user32.dll")] public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);
            [DllImport("user32.dll")] public static extern bool UpdateLayeredWindow(IntPtr hwnd, IntPtr hdcDst, ref PointStruct pptDst, ref SizeStruct psize, IntPtr hdcSrc,
                                                                                   ref PointStruct pprSrc, int crKey, ref BlendFunctionStruct pblend, int dwFlags);
        }

        /// <summary>Mono's WinForms message queue (System.Windows.Forms.XplatUI, internal to Mono's WinForms).</summary>
        private static class MonoMessages
        {
            /// <summary>
            /// Looked up once, when the class is first used. Assembly.GetType returns null when the
            /// name is absent, and Send and Post then fall back to zero and false.
            /// </summary>
            private static readonly Type xplatUi = typeof(System.Windows.Forms.Control).Assembly.GetType("System.Windows.Forms.XplatUI");
            private static readonly Type msgType = typeof(System.Windows.Forms.Control).Assembly.GetType("System.Windows.Forms.Msg");

            public static IntPtr Send(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
            {
                // Looked up by reflection on every call, not cached. The match requires a static
                // method, public or not, that takes IntPtr, Msg, IntPtr and IntPtr.
                var method = xplatUi?.GetMethod("SendMessage", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public, null,
                                                new[] {typeof(IntPtr), msgType, typeof(IntPtr), typeof(IntPtr)}, null);
                if (method == null) return IntPtr.Zero;
                // Enum.ToObject turns the int into a Msg value so Invoke can bind the parameter.
                // The object cast makes the array an object[]. An exception thrown by the target
                // arrives wrapped in TargetInvocationException.
                return (IntPtr)method.Invoke(null, new[] {hWnd, Enum.ToObject(msgType, msg), wParam, (object)lParam});
            }

            public static bool Post(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
            {
                var method = xplatUi?.GetMethod("PostMessage", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public, null,
                                                new[] {typeof(IntPtr), msgType, typeof(IntPtr), typeof(IntPtr)}, null);
                // Returns false when no PostMessage is found; otherwise returns the target's own
                // bool result.
                return method != null && (bool)method.Invoke(null, new[] {hWnd, Enum.ToObject(msgType, msg), wParam, (object)lParam});
            }
        }
    }

    /// <summary>
    /// Handles the same way as Funcs: off Windows each call returns zero or false and touches
    /// nothing. A DC from CreateCompatibleDC is released with DeleteDC, not ReleaseDC.
    /// </summary>
    public static class GDI
    {
        public static IntPtr CreateCompatibleDC(IntPtr hdc) => WinApi.IsWindows ? Native.CreateCompatibleDC(hdc) : IntPtr.Zero;
        public static bool DeleteDC(IntPtr hdc) => WinApi.IsWindows && Native.DeleteDC(hdc);
        public static IntPtr SelectObject(IntPtr hdc, IntPtr obj) => WinApi.IsWindows ? Native.SelectObject(hdc, obj) : IntPtr.Zero;
        public static bool DeleteObject(IntPtr obj) => WinApi.IsWindows && Native.DeleteObject(obj);

        private static class Native
        {
            [DllImport("gdi32.dll")] public static extern IntPtr CreateCompatibleDC(IntPtr hdc);
            [DllImport("gdi32.dll")] public static extern bool DeleteDC(IntPtr hdc);
            [DllImport("gdi32.dll")] public static extern IntPtr SelectObject(IntPtr hdc, IntPtr obj);
            [DllImport("gdi32.dll")] public static extern bool DeleteObject(IntPtr obj);
        }
    }
}

namespace TelnoVik.LIT.KELite.Tools.WinAPI.Enums
{
    /// <summary>
    /// TBPF_NOPROGRESS is 0 and therefore has no bit of its own; test for it with ==, because
    /// HasFlag(TBPF_NOPROGRESS) is true for every value.
    /// </summary>
    [Flags]
    public enum TBPFLAG
    {
        TBPF_NOPROGRESS = 0,
        TBPF_INDETERMINATE = 0x1,
        TBPF_NORMAL = 0x2,
        TBPF_ERROR = 0x4,
        TBPF_PAUSED = 0x8
    }
}

namespace TelnoVik.LIT.KELite.Tools.WinAPI.Interfaces
{
    /// <summary>The Windows 7 taskbar list (progress on the taskbar button); nothing to show it on elsewhere.</summary>
    public class CTaskbarList : ITaskbarList4
    {
        private static readonly Guid clsid = new Guid("56FDF344-FD6D-11d0-958A-006097C9A090");
        /// <summary>
        /// Stays null off Windows, when the CLSID yields no type, or when the created object does
        /// not offer the interface. Every method below then does nothing.
        /// </summary>
        private readonly ITaskbarList4 com;

        public CTaskbarList()
        {
            if (WinAPI.WinApi.IsWindows)
            {
                // With throwOnError false, an unknown CLSID gives null instead of an exception.
                var type = Type.GetTypeFromCLSID(clsid, false);
                // The as cast gives null, not an exception, when the object does not support
                // ITaskbarList4.
                if (type != null) com = Activator.CreateInstance(type) as ITaskbarList4;
            }
        }

        public void HrInit() => com?.HrInit();
        public void AddTab(IntPtr hwnd) => com?.AddTab(hwnd);
        public void DeleteTab(IntPtr hwnd) => com?.DeleteTab(hwnd);
        public void ActivateTab(IntPtr hwnd) => com?.ActivateTab(hwnd);
        public void SetActiveAlt(IntPtr hwnd) => com?.SetActiveAlt(hwnd);
        public void MarkFullscreenWindow(IntPtr hwnd, bool fullscreen) => com?.MarkFullscreenWindow(hwnd, fullscreen);
        /// <summary>
        /// Passed through unchanged: completed is measured against total, so 30 of 120 shows a
        /// quarter of the bar.
        /// </summary>
        public void SetProgressValue(IntPtr hwnd, ulong completed, ulong total) => com?.SetProgressValue(hwnd, completed, total);
        public void SetProgressState(IntPtr hwnd, TBPFLAG flags) => com?.SetProgressState(hwnd, flags);
    }

    /// <summary>The taskbar list up to its progress methods, in the COM interface's order (ITaskbarList, 2, 3).</summary>
    [ComImport]
    [Guid("c43dc798-95d1-4bea-9030-bb99e2983a1a")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ITaskbarList4
    {
        /// <summary>
        /// Calls go through vtable slots in declaration order, so these methods must keep their
        /// order, and no native method before SetProgressState may be left out.
        /// </summary>
        void HrInit();
        void AddTab(IntPtr hwnd);
        void DeleteTab(IntPtr hwnd);
        void ActivateTab(IntPtr hwnd);
        void SetActiveAlt(IntPtr hwnd);
        /// <summary>
        /// Marshalled as a 4-byte Win32 BOOL, not as a 1-byte bool.
        /// </summary>
        void MarkFullscreenWindow(IntPtr hwnd, [MarshalAs(UnmanagedType.Bool)] bool fullscreen);
        void SetProgressValue(IntPtr hwnd, ulong completed, ulong total);
        void SetProgressState(IntPtr hwnd, TBPFLAG flags);
    }
}

namespace TelnoVik.LIT.KELite.Tools.WinAPI.Structs
{
    /// <summary>
    /// Sequential layout passes X and Y to native code in this order, as the two ints of a native
    /// POINT.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct PointStruct
    {
        public int X;
        public int Y;
    }

    /// <summary>
    /// Same layout as PointStruct. X carries the width and Y the height.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SizeStruct
    {
        public int X;
        public int Y;
    }

    /// <summary>
    /// Pack = 1 keeps these four bytes in exactly this order with no padding.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct BlendFunctionStruct
    {
        public byte BlendOp;
        public byte BlendFlags;
        public byte SourceConstantAlpha;
        public byte AlphaFormat;
    }

    /// <summary>
    /// Fields are in the native order, and the IntPtr fields make the struct larger in a 64-bit
    /// process. Only the fields named in mask are read or written.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct HDITEM
    {
        public int mask;
        public int cxy;
        public IntPtr pszText;
        public IntPtr hbm;
        public int cchTextMax;
        public int fmt;
        public IntPtr lParam;
        public int iImage;
        public int iOrder;
    }
}
