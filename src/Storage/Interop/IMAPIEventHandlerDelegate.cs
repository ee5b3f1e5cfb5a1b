namespace Storage.Interop
{
	/// <summary>
	/// Handlers that the sink helpers call with the event's sender and arguments.
	/// </summary>
	public delegate void IMAPIEventHandlerDelegate<TSender, TArgs>(TSender sender, TArgs args);

	public delegate void IMAPIEventHandlerDelegate<TSender, TArg1, TArg2>(TSender sender, TArg1 arg1, TArg2 arg2);

	public delegate void IMAPIEventHandlerDelegate<TSender, TArg1, TArg2, TArg3>(TSender sender, TArg1 arg1, TArg2 arg2, TArg3 arg3);

	public delegate void IMAPIImportEventHandlerDelegate<TSender, TArg1, TArg2, TArg3, TArg4, TArg5, TArg6>(TSender sender, TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4, TArg5 arg5, TArg6 arg6);
}
