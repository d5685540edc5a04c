/*
 * Declares the static state and the entry points that Module1's unmanaged code shares with its
 * managed code. Nearly all fields start at their language defaults; the two reason fields start at
 * uint.MaxValue instead. Every method is extern with no managed body, and
 * MethodImplOptions.Unmanaged sends each call straight into native code. PreserveSig keeps each
 * signature exactly as written, so no result is turned into an exception. Pointer and nint
 * arguments pass as raw addresses without marshalling, so the caller owns that memory and must
 * keep it valid and fixed for the whole call.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// Members of the native half that only other native code reaches: C runtime start-up and exit,
/// pfc containers and trees, configuration streams.
/// </summary>
internal partial class Module1
{
	/// <summary>
	/// Each field from here down to serviceFactoryHead is static, so one copy serves the
	/// application domain. Each starts at its type's default (0, false, null or the enum's zero
	/// value) unless it has an initializer.
	/// </summary>
	internal static int moduleUseCount;

	/// <summary>
	/// Starts at uint.MaxValue rather than 0, so a field that was never written can be told apart
	/// from one that was set to 0.
	/// </summary>
	internal static uint __native_dllmain_reason = uint.MaxValue;

	/// <summary>
	/// Same starting value as the field above, for the same reason.
	/// </summary>
	internal static uint __native_vcclrit_reason = uint.MaxValue;

	/// <summary>
	/// Has no initializer, so it starts at the enum's zero value, whichever member that is.
	/// </summary>
	internal static __enative_startup_state __native_startup_state;

	/// <summary>
	/// These flags all start false, and reading one before anything sets it just yields false.
	/// </summary>
	internal static bool perProcessInitialized;

	internal static bool nativeInitialized;

	internal static bool nativeInitializedFromConstructor;

	internal static bool nativeStartupDone;

	internal static bool managedHostActive;

	internal static bool managedHostStarted;

	internal static uint exitListSizeM;

	/// <summary>
	/// This and onExitEndM are untyped void* pointers that start null, so whatever reads them must
	/// cast them to a concrete type first.
	/// </summary>
	internal unsafe static void* onExitBeginM;

	internal unsafe static void* onExitEndM;

	/// <summary>
	/// Starts null. As a pointer to a native struct, it is neither tracked nor freed by the garbage
	/// collector.
	/// </summary>
	internal unsafe static service_factory_base* serviceFactoryHead;

	/// <summary>
	/// Struct pointers passed to these externs cross as plain addresses and the struct is never
	/// copied into managed memory. Anything the callee writes through them is therefore what the
	/// caller sees afterwards.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void DisposeStringBuffer(NativeStringBuffer* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void AssignNativeList(NativeList* p0, NativeList* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void DisposeNativeList(NativeList* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void AssignNativeFlag(NativeFlag* p0, int p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void AssignNativeRange(NativeRange* p0, NativeRange* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void DisposeNativeRange(NativeRange* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void AssignNativeCounter(NativeCounter* p0, int p1);

	/// <summary>
	/// Takes an int rather than a pointer, so the argument crosses as a 32-bit integer.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern void ReleaseNativeCounter(int p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern void ReleaseNativeFlag(int p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void ResizeCbBuffer(pfc.cb* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void ResizeBzBuffer(pfc.bz* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void ResizeCaBuffer(pfc.ca* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void ResizeKbBuffer(pfc.ka.kb* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void ReserveArrayOfHandles(pfc.cg* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void ReleaseReference(pfc.refcounted_object_root* p0);

	/// <summary>
	/// GetLockObject and StoreManagedHandle are the only members here whose signatures carry a
	/// managed reference (object). Every other member uses pointers, integers, booleans or nothing.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern object GetLockObject();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern void StoreManagedHandle(object p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern void ReleaseLockObject();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern int GetBalance(pfc.je* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void RotateRight(pfc.je* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void RotateLeft(pfc.je* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern void ReleaseEnumTarget(int p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void DisposeCsObject(pfc.cs* p0);

	/// <summary>
	/// delegate*&lt;void&gt; is a managed function pointer, so the target must be a static method
	/// with no parameters that returns void. No delegate object is created, so nothing has to be
	/// kept alive for it.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern int _atexit_m(delegate*<void> p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern void UninitializeDefaultDomain();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void ShuffleRange(pfc.sort_callback* p0, uint p1, uint p2);

	/// <summary>
	/// SetString gets no uint count with its sbyte* argument, unlike SetFilenameBytes and
	/// AppendStringBytes below.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void SetString(pfc.string_base* p0, sbyte* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void SetFilenameBytes(pfc.an* p0, sbyte* p1, uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void AppendStringBytes(pfc.ap* p0, sbyte* p1, uint p2);

	/// <summary>
	/// Returns a raw sbyte* into native memory, which the garbage collector neither owns nor frees.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern sbyte* GetStringData(pfc.ap* p0);

	/// <summary>
	/// nint is pointer-sized, so this argument is 4 bytes in a 32-bit process and 8 bytes in a
	/// 64-bit one. The same holds for the other nint members.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern void ReleaseNativeBuffer(nint p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void AttachNativeBuffer(NativeBuffer* p0, nint p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern void ReleaseMainThreadCallback(int p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void ReleaseItem(NativeTrackHandle* p0);

	/// <summary>
	/// This and WriteConfiguration both take foobar2000_io stream and abort_callback pointers and
	/// return void. Any failure therefore cannot come back as a return value.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void ReadConfiguration(foobar2000_io.stream_reader* p0, foobar2000_io.abort_callback* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void WriteConfiguration(foobar2000_io.stream_writer* p0, foobar2000_io.abort_callback* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern void InvokeCompletionNotify(int p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void InitializeLanguageSupport(b.LanguageSupport* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern void InitializeDefaultAppDomain();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern pfc.co* InitializeCoObject(pfc.co* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void AttachCoObject(pfc.cc* p0, pfc.co* p1);

	/// <summary>
	/// Marshalled as U1, so the native side returns one byte: 0 reads as false and any other value
	/// as true.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern bool HasPerProcessInitialization();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern bool HasNativeInitialization();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool HasFileInfoNameLength(file_info* p0, sbyte* p1, uint p2);

	/// <summary>
	/// Uses the same one-byte boolean result as the three members above.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool GetJjItem(jj* p0, int p1, uint p2);

	/// <summary>
	/// Takes and returns uint, so any size it handles is capped at uint.MaxValue (4,294,967,295).
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern uint GrowCapacity(uint p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern void FreeTreeNode(nint p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern void DisposeJqTarget(nint p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern void DisposeJjTarget(nint p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void DisposeJdObject(pfc.jd* p0);

	/// <summary>
	/// Takes a bare byte pointer and a uint count. Nothing here checks that the count fits the
	/// memory the pointer reaches, so the caller must ensure it does.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void ClearBytes(byte* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern void CleanupStaticsA();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern void CleanupStaticsB();

	/// <summary>
	/// Each Acquire member takes a T** parameter. This gives the callee a slot to write an address
	/// into, which then sits in the caller's own variable.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void AcquireTitleformatCompiler(titleformat_compiler** p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void AcquirePlaylistManager(playlist_manager** p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void AcquirePlaybackControl(playback_control** p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void AcquireMainThreadCallbackManager(main_thread_callback_manager** p0);

	/// <summary>
	/// This and _app_exit_callback take no arguments and return nothing, so any effect they have is
	/// on state, not on a value handed back.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern void _exit_callback();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern void _app_exit_callback();
}
