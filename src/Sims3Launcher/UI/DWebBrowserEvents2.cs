/*
 * Binds the web browser control's IDispatch event interface by its COM GUID, so the NavigateError
 * event can be received.
 */
using System;
using System.Runtime.InteropServices;

namespace Sims3Launcher.UI
{
    [
        ComImport,
        InterfaceType(ComInterfaceType.InterfaceIsIDispatch),
        TypeLibType(TypeLibTypeFlags.FHidden),
        Guid("34A715A0-6587-11D0-924A-0020AFC7AC4D")
    ]
    public interface DWebBrowserEvents2
    {
        /// <summary>
        /// Dispatch id 271 selects this event; cancel is passed by reference, so a handler can set
        /// it.
        /// </summary>
        [DispId(271)]
        void NavigateError([In, MarshalAs(UnmanagedType.IDispatch)] object pDisp, [In] ref object URL, [In] ref object frame, [In] ref object statusCode, [In, Out] ref bool cancel);
    }

    public delegate void NavigateErrorEventHandler(object sender, NavigateErrorEventArgs e);
}
