using Microsoft.Win32.SafeHandles;

namespace UUP_Toolkit_Source.WIMLIB
{
    /// <summary>
    /// The handle of an open WIM. Releasing it frees the native WIMStruct through WimLib.CloseHandle.
    /// </summary>
    public sealed class WIMStruct : SafeHandleZeroOrMinusOneIsInvalid
    {
        public WIMStruct () : base (true) {
        }

        protected override bool ReleaseHandle () {
            return WimLib.CloseHandle (handle);
        }
    }
}
