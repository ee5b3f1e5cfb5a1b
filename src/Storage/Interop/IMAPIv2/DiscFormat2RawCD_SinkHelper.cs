using System;
using System.Runtime.InteropServices;

namespace Storage.Interop.IMAPIv2
{
    /// <summary>
    /// Event sink that forwards the Update event of the COM object
    /// to a user supplied delegate.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class DiscFormat2RawCD_SinkHelper : IDDiscFormat2RawCDEvents
    {
        /// <summary>
        /// Stores the Connection point cookie value which
        /// is used to identify the sink and unadvise the
        /// sink via: IConnectionPoint::Unadvise when finished.
        /// </summary>
        public Int32 Cookie;
        /// <summary>
        /// Stores a user supplied delegate reference that is
        /// the function to call when the sink is executed instead of
        /// firing the appropriate event.
        /// </summary>
        public IMAPIEventHandlerDelegate<IDiscFormat2RawCD, IDiscFormat2RawCDEventArgs> UpdateDelegate;
        /// <summary>
        /// This function is called by the event manager when the event that this
        /// object has registered to manage is executed on the source object.
        /// There is no need to implement additional methods to support other
        /// event types.
        /// </summary>
        /// <param name="sender">The COM object that implements the event sink.</param>
        /// <param name="args">The arguments that were passed along with the event execution.</param>
        public void Update([In, MarshalAs(UnmanagedType.IDispatch)] IDiscFormat2RawCD sender, [In, MarshalAs(UnmanagedType.IDispatch)] IDiscFormat2RawCDEventArgs args)
        {
            // UpdateDelegate must be assigned before this sink is advised. A null delegate throws
            // a NullReferenceException here, inside the COM callback. Any exception from the
            // handler also surfaces in that callback. Cookie must be kept so the sink can later be
            // unadvised.
            UpdateDelegate(sender, args);
        }
    }
}
