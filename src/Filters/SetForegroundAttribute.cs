using System;
using System.Runtime.InteropServices;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;

namespace Cydebex.Interop.Filters
{
    /// <summary>
    /// Brings the program's window forward for the action, so its dialogs come up in front, and
    /// keeps the window that was in front under "PREVHWND" to give the foreground back after it.
    /// </summary>
    public class SetForegroundAttribute : ActionFilterAttribute
    {
        public const string PreviousWindowKey = "PREVHWND";

        [DllImport("user32.dll", EntryPoint = "GetForegroundWindow")]
        private static extern IntPtr GetForegroundWindowCore();

        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        private static extern bool SetForegroundWindowCore(IntPtr hWnd);

        public override void OnActionExecuting(HttpActionContext actionContext)
        {
            actionContext.Request.Properties[PreviousWindowKey] = SetForegroundWindow();
        }

        public override void OnActionExecuted(HttpActionExecutedContext actionExecutedContext)
        {
            if (actionExecutedContext.Request.Properties.TryGetValue(PreviousWindowKey, out var previous))
                SetForegroundWindow((IntPtr)previous);
        }

        /// <summary>
        /// Gives the foreground to the program's window and returns the window that had it.
        /// </summary>
        public static IntPtr SetForegroundWindow()
        {
            var previous = GetForegroundWindowCore();
            SetForegroundWindow(Program.Invoke(form => form.Handle));
            return previous;
        }

        public static bool SetForegroundWindow(IntPtr hWnd) => SetForegroundWindowCore(hWnd);
    }
}
