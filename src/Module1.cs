/*
 * Connects a native host player to managed code through the static members of Module1. Native
 * routines are declared as externs, and plain static methods serve as callback bodies that pass
 * playback, playlist, library, preferences and init/quit events on to ManagedHost and
 * TouchRemote.Core.SessionManager. Managed objects are tied to native structures through GCHandles
 * whose 32-bit value sits in the first four bytes of a *Root struct. For each root type, Create
 * must run first, Set and Get then use the stored handle, and Free releases it and zeroes the
 * slot. Native containers are handled through offset arithmetic: byte and handle buffers, a bit
 * table, and a reference-counted binary tree with parent links and rebalancing. The remaining code
 * loads and unloads the module, keeping an error message while load steps run, counting module
 * users, and growing encoded exit lists under a monitor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Threading;
using foo_touchremote;
using static foo_touchremote.foobar;

internal partial class Module1
{
	/// <summary>
	/// Acts as a once-only latch for OnProcessExit. Interlocked.Exchange sets it to 1 and returns
	/// the old value, so only the first caller that sees 0 goes on to run exit work. ClearExitFlag
	/// puts it back to 0. FixedAddressValueType keeps the static at one address, which lets native
	/// code or interlocked calls hold a stable pointer to it.
	/// </summary>
	[FixedAddressValueType]
	internal static int unloadInProgress;

	/// <summary>
	/// Progress value that ResetInitProgress sets back to the zero state. No other code in this
	/// class reads or writes it.
	/// </summary>
	[FixedAddressValueType]
	internal static b.Progress.State initProgress;

	/// <summary>
	/// Cleared to false by ClearLoadPending. No other code in this class reads or writes it.
	/// </summary>
	[FixedAddressValueType]
	internal static bool loadPending;

	[FixedAddressValueType]
	internal static b.Progress.State secondaryProgress;

	/// <summary>
	/// OnProcessExit does nothing while this is zero, so it must be nonzero before unload work can
	/// run. ClearUnloadRequested zeroes it again.
	/// </summary>
	[FixedAddressValueType]
	internal static int unloadRequested;

	[FixedAddressValueType]
	internal static b.Progress.State primaryProgress;

	[FixedAddressValueType]
	internal static b.Progress.State tertiaryProgress;

	/// <summary>
	/// Capacity of the app-domain exit list, counted in entries rather than bytes.
	/// _initatexit_app_domain sets it to 32, which matches its 128-byte allocation at 4 bytes per
	/// entry. _atexit_helper compares the used count against this value and raises it when the list
	/// is full.
	/// </summary>
	[FixedAddressValueType]
	internal static uint __exit_list_size_app_domain;

	/// <summary>
	/// Start of the app-domain exit list, stored in the form returned by EncodePointer. Any reader
	/// must pass it through DecodePointer before doing arithmetic on it, and must encode it again
	/// before storing it back.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static void* __onexitbegin_app_domain;

	/// <summary>
	/// Encoded end of the app-domain exit list, one past the last stored entry. While the list is
	/// empty it equals the begin pointer.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static void* __onexitend_app_domain;

	/// <summary>
	/// Raw value of the GCHandle for the lock object used by the monitor helpers.
	/// GetManagedHandleTarget rebuilds a GCHandle from it when it is non-null.
	/// SetManagedHandleTarget nulls it before storing a new object.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static void* managedHandleValue;

	/// <summary>
	/// Nesting count for users of the lock object. IncrementLockDepth creates the object and resets
	/// this to 0 when none exists, then adds one. DecrementLockDepth releases the object when the
	/// count returns to zero.
	/// </summary>
	[FixedAddressValueType]
	internal static int lockDepth;

	/// <summary>
	/// Win32 pointer decoding, the counterpart of EncodePointer. _atexit_helper decodes both
	/// exit-list bounds before computing sizes and re-encodes them after the list changes. Doing
	/// pointer arithmetic on an encoded value would give a wrong address.
	/// </summary>
	[DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* DecodePointer(void* Ptr);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("MSVCR100.dll", EntryPoint = "_encoded_null", CallingConvention = CallingConvention.Cdecl)]
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	public unsafe static extern void* _encoded_null();

	/// <summary>
	/// Encodes a pointer for storage in the exit-list statics; DecodePointer gives back the
	/// original value. _initatexit_m and _initatexit_app_domain encode the fresh allocation before
	/// storing it.
	/// </summary>
	[DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
	[SuppressUnmanagedCodeSecurity]
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	public unsafe static extern void* EncodePointer(void* Ptr);

	/// <summary>
	/// Externs marked MethodImplOptions.Unmanaged without a DllImport have bodies in native code of
	/// this same module and are called directly. Initialize* and Create* functions take storage as
	/// their first argument, set it up in place and return the same pointer. Dispose* functions
	/// tear an object down without freeing its memory.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern advconfig_branch_factory* CreateAdvconfigBranchFactory(advconfig_branch_factory* p0, sbyte* p1, _GUID* p2, _GUID* p3, double p4);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern advconfig_string_factory* CreateAdvconfigStringFactory(advconfig_string_factory* p0, sbyte* p1, _GUID* p2, _GUID* p3, double p4, sbyte* p5, uint p6);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void DisposeBnObject(bn* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void DisposeBoObject(bo* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern bp* InitializeBpObject(bp* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void DisposeBpObject(bp* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern br* InitializeBrObject(br* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void DisposeBrObject(br* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern bt* InitializeBtObject(bt* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void DisposeBtObject(bt* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern bu* InitializeBuObject(bu* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void DisposeBuObject(bu* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern bv* InitializeBvObject(bv* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void DisposeBvObject(bv* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern bw* InitializeBwObject(bw* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void DisposeBwObject(bw* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern bx* InitializeBxObject(bx* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void DisposeBxObject(bx* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void DisposeAdvconfigBranchFactory(advconfig_branch_factory* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void DisposeAdvconfigStringFactory(advconfig_string_factory* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern bn* InitializeBnObject(bn* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern bo* InitializeBoObject(bo* p0, a.o* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern go* InitializeGoObject(go* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern pfc.gl* InitializeGlObject(pfc.gl* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern uint GetGlCount(pfc.gl* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern t_playback_queue_item* GetGlItem(pfc.gl* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void DisposeGrObject(pfc.gr* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void DisposeGsObject(pfc.gs* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern NativeRange* BindJukeboxPlaylistTracksEnum(NativeRange* p0, JukeboxPlaylistTracks_enum* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern NativeRange* BindJukeboxPlaylistTracksCount(NativeRange* p0, JukeboxPlaylistTracks_count* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern NativeRange* BindJukeboxPlaylistVote(NativeRange* p0, JukeboxPlaylist_vote* p1);

	[DllImport("msvcrt.dll", EntryPoint = "malloc", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void* @new(uint p0);

	[DllImport("msvcrt.dll", EntryPoint = "__CxxQueryExceptionSize", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int __CxxQueryExceptionSize();

	[DllImport("msvcrt.dll", EntryPoint = "__CxxDetectRethrow", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern int __CxxDetectRethrow(void* p0);

	[DllImport("KERNEL32.dll", EntryPoint = "CloseHandle", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern int CloseHandle(void* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("KERNEL32.dll", EntryPoint = "CreateEventW", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	internal unsafe static extern void* CreateEventW(_SECURITY_ATTRIBUTES* p0, int p1, int p2, char* p3);

	[DllImport("msvcrt.dll", EntryPoint = "__CxxUnregisterExceptionObject", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void __CxxUnregisterExceptionObject(void* p0, int p1);

	/// <summary>
	/// Bound to CRT free. The Delete* helpers below call it after disposing an object, but only
	/// when bit 0 of their flag argument is set.
	/// </summary>
	[DllImport("msvcrt.dll", EntryPoint = "free", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void delete(void* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("msvcrt.dll", EntryPoint = "__CxxExceptionFilter", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal unsafe static extern int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("msvcrt.dll", EntryPoint = "free", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal unsafe static extern void DeleteArray(void* p0);

	[DllImport("msvcrt.dll", EntryPoint = "__CxxRegisterExceptionObject", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern int __CxxRegisterExceptionObject(void* p0, void* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("KERNEL32.dll", EntryPoint = "SetEvent", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	internal unsafe static extern int SetEvent(void* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("KERNEL32.dll", EntryPoint = "WaitForSingleObject", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	internal unsafe static extern uint WaitForSingleObject(void* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern NativeRange* BindPlaylistsEnum(NativeRange* p0, Playlists_enum* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool GetConfigBool(ha* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern cfg_string* InitializeConfigString(cfg_string* p0, _GUID* p1, sbyte* p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void DisposeConfigString(cfg_string* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void DisposeConfigUInt64(bi* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void DisposeConfigUInt32(hd* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void DisposeConfigBool(ha* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern ha* InitializeConfigBool(ha* p0, _GUID* p1, [MarshalAs(UnmanagedType.U1)] bool p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern bi* InitializeConfigUInt64(bi* p0, _GUID* p1, ulong p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern hd* InitializeConfigUInt32(hd* p0, _GUID* p1, uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool IsTrackHandleValid(NativeTrackHandle* p0);

	/// <summary>
	/// The float versions of floor, log and pow are native to this module. A separate floor(double)
	/// overload further down is bound to msvcrt.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern float floor(float p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern float log(float p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern float pow(float p0, float p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void DisposePlaybackControl(playback_control* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void DisposePlaylistLock(playlist_lock* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void GetAdvconfigStringValue(advconfig_string_factory* p0, pfc.string_base* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void ResizeBdArray(pfc.bd* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern ulong SetConfigUInt64(bi* p0, ulong p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern ulong GetConfigUInt64(bi* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern uint GetConfigUInt32(hd* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern he* InitializeHeObject(he* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void DisposeHfObject(hf* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern hg* InitializeHgObject(hg* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern hh* GetHgTarget(hg* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void DisposeHgObject(hg* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern hf* InitializeHfObject(hf* p0, PlaylistLock* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern NativeRange* BindActivePlaybackOrderSet(NativeRange* p0, ActivePlaybackOrder_set* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern NativeRange* BindCurrentVolumeSet(NativeRange* p0, CurrentVolume_set* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern NativeRange* BindCurrentPositionSet(NativeRange* p0, CurrentPosition_set* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern NativeRange* BindActivePlaylistGet(NativeRange* p0, ActivePlaylist_get* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern NativeRange* BindPlaybackSourceSet(NativeRange* p0, PlaybackSource_set* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern NativeRange* BindPlaybackSourcePlay(NativeRange* p0, PlaybackSource_play* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern NativeRange* BindPlayControlPlay(NativeRange* p0, PlayControl_play* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern NativeRange* BindPlaylistCreate(NativeRange* p0, Playlist_create* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern NativeRange* BindPlaylistDelete(NativeRange* p0, Playlist_delete* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern bit_array_bittable* InitializeBitArrayTable(bit_array_bittable* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern order_helper* InitializeOrderHelper(order_helper* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern uint* GetOrderHelperItem(order_helper* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern uint* GetOrderHelperData(order_helper* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern uint GetOrderHelperCount(order_helper* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern uint AddNativeTrackHandle(pfc.bd* p0, NativeTrackHandle* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern NativeRange* BindPlaylistTracksEnum(NativeRange* p0, PlaylistTracks_enum* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern NativeRange* BindPlaylistTracksCount(NativeRange* p0, PlaylistTracks_count* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern NativeRange* BindPlayImpl(NativeRange* p0, Play_impl* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern NativeRange* BindPlaylistClear(NativeRange* p0, Playlist_clear* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern NativeRange* BindPlaylistAddTracks(NativeRange* p0, Playlist_add_tracks* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern NativeRange* BindPlaylistDelTracks(NativeRange* p0, Playlist_del_tracks* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern NativeRange* BindPlaylistMoveTrack(NativeRange* p0, Playlist_move_track* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern sbyte* GetFileInfoMeta(file_info* p0, sbyte* p1, uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void ReleaseNativeTrackHandle(NativeTrackHandle* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern metadb_handle* GetTrackMetadbHandle(NativeTrackHandle* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool IsNativeFlagSet(NativeFlag* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern bj* InitializeBjObject(bj* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void DisposeBjObject(bj* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern bj* AssignBjObject(bj* p0, bj* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern hy* GetBjTarget(bj* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern pfc.hv* InitializeHvObject(pfc.hv* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern uint FindHvGuid(pfc.hv* p0, _GUID* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void DisposeIbObject(pfc.ib* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void DisposeIcObject(pfc.ic* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern ie* InitializeIeObject(ie* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void DisposeIeObject(ie* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern ie* AssignIeObject(ie* p0, ie* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern ig* GetIeTarget(ie* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern ih* InitializeIhObject(ih* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern ii* GetIhTarget(ih* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void DisposeIhObject(ih* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern NativeRange* BindTrackRatingSet(NativeRange* p0, TrackRating_set* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern NativeRange* BindAlbumArtExtract(NativeRange* p0, AlbumArt_extract* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("msvcrt.dll", EntryPoint = "atoi", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal unsafe static extern int atoi(sbyte* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern void RunNativeInitializer();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern playable_location_impl* InitializePlayableLocation(playable_location_impl* p0, playable_location* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void DisposeAutoplaylistClientBase(autoplaylist_client_v2* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern hl* InitializeHlObject(hl* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern pfc.hm* InitializeHmObject(pfc.hm* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void ResizeHmArray(pfc.hm* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern playable_location_impl* GetHmItem(pfc.hm* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void DisposeHoObject(pfc.ho* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void DisposeHqObject(pfc.hq* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern uint AddHmItem(pfc.hm* p0, playable_location* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void DisposeGjObject(gj* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern gj* InitializeGjObject(gj* p0, AutoPlaylistClient* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void DisposeInitQuitBase(initquit* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern bq* InitializeBqObject(bq* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void DisposeLibraryCallbackBase(library_callback* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern LibraryCallback* InitializeLibraryCallback(LibraryCallback* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern NativeNode* InitializeNativeNode(NativeNode* p0, NativeNode* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void DisposeNativeNode(NativeNode* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern preferences_page_instance* InitializePreferencesPageInstance(preferences_page_instance* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void DisposePreferencesPageInstance(preferences_page_instance* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern cfg_string* AssignConfigString(cfg_string* p0, sbyte* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void DisposeManagedPreferencesPage(PreferencesPageInstance* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool SetConfigBool(ha* p0, [MarshalAs(UnmanagedType.U1)] bool p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern NativeNode* InitializeNativeNode(NativeNode* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern NativeNode* AssignNativeNode(NativeNode* p0, NativeNode* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern preferences_page_callback* GetPreferencesPageCallback(NativeNode* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern uint SetConfigUInt32(hd* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern NativeBuffer* InitializeNativeBuffer(NativeBuffer* p0, PreferencesPageInstance* p1);

	/// <summary>
	/// KERNEL32 interlocked helpers act on a 32-bit int at the given address. IncrementCounter,
	/// ReleaseIyReference, AssignStringReference and SetJeRootNode rely on InterlockedIncrement and
	/// InterlockedDecrement returning the new value.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("KERNEL32.dll", EntryPoint = "InterlockedExchange", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	internal unsafe static extern int InterlockedExchange(int* p0, int p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("USER32.dll", EntryPoint = "GetWindowLongW", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	internal unsafe static extern int GetWindowLongW(WindowHandle* p0, int p1);

	[DllImport("USER32.dll", EntryPoint = "SetWindowLongW", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern int SetWindowLongW(WindowHandle* p0, int p1, int p2);

	[DllImport("USER32.dll", EntryPoint = "ReleaseCapture", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int ReleaseCapture();

	[DllImport("msvcrt.dll", EntryPoint = "realloc", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void* realloc(void* p0, uint p1);

	[DllImport("msvcrt.dll", EntryPoint = "_expand", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void* _expand(void* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("msvcrt.dll", EntryPoint = "_CxxThrowException", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	internal unsafe static extern void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("msvcrt.dll", EntryPoint = "_set_abort_behavior", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern uint _set_abort_behavior(uint p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("KERNEL32.dll", EntryPoint = "RaiseException", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	internal unsafe static extern void RaiseException(uint p0, uint p1, uint p2, uint* p3);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("msvcrt.dll", EntryPoint = "malloc", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal unsafe static extern void* malloc(uint p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("msvcrt.dll", EntryPoint = "free", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal unsafe static extern void free(void* p0);

	[DllImport("KERNEL32.dll", EntryPoint = "InterlockedDecrement", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern int InterlockedDecrement(int* p0);

	[DllImport("KERNEL32.dll", EntryPoint = "InterlockedIncrement", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern int InterlockedIncrement(int* p0);

	/// <summary>
	/// The std.exception constructors and destructor use ThisCall, so p0 is the object being built
	/// or destroyed. They are used by DisposeExceptionIo and DisposeExceptionIoData.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("MSVCR100.dll", EntryPoint = "??0exception@std@@QAE@ABV01@@Z", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	internal unsafe static extern std.exception* InitializeStdException(std.exception* p0, std.exception* p1);

	[DllImport("MSVCR100.dll", EntryPoint = "??0exception@std@@QAE@ABQBDH@Z", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern std.exception* InitializeStdException(std.exception* p0, sbyte** p1, int p2);

	[DllImport("MSVCR100.dll", EntryPoint = "??1exception@std@@UAE@XZ", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void DisposeStdException(std.exception* p0);

	[DllImport("shared.dll", EntryPoint = "uBugCheck", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void uBugCheck();

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("msvcrt.dll", EntryPoint = "strlen", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal unsafe static extern uint strlen(sbyte* p0);

	[DllImport("shared.dll", EntryPoint = "GetInfiniteWaitEvent", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void* GetInfiniteWaitEvent();

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("shared.dll", EntryPoint = "??1uCallStackTracker@@QAE@XZ", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	internal unsafe static extern void DisposeCallStackTracker(uCallStackTracker* p0);

	[DllImport("shared.dll", EntryPoint = "??0uCallStackTracker@@QAE@PBD@Z", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern uCallStackTracker* InitializeCallStackTracker(uCallStackTracker* p0, sbyte* p1);

	[DllImport("msvcrt.dll", EntryPoint = "memcmp", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern int memcmp(void* p0, void* p1, uint p2);

	[DllImport("msvcrt.dll", EntryPoint = "memcpy", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern void* memcpy(void* p0, void* p1, uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("shared.dll", EntryPoint = "uPrintfV", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	internal unsafe static extern void uPrintfV(pfc.string_base* p0, sbyte* p1, sbyte* p2);

	[DllImport("msvcrt.dll", EntryPoint = "strcmp", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern int strcmp(sbyte* p0, sbyte* p1);

	[DllImport("shared.dll", EntryPoint = "stricmp_utf8_ex", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal unsafe static extern int stricmp_utf8_ex(sbyte* p0, uint p1, sbyte* p2, uint p3);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("msvcrt.dll", EntryPoint = "floor", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal unsafe static extern double floor(double p0);

	/// <summary>
	/// Supplies the seed material for ShuffleSortCallback. That caller keeps only the low 32 bits
	/// of the result.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern ulong GetCurrentTimeStamp();

	/// <summary>
	/// srand and rand are the CRT's process-wide pseudo-random generator. Seeding it in
	/// ShuffleSortCallback also changes the sequence seen by any other rand caller.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("msvcrt.dll", EntryPoint = "srand", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern void srand(uint p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("msvcrt.dll", EntryPoint = "rand", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern int rand();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern void* _getFiberPtrId();

	[DllImport("msvcrt.dll", EntryPoint = "_amsg_exit", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void _amsg_exit(int p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern void __security_init_cookie();

	[DllImport("KERNEL32.dll", EntryPoint = "Sleep", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void Sleep(uint p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("msvcrt.dll", EntryPoint = "_cexit", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern void _cexit();

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("msvcrt.dll", EntryPoint = "__FrameUnwindFilter", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal unsafe static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("msvcrt.dll", EntryPoint = "terminate", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern void terminate();

	/// <summary>
	/// The pointer is reinterpreted and handed to DisposeGsObject. As a result,
	/// ReleaseCallbackHandle and ReleaseCallbackHandleAlt share one native disposer.
	/// </summary>
	internal unsafe static void ReleaseCallbackHandle(pfc.gm* e)
	{
		DisposeGsObject((pfc.gs*)e);
	}

	internal unsafe static void ReleaseCallbackHandleAlt(pfc.gn* e)
	{
		DisposeGsObject((pfc.gs*)e);
	}

	/// <summary>
	/// Delegates to DestroyMainThreadCallbackBase, whose body is empty, so this call releases
	/// nothing.
	/// </summary>
	internal unsafe static void DestroyMainThreadCallback(go* e)
	{
		DestroyMainThreadCallbackBase((main_thread_callback*)e);
	}

	/// <summary>
	/// Allocates a Normal GCHandle with a null target and writes its value into the first four
	/// bytes of the root as a 32-bit int. The target stays rooted until FreeTrackListHandle runs.
	/// Every other TrackListRoot helper reads the handle back from this slot, so Create must be
	/// called before Set, Get or Free.
	/// </summary>
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static TrackListRoot* CreateTrackListHandle(TrackListRoot* e)
	{
		IntPtr value = (IntPtr)GCHandle.Alloc(null);
		*(int*)e = (int)value;
		return e;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeTrackListHandle(TrackListRoot* e)
	{
		// Frees the GCHandle, then zeroes the slot. Any later Get or Set on this root rebuilds a
		// GCHandle from IntPtr.Zero, which GCHandle conversion rejects with
		// InvalidOperationException, so a freed root fails loudly instead of reaching a stale
		// handle.
		IntPtr value = new IntPtr(*(int*)e);
		GCHandle val = (GCHandle)value;
		val.Free();
		*(int*)e = 0;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static TrackListRoot* SetTrackListHandle(TrackListRoot* e, List<TouchRemote.Interfaces.ITrack> t)
	{
		// Only the handle's target changes; the stored handle value stays the same, so native
		// holders of the root need no update. The list that was set before is no longer rooted by
		// this handle.
		IntPtr value = new IntPtr(*(int*)e);
		GCHandle val = (GCHandle)value;
		val.Target = t;
		return e;
	}

	[SecuritySafeCritical]
	internal unsafe static List<TouchRemote.Interfaces.ITrack> GetTrackListHandle(TrackListRoot* e)
	{
		// The cast throws InvalidCastException if the target is not a List of ITrack. A target
		// that was never set comes back as null.
		IntPtr value = new IntPtr(*(int*)e);
		GCHandle val = (GCHandle)value;
		return (List<TouchRemote.Interfaces.ITrack>)val.Target;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static ObjectRoot* CreateObjectHandle(ObjectRoot* e)
	{
		// Same pattern as the other root Create helpers: a null-target Normal GCHandle whose
		// 32-bit value lands in the root's first word. SetObjectHandle accepts any object, and
		// GetObjectHandleTarget returns it untyped.
		IntPtr value = (IntPtr)GCHandle.Alloc(null);
		*(int*)e = (int)value;
		return e;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static ObjectRoot* SetObjectHandle(ObjectRoot* e, object t)
	{
		IntPtr value = new IntPtr(*(int*)e);
		GCHandle val = (GCHandle)value;
		val.Target = t;
		return e;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static TrackRoot* CreateTrackHandle(TrackRoot* e)
	{
		// Allocates the GCHandle for a TrackRoot; it must run before SetTrackHandle or
		// GetTrackHandle. FreeTrackHandle undoes it and zeroes the slot.
		IntPtr value = (IntPtr)GCHandle.Alloc(null);
		*(int*)e = (int)value;
		return e;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeTrackHandle(TrackRoot* e)
	{
		IntPtr value = new IntPtr(*(int*)e);
		GCHandle val = (GCHandle)value;
		val.Free();
		*(int*)e = 0;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static TrackRoot* SetTrackHandle(TrackRoot* e, TouchRemote.Interfaces.ITrack t)
	{
		// Replaces the rooted ITrack while keeping the same handle value in the native slot.
		IntPtr value = new IntPtr(*(int*)e);
		GCHandle val = (GCHandle)value;
		val.Target = t;
		return e;
	}

	[SecuritySafeCritical]
	internal unsafe static TouchRemote.Interfaces.ITrack GetTrackHandle(TrackRoot* e)
	{
		IntPtr value = new IntPtr(*(int*)e);
		GCHandle val = (GCHandle)value;
		return (TouchRemote.Interfaces.ITrack)val.Target;
	}

	/// <summary>
	/// Follows the deleting-destructor convention: the object is always destroyed, and bit 0 of n
	/// decides whether its memory is also returned to CRT free. With n = 1 it is destroyed and
	/// freed; with n = 0 it is destroyed only. The returned pointer must not be used after a free.
	/// </summary>
	internal unsafe static void* DeleteMainThreadCallback(go* e, uint n)
	{
		DestroyMainThreadCallbackBase((main_thread_callback*)e);
		if ((n & 1u) != 0)
		{
			delete(e);
		}
		return e;
	}

	/// <summary>
	/// The track handle at offset 0 is copied through AssignNativeTrackHandle, which manages its
	/// reference. The two 32-bit words at offsets 4 and 8 are copied raw. The result is e, so calls
	/// can be chained like an assignment operator.
	/// </summary>
	internal unsafe static t_playback_queue_item* CopyPlaybackQueueItem(t_playback_queue_item* e, t_playback_queue_item* n)
	{
		AssignNativeTrackHandle((NativeTrackHandle*)e, (NativeTrackHandle*)n);
		*(int*)((nint)e + 4) = *(int*)((nint)n + 4);
		*(int*)((nint)e + 8) = *(int*)((nint)n + 8);
		return e;
	}

	internal unsafe static void DisposePlaybackQueueItem(t_playback_queue_item* e)
	{
		DisposeNativeTrackHandle((NativeTrackHandle*)e);
	}

	/// <summary>
	/// ClearNativeTrackHandle only writes zero into the slot. Whatever reference the slot held is
	/// not released by this call.
	/// </summary>
	internal unsafe static t_playback_queue_item* ResetPlaybackQueueItem(t_playback_queue_item* e)
	{
		ClearNativeTrackHandle((NativeTrackHandle*)e);
		return e;
	}

	/// <summary>
	/// Releases the track handle, then frees the memory when bit 0 of n is set; same convention as
	/// DeleteMainThreadCallback.
	/// </summary>
	internal unsafe static void* DeleteNativeTrackHandle(NativeTrackHandle* e, uint n)
	{
		DisposeNativeTrackHandle(e);
		if ((n & 1u) != 0)
		{
			delete(e);
		}
		return e;
	}

	internal unsafe static void* DeletePlaybackQueueItem(t_playback_queue_item* e, uint n)
	{
		DisposeNativeTrackHandle((NativeTrackHandle*)e);
		if ((n & 1u) != 0)
		{
			delete(e);
		}
		return e;
	}

	/// <summary>
	/// Disposes only the member at offset 4 of the object; the first four bytes are left alone.
	/// </summary>
	internal unsafe static void DisposeCqObject(cq* e)
	{
		pfc.cr* ptr = (pfc.cr*)((nint)e + 4);
		DisposeCsObject((pfc.cs*)ptr);
	}

	internal unsafe static void DisposeCrObject(pfc.cr* e)
	{
		DisposeCsObject((pfc.cs*)e);
	}

	/// <summary>
	/// InitializeCsObject zeroes the first 32-bit word, so a newly set up object starts with an
	/// empty pointer field.
	/// </summary>
	internal unsafe static pfc.cr* InitializeCrObject(pfc.cr* e)
	{
		InitializeCsObject((pfc.cs*)e);
		return e;
	}

	/// <summary>
	/// The playlist-lock callbacks that follow all return constants and never read their
	/// parameters. The four edit checks and CanRemoveItem return false, IsPlaylistLockedForWrite
	/// returns true, and the move, acquire and release notifications are empty.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool TryAddPlaylistItems(PlaylistLock* e, uint p_base, pfc.ay* p_data, pfc.bit_array* p_selection)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool TryRemovePlaylistItems(PlaylistLock* e, uint* p_order, uint p_count)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool TryFilterPlaylist(PlaylistLock* e, pfc.bit_array* p_mask, [MarshalAs(UnmanagedType.U1)] bool p_force)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool TryRenamePlaylist(PlaylistLock* e, sbyte* p_new_name, uint p_new_name_len)
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsPlaylistLockedForWrite(PlaylistLock* e)
	{
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool CanRemoveItem(PlaylistLock* e, uint p_item)
	{
		return false;
	}

	internal unsafe static void OnPlaylistItemMoved(PlaylistLock* e, uint p_new_index)
	{
	}

	internal unsafe static void OnPlaylistLockReleased(PlaylistLock* e)
	{
	}

	internal unsafe static void OnPlaylistLockAcquired(PlaylistLock* e)
	{
	}

	/// <summary>
	/// Returns a fixed flag mask that is handed to the host unchanged.
	/// </summary>
	internal unsafe static uint GetPlaylistLockFlags(PlaylistLock* e)
	{
		return 31u;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static PlaylistArrayRoot* CreatePlaylistArrayHandle(PlaylistArrayRoot* e)
	{
		// Roots a Playlist array for native code. The same Create, Set, Get, Free order applies as
		// for the other root types.
		IntPtr value = (IntPtr)GCHandle.Alloc(null);
		*(int*)e = (int)value;
		return e;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreePlaylistArrayHandle(PlaylistArrayRoot* e)
	{
		// Frees the handle and zeroes the slot, so later Get calls on this root throw rather than
		// reach a freed handle.
		IntPtr value = new IntPtr(*(int*)e);
		GCHandle val = (GCHandle)value;
		val.Free();
		*(int*)e = 0;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static PlaylistArrayRoot* SetPlaylistArrayHandle(PlaylistArrayRoot* e, Playlist[] t)
	{
		IntPtr value = new IntPtr(*(int*)e);
		GCHandle val = (GCHandle)value;
		val.Target = t;
		return e;
	}

	[SecuritySafeCritical]
	internal unsafe static Playlist[] GetPlaylistArrayHandle(PlaylistArrayRoot* e)
	{
		// Returns null if no array was set, and throws InvalidCastException if the target is some
		// other type.
		IntPtr value = new IntPtr(*(int*)e);
		GCHandle val = (GCHandle)value;
		return (Playlist[])val.Target;
	}

	/// <summary>
	/// Allocates the handle that ties the IMediaLibrary instance to its native root.
	/// </summary>
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static MediaLibraryRoot* CreateMediaLibraryHandle(MediaLibraryRoot* e)
	{
		IntPtr value = (IntPtr)GCHandle.Alloc(null);
		*(int*)e = (int)value;
		return e;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeMediaLibraryHandle(MediaLibraryRoot* e)
	{
		IntPtr value = new IntPtr(*(int*)e);
		GCHandle val = (GCHandle)value;
		val.Free();
		*(int*)e = 0;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static MediaLibraryRoot* SetMediaLibraryHandle(MediaLibraryRoot* e, TouchRemote.Interfaces.IMediaLibrary t)
	{
		IntPtr value = new IntPtr(*(int*)e);
		GCHandle val = (GCHandle)value;
		val.Target = t;
		return e;
	}

	[SecuritySafeCritical]
	internal unsafe static TouchRemote.Interfaces.IMediaLibrary GetMediaLibraryHandle(MediaLibraryRoot* e)
	{
		IntPtr value = new IntPtr(*(int*)e);
		GCHandle val = (GCHandle)value;
		return (TouchRemote.Interfaces.IMediaLibrary)val.Target;
	}

	/// <summary>
	/// Runs when the host's playback queue changes. If a jukebox playlist exists, it is invalidated
	/// first. The cast to foo_touchremote.JukeboxPlaylist throws InvalidCastException if Jukebox
	/// holds some other implementation. DatabaseUpdated is sent in both cases, including when there
	/// is no jukebox.
	/// </summary>
	internal unsafe static void OnPlaybackQueueChanged(QueueCallback* e, playback_queue_callback.t_change_origin p_origin)
	{
		if (foo_touchremote.ManagedHost.Instance.MediaLibrary.Jukebox != null)
		{
			((foo_touchremote.JukeboxPlaylist)foo_touchremote.ManagedHost.Instance.MediaLibrary.Jukebox).Invalidate();
		}
		TouchRemote.Core.SessionManager.DatabaseUpdated();
	}

	/// <summary>
	/// Logs the exception text through LogError. Both RegisterManagedEventHandlers and InitCLR
	/// subscribe this handler, so with both subscriptions in place each unhandled exception is
	/// logged once per subscription. The handler cannot stop the runtime from terminating.
	/// </summary>
	internal unsafe static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
	{
		LogError(e.ExceptionObject.ToString());
	}

	/// <summary>
	/// Resolves a missing assembly from the folder of this module. For a request named "Lib.Core,
	/// Version=..., Culture=neutral", the short name gives "Lib.Core.dll", which is looked up next
	/// to the path from GetModulePath. Satellite requests such as "Lib.resources" become
	/// "Lib.resources.dll" and return null at once, so the runtime falls back to neutral resources
	/// without logging. When the file is missing, two log lines are written and null is returned,
	/// which makes the original load fail.
	/// </summary>
	internal unsafe static Assembly OnAssemblyResolve(object sender, ResolveEventArgs e)
	{
		string path = new AssemblyName(e.Name).Name + ".dll";
		if (path.EndsWith(".resources.dll", StringComparison.InvariantCultureIgnoreCase))
		{
			return null;
		}
		string text = System.IO.Path.Combine(global::System.IO.Path.GetDirectoryName(PtrToUtf8String(GetModulePath())), path);
		if (System.IO.File.Exists(text))
		{
			return Assembly.LoadFile(text);
		}
		LogFormatted("{0} not found", path);
		LogError("foobar may now crash :(");
		return null;
	}

	/// <summary>
	/// Hooks assembly resolution and unhandled-exception logging for the current AppDomain. This
	/// must run before any dependent assembly is first needed, or OnAssemblyResolve never sees the
	/// request.
	/// </summary>
	internal static void RegisterManagedEventHandlers()
	{
		AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
		AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
	}

	/// <summary>
	/// Converts a NUL-terminated UTF-8 byte string to a .NET string. A null pointer gives null, and
	/// a pointer to a zero byte gives string.Empty. For bytes 'a','b',0 the scan stops at the zero,
	/// so num is 2, two bytes are copied and "ab" is returned. Invalid UTF-8 sequences become
	/// replacement characters, because Encoding.UTF8 replaces rather than throws.
	/// </summary>
	internal unsafe static string PtrToUtf8String(sbyte* value)
	{
		if (value == null)
		{
			return null;
		}
		sbyte* ptr = value;
		// The first byte is checked before the do-while loop. Without this check, an empty string
		// would step past its terminator and keep scanning.
		if (*value != 0)
		{
			do
			{
				ptr++;
			}
			while (*ptr != 0);
		}
		uint num = (uint)(ptr - value);
		if (num == 0)
		{
			return string.Empty;
		}
		byte[] array = new byte[num];
		Marshal.Copy((IntPtr)value, array, 0, (int)num);
		return Encoding.UTF8.GetString(array);
	}

	/// <summary>
	/// Formats and logs a message. A null or empty message is skipped without a log line. If the
	/// placeholders do not match the arguments, for example "{1}" with a single argument,
	/// string.Format throws FormatException and the exception text is logged as an error instead.
	/// </summary>
	internal static void LogFormatted(string message, params object[] args)
	{
		if (!string.IsNullOrEmpty(message))
		{
			try
			{
				LogMessage(string.Format(message, args));
			}
			catch (FormatException ex)
			{
				LogError(ex.ToString());
			}
		}
	}

	internal unsafe static void ReleasePlaylistLockHandle(he* e)
	{
		DisposePlaylistLock((playlist_lock*)e);
	}

	internal unsafe static void FreeBitArrayOne(bit_array_one* e)
	{
		DisposeBitArray((pfc.bit_array*)e);
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static TrackArrayRoot* CreateTrackArrayHandle(TrackArrayRoot* e)
	{
		// Roots an ITrack array for a native TrackArrayRoot; pair it with FreeTrackArrayHandle.
		IntPtr value = (IntPtr)GCHandle.Alloc(null);
		*(int*)e = (int)value;
		return e;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeTrackArrayHandle(TrackArrayRoot* e)
	{
		IntPtr value = new IntPtr(*(int*)e);
		GCHandle val = (GCHandle)value;
		val.Free();
		*(int*)e = 0;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static TrackArrayRoot* SetTrackArrayHandle(TrackArrayRoot* e, TouchRemote.Interfaces.ITrack[] t)
	{
		IntPtr value = new IntPtr(*(int*)e);
		GCHandle val = (GCHandle)value;
		val.Target = t;
		return e;
	}

	[SecuritySafeCritical]
	internal unsafe static TouchRemote.Interfaces.ITrack[] GetTrackArrayHandle(TrackArrayRoot* e)
	{
		IntPtr value = new IntPtr(*(int*)e);
		GCHandle val = (GCHandle)value;
		return (TouchRemote.Interfaces.ITrack[])val.Target;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static PlaylistRoot* CreatePlaylistHandle(PlaylistRoot* e)
	{
		// Roots an IPlaylist for a native PlaylistRoot; the value set through SetPlaylistHandle is
		// what GetPlaylistHandle casts back.
		IntPtr value = (IntPtr)GCHandle.Alloc(null);
		*(int*)e = (int)value;
		return e;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreePlaylistHandle(PlaylistRoot* e)
	{
		IntPtr value = new IntPtr(*(int*)e);
		GCHandle val = (GCHandle)value;
		val.Free();
		*(int*)e = 0;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static PlaylistRoot* SetPlaylistHandle(PlaylistRoot* e, TouchRemote.Interfaces.IPlaylist t)
	{
		IntPtr value = new IntPtr(*(int*)e);
		GCHandle val = (GCHandle)value;
		val.Target = t;
		return e;
	}

	[SecuritySafeCritical]
	internal unsafe static TouchRemote.Interfaces.IPlaylist GetPlaylistHandle(PlaylistRoot* e)
	{
		IntPtr value = new IntPtr(*(int*)e);
		GCHandle val = (GCHandle)value;
		return (TouchRemote.Interfaces.IPlaylist)val.Target;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static StringRoot* CreateStringHandle(StringRoot* e)
	{
		// Roots a string for a native StringRoot. The LanguageSupport helpers further down reuse
		// this slot to hold the current load-failure message.
		IntPtr value = (IntPtr)GCHandle.Alloc(null);
		*(int*)e = (int)value;
		return e;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeStringHandle(StringRoot* e)
	{
		IntPtr value = new IntPtr(*(int*)e);
		GCHandle val = (GCHandle)value;
		val.Free();
		*(int*)e = 0;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static StringRoot* SetStringHandle(StringRoot* e, string t)
	{
		IntPtr value = new IntPtr(*(int*)e);
		GCHandle val = (GCHandle)value;
		val.Target = t;
		return e;
	}

	[SecuritySafeCritical]
	internal unsafe static string GetStringHandle(StringRoot* e)
	{
		IntPtr value = new IntPtr(*(int*)e);
		GCHandle val = (GCHandle)value;
		return (string)val.Target;
	}

	/// <summary>
	/// Disposal here means emptying: InitializeAmArray sets the count to zero and shrinks the
	/// buffer to zero.
	/// </summary>
	internal unsafe static void DisposeOrderHelper(order_helper* e)
	{
		InitializeAmArray((pfc.am*)e);
	}

	[SecuritySafeCritical]
	internal unsafe static object GetObjectHandleTarget(ObjectRoot* e)
	{
		// Returns the target untyped; null if nothing was set.
		IntPtr value = new IntPtr(*(int*)e);
		GCHandle val = (GCHandle)value;
		return val.Target;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static TrackEnumerableRoot* CreateTrackEnumerableHandle(TrackEnumerableRoot* e)
	{
		// Roots an IEnumerable of ITrack; the enumerable itself is stored, and nothing is
		// enumerated or copied into a list.
		IntPtr value = (IntPtr)GCHandle.Alloc(null);
		*(int*)e = (int)value;
		return e;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeTrackEnumerableHandle(TrackEnumerableRoot* e)
	{
		IntPtr value = new IntPtr(*(int*)e);
		GCHandle val = (GCHandle)value;
		val.Free();
		*(int*)e = 0;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static TrackEnumerableRoot* SetTrackEnumerableHandle(TrackEnumerableRoot* e, IEnumerable<TouchRemote.Interfaces.ITrack> t)
	{
		IntPtr value = new IntPtr(*(int*)e);
		GCHandle val = (GCHandle)value;
		val.Target = t;
		return e;
	}

	[SecuritySafeCritical]
	internal unsafe static IEnumerable<TouchRemote.Interfaces.ITrack> GetTrackEnumerableHandle(TrackEnumerableRoot* e)
	{
		IntPtr value = new IntPtr(*(int*)e);
		GCHandle val = (GCHandle)value;
		return (IEnumerable<TouchRemote.Interfaces.ITrack>)val.Target;
	}

	internal unsafe static void DisposeStringFilename(pfc.string_filename* e)
	{
		// Empties the buffer at offset 4 of the filename object by setting its count to zero and
		// resizing it to zero.
		InitializeAnFilename((pfc.an*)e);
	}

	internal unsafe static void DisposeHwObject(pfc.hw* e)
	{
		DisposeIcObject((pfc.ic*)e);
	}

	internal unsafe static void DisposeHxObject(pfc.hx* e)
	{
		DisposeIcObject((pfc.ic*)e);
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static BitmapRoot* CreateBitmapHandle(BitmapRoot* e)
	{
		// Roots a System.Drawing.Bitmap for a native BitmapRoot. Freeing the handle does not
		// dispose the bitmap; it only stops rooting it.
		IntPtr value = (IntPtr)GCHandle.Alloc(null);
		*(int*)e = (int)value;
		return e;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeBitmapHandle(BitmapRoot* e)
	{
		IntPtr value = new IntPtr(*(int*)e);
		GCHandle val = (GCHandle)value;
		val.Free();
		*(int*)e = 0;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static BitmapRoot* SetBitmapHandle(BitmapRoot* e, Bitmap t)
	{
		IntPtr value = new IntPtr(*(int*)e);
		GCHandle val = (GCHandle)value;
		val.Target = t;
		return e;
	}

	[SecuritySafeCritical]
	internal unsafe static Bitmap GetBitmapHandle(BitmapRoot* e)
	{
		IntPtr value = new IntPtr(*(int*)e);
		GCHandle val = (GCHandle)value;
		return (Bitmap)val.Target;
	}

	internal unsafe static void DisposeAutoPlaylistClient(hl* e)
	{
		DisposeAutoplaylistClientBase((autoplaylist_client_v2*)e);
	}

	internal unsafe static void DisposeHnObject(pfc.hn* e)
	{
		DisposeHqObject((pfc.hq*)e);
	}

	internal unsafe static void DisposeHpObject(pfc.hp* e)
	{
		DisposeHqObject((pfc.hq*)e);
	}

	/// <summary>
	/// The auto-playlist client reports that it cannot be edited, ignores source changes, and
	/// writes nothing to the stream. NotifyAutoPlaylist passes the counter straight to
	/// NotifyCompletion.
	/// </summary>
	internal unsafe static void OnAutoPlaylistSourceChanged(AutoPlaylistClient* e, uint p_source_playlist)
	{
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool CanEditAutoPlaylist(AutoPlaylistClient* e)
	{
		return false;
	}

	internal unsafe static void NotifyAutoPlaylist(AutoPlaylistClient* e, NativeCounter* notify)
	{
		NotifyCompletion(notify);
	}

	internal unsafe static void WriteAutoPlaylistStream(AutoPlaylistClient* e, foobar2000_io.stream_writer* p_stream, foobar2000_io.abort_callback* p_abort)
	{
	}

	/// <summary>
	/// Disposes the auto-playlist client base, then frees the memory when bit 0 of n is set.
	/// </summary>
	internal unsafe static void* DeleteAutoPlaylistClient(hl* e, uint n)
	{
		DisposeAutoplaylistClientBase((autoplaylist_client_v2*)e);
		if ((n & 1u) != 0)
		{
			delete(e);
		}
		return e;
	}

	internal unsafe static void DisposeInitQuit(bq* e)
	{
		DisposeInitQuitBase((initquit*)e);
	}

	/// <summary>
	/// Host start-up and shutdown reach ManagedHost.Instance through these two callbacks.
	/// OnManagedInit calls OnStart and OnManagedQuit calls OnQuit.
	/// </summary>
	internal unsafe static void OnManagedInit(InitQuit* e)
	{
		foo_touchremote.ManagedHost.Instance.OnStart();
	}

	internal unsafe static void OnManagedQuit(InitQuit* e)
	{
		foo_touchremote.ManagedHost.Instance.OnQuit();
	}

	/// <summary>
	/// Same deleting-destructor convention: dispose the init/quit base, then free the memory only
	/// when bit 0 of n is set.
	/// </summary>
	internal unsafe static void* DeleteInitQuit(bq* e, uint n)
	{
		DisposeInitQuitBase((initquit*)e);
		if ((n & 1u) != 0)
		{
			delete(e);
		}
		return e;
	}

	internal unsafe static void DisposeLibraryCallback(LibraryCallback* e)
	{
		DisposeLibraryCallbackBase((library_callback*)e);
	}

	internal unsafe static void* DeleteLibraryCallback(LibraryCallback* e, uint n)
	{
		DisposeLibraryCallbackBase((library_callback*)e);
		if ((n & 1u) != 0)
		{
			delete(e);
		}
		return e;
	}

	/// <summary>
	/// Added and modified items go through AddTrack, which replaces a track whose tags changed.
	/// </summary>
	internal unsafe static void OnLibraryItemsAdded(LibraryCallback* e, NativeTrackHandle* p_data, uint p_count)
	{
		// The write scope is opened with using, so it closes even if AddTrack throws partway
		// through the batch.
		foo_touchremote.Library library = foo_touchremote.ManagedHost.Instance.MediaLibrary;
		using (library.BeginWrite())
		{
			for (uint i = 0; i < p_count; i++)
			{
				// Handles in p_data are 4 bytes apart, so item i is read at p_data + i*4. With
				// p_count 3, the loop reads offsets 0, 4 and 8.
				library.AddTrack((NativeTrackHandle*)((nint)p_data + i * 4));
			}
		}
		// Runs after the write scope has closed, so sessions are told about the change once per
		// batch. It is also sent when p_count is zero.
		TouchRemote.Core.SessionManager.DatabaseUpdated();
	}

	internal unsafe static void OnLibraryItemsModified(LibraryCallback* e, NativeTrackHandle* p_data, uint p_count)
	{
		// Modified items take the same path as added ones, so a changed track is replaced through
		// AddTrack.
		OnLibraryItemsAdded(e, p_data, p_count);
	}

	internal unsafe static void OnLibraryItemsRemoved(LibraryCallback* e, NativeTrackHandle* p_data, uint p_count)
	{
		// Each 4-byte handle is turned into a PlaybackSource with FromHandle and removed through
		// RemoveTrackCore. One DatabaseUpdated follows the whole batch.
		for (uint i = 0; i < p_count; i++)
		{
			foo_touchremote.ManagedHost.Instance.MediaLibrary.RemoveTrackCore(foo_touchremote.PlaybackSource.FromHandle((NativeTrackHandle*)((nint)p_data + i * 4)));
		}
		TouchRemote.Core.SessionManager.DatabaseUpdated();
	}

	/// <summary>
	/// The command kind is ignored: any command marks playback as running, with the given pause
	/// flag. StateUpdated is not sent from here.
	/// </summary>
	internal unsafe static void OnPlaybackCommand(PlayCallback* e, playback_control.t_track_command p_command, [MarshalAs(UnmanagedType.U1)] bool p_paused)
	{
		foo_touchremote.ManagedHost.Instance.SetCurrentState(true, p_paused);
	}

	/// <summary>
	/// The current track becomes the library's track for the new item.
	/// </summary>
	internal unsafe static void OnPlaybackNewTrack(PlayCallback* e, NativeTrackHandle* p_track)
	{
		// GetUpdatedTrack runs before SetCurrentTrack, so the current track is the refreshed one,
		// and StateUpdated is sent only after it has been set.
		foo_touchremote.ManagedHost.Instance.SetCurrentTrack(foo_touchremote.ManagedHost.Instance.GetUpdatedTrack(p_track));
		TouchRemote.Core.SessionManager.StateUpdated();
	}

	/// <summary>
	/// The stop reason is ignored: state becomes not playing and not paused, and sessions are
	/// notified.
	/// </summary>
	internal unsafe static void OnPlaybackStop(PlayCallback* e, playback_control.t_stop_reason p_reason)
	{
		foo_touchremote.ManagedHost.Instance.SetCurrentState(false, false);
		TouchRemote.Core.SessionManager.StateUpdated();
	}

	/// <summary>
	/// A seek stores the new position and notifies sessions.
	/// </summary>
	internal unsafe static void OnPlaybackSeek(PlayCallback* e, double p_time)
	{
		foo_touchremote.ManagedHost.Instance.SetCurrentPosition(p_time);
		TouchRemote.Core.SessionManager.StateUpdated();
	}

	internal unsafe static void OnPlaybackPauseChanged(PlayCallback* e, [MarshalAs(UnmanagedType.U1)] bool p_state)
	{
		foo_touchremote.ManagedHost.Instance.SetCurrentState(true, p_state);
		TouchRemote.Core.SessionManager.StateUpdated();
	}

	internal unsafe static void OnPlaybackFileInfoUpdated(PlayCallback* e, file_info* p_info)
	{
	}

	internal unsafe static void OnPlaybackDynamicInfoUpdated(PlayCallback* e, file_info* p_info)
	{
	}

	/// <summary>
	/// Regular time ticks update the position without a StateUpdated, while OnPlaybackSeek sends
	/// one.
	/// </summary>
	internal unsafe static void OnPlaybackTimeUpdated(PlayCallback* e, double p_time)
	{
		foo_touchremote.ManagedHost.Instance.SetCurrentPosition(p_time);
	}

	/// <summary>
	/// Stores the new volume exactly as the host passed it and notifies sessions.
	/// </summary>
	internal unsafe static void OnPlaybackVolumeChanged(PlayCallback* e, float p_new_val)
	{
		foo_touchremote.ManagedHost.Instance.SetCurrentVolume(p_new_val);
		TouchRemote.Core.SessionManager.StateUpdated();
	}

	/// <summary>
	/// Fixed callback mask returned to the host unchanged.
	/// </summary>
	internal unsafe static uint GetPlayCallbackFlags(PlayCallback* e)
	{
		return 831u;
	}

	/// <summary>
	/// Changes to playlists that IsIgnoredPlaylist accepts are skipped completely: no invalidation
	/// and no notification. Otherwise the cached playlist is invalidated before DatabaseUpdated, so
	/// a session that refreshes on the notification sees the new content.
	/// </summary>
	internal unsafe static void OnPlaylistItemsAdded(PlaylistCallback* e, uint p_playlist, uint p_start, pfc.ay* p_data, pfc.bit_array* p_selection)
	{
		if (!IsIgnoredPlaylist(p_playlist))
		{
			foo_touchremote.ManagedHost.Instance.InvalidatePlaylist(p_playlist);
			TouchRemote.Core.SessionManager.DatabaseUpdated();
		}
	}

	internal unsafe static void OnPlaylistItemsReordered(PlaylistCallback* e, uint p_playlist, uint* p_order, uint p_count)
	{
		if (!IsIgnoredPlaylist(p_playlist))
		{
			foo_touchremote.ManagedHost.Instance.InvalidatePlaylist(p_playlist);
			TouchRemote.Core.SessionManager.DatabaseUpdated();
		}
	}

	/// <summary>
	/// Several playlist notifications have empty bodies: removal preview, selection, item moves,
	/// display level, focus, the global change and lock state. Only the handlers with bodies affect
	/// managed state.
	/// </summary>
	internal unsafe static void OnPlaylistItemsRemoving(PlaylistCallback* e, uint p_playlist, pfc.bit_array* p_mask, uint p_old_count, uint p_new_count)
	{
	}

	internal unsafe static void OnPlaylistItemsRemoved(PlaylistCallback* e, uint p_playlist, pfc.bit_array* p_mask, uint p_old_count, uint p_new_count)
	{
		if (!IsIgnoredPlaylist(p_playlist))
		{
			foo_touchremote.ManagedHost.Instance.InvalidatePlaylist(p_playlist);
			TouchRemote.Core.SessionManager.DatabaseUpdated();
		}
	}

	internal unsafe static void OnPlaylistItemsSelectionChanged(PlaylistCallback* e, uint p_playlist, pfc.bit_array* p_affected, pfc.bit_array* p_state)
	{
	}

	internal unsafe static void OnPlaylistItemsMoved(PlaylistCallback* e, uint p_playlist, uint p_from, uint p_to)
	{
	}

	internal unsafe static void OnPlaylistDisplayLevelChanged(PlaylistCallback* e, uint p_playlist, pfc.bit_array* p_mask, playback_control.t_display_level p_level)
	{
	}

	/// <summary>
	/// Item modifications use the same ignore check and invalidation as additions and removals.
	/// </summary>
	internal unsafe static void OnPlaylistItemsModified(PlaylistCallback* e, uint p_playlist, pfc.bit_array* p_mask, pfc.gi* p_data)
	{
		if (!IsIgnoredPlaylist(p_playlist))
		{
			foo_touchremote.ManagedHost.Instance.InvalidatePlaylist(p_playlist);
			TouchRemote.Core.SessionManager.DatabaseUpdated();
		}
	}

	internal unsafe static void OnPlaylistItemFocusChanged(PlaylistCallback* e, uint p_playlist, uint p_idx)
	{
	}

	/// <summary>
	/// Only marks the current playlist as invalid; no session notification is sent.
	/// </summary>
	internal unsafe static void OnActivePlaylistChanged(PlaylistCallback* e, uint p_old, uint p_new)
	{
		foo_touchremote.ManagedHost.Instance.SetCurrentPlaylistInvalid();
	}

	/// <summary>
	/// The name is decoded by PtrToUtf8String, which scans to the terminating zero; p_name_len is
	/// not read. Ignored indices are neither added nor announced.
	/// </summary>
	internal unsafe static void OnPlaylistAdded(PlaylistCallback* e, uint p_index, sbyte* p_name, uint p_name_len)
	{
		if (!IsIgnoredPlaylist(p_index))
		{
			foo_touchremote.ManagedHost.Instance.AddPlaylist(p_index, PtrToUtf8String(p_name));
			TouchRemote.Core.SessionManager.DatabaseUpdated();
		}
	}

	/// <summary>
	/// A reorder is not checked with IsIgnoredPlaylist: every cached playlist is invalidated,
	/// because indices may have shifted.
	/// </summary>
	internal unsafe static void OnPlaylistsReordered(PlaylistCallback* e, uint* p_order, uint p_count)
	{
		foo_touchremote.ManagedHost.Instance.InvalidateAllPlaylists();
		TouchRemote.Core.SessionManager.DatabaseUpdated();
	}

	internal unsafe static void OnPlaylistSelectionPreview(PlaylistCallback* e, pfc.bit_array* p_mask, uint p_old_count, uint p_new_count)
	{
	}

	internal unsafe static void OnAllPlaylistItemsRemoved(PlaylistCallback* e, pfc.bit_array* p_mask, uint p_old_count, uint p_new_count)
	{
		foo_touchremote.ManagedHost.Instance.InvalidateAllPlaylists();
		TouchRemote.Core.SessionManager.DatabaseUpdated();
	}

	/// <summary>
	/// Renames are applied without the IsIgnoredPlaylist check used by OnPlaylistAdded, and the
	/// name is decoded up to its zero terminator.
	/// </summary>
	internal unsafe static void OnPlaylistRenamed(PlaylistCallback* e, uint p_index, sbyte* p_new_name, uint p_new_name_len)
	{
		foo_touchremote.ManagedHost.Instance.RenamePlaylist(p_index, PtrToUtf8String(p_new_name));
		TouchRemote.Core.SessionManager.DatabaseUpdated();
	}

	internal unsafe static void OnPlaylistsChanged(PlaylistCallback* e)
	{
	}

	/// <summary>
	/// Passes the new order index to ManagedHost as is and notifies sessions.
	/// </summary>
	internal unsafe static void OnPlaybackOrderChanged(PlaylistCallback* e, uint p_new_index)
	{
		foo_touchremote.ManagedHost.Instance.SetCurrentPlaybackOrder(p_new_index);
		TouchRemote.Core.SessionManager.StateUpdated();
	}

	internal unsafe static void OnPlaylistLockStateChanged(PlaylistCallback* e, uint p_playlist, [MarshalAs(UnmanagedType.U1)] bool p_locked)
	{
	}

	/// <summary>
	/// Returns a mask with every bit set.
	/// </summary>
	internal unsafe static uint GetPlaylistCallbackFlags(PlaylistCallback* e)
	{
		return uint.MaxValue;
	}

	/// <summary>
	/// The preferences-page helpers all find the managed dialog through the GCHandle root at offset
	/// 24 of the native instance. That root must hold a PreferencesPageDialog before the host calls
	/// any of them.
	/// </summary>
	internal unsafe static uint GetPreferencesPageState(PreferencesPageInstance* e)
	{
		return (uint)GetPreferencesPageHandle((PreferencesPageRoot*)((nint)e + 24)).State;
	}

	internal unsafe static WindowHandle* GetPreferencesPageWindowHandle(PreferencesPageInstance* e)
	{
		// The dialog's Handle is turned into a native window pointer via IntPtr, so the host works
		// directly with the managed dialog's window.
		return (WindowHandle*)(void*)(IntPtr)GetPreferencesPageHandle((PreferencesPageRoot*)((nint)e + 24)).Handle;
	}

	internal unsafe static void ApplyPreferencesPage(PreferencesPageInstance* e)
	{
		GetPreferencesPageHandle((PreferencesPageRoot*)((nint)e + 24)).Apply();
	}

	internal unsafe static void ResetPreferencesPage(PreferencesPageInstance* e)
	{
		GetPreferencesPageHandle((PreferencesPageRoot*)((nint)e + 24)).Reset();
	}

	/// <summary>
	/// The counter at offset 4 is incremented atomically, and the new value is returned.
	/// </summary>
	internal unsafe static int IncrementPreferencesCounter(PreferencesPageInstance* e)
	{
		return IncrementCounter((pfc.counter*)((nint)e + 4));
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static PreferencesPageRoot* CreatePreferencesPageHandle(PreferencesPageRoot* e)
	{
		// Allocates the root that links a native preferences page to its managed dialog. Later
		// calls that go through offset 24 of the instance depend on this root.
		IntPtr value = (IntPtr)GCHandle.Alloc(null);
		*(int*)e = (int)value;
		return e;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreePreferencesPageHandle(PreferencesPageRoot* e)
	{
		IntPtr value = new IntPtr(*(int*)e);
		GCHandle val = (GCHandle)value;
		val.Free();
		*(int*)e = 0;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static PreferencesPageRoot* SetPreferencesPageHandle(PreferencesPageRoot* e, foo_touchremote.PreferencesPageDialog t)
	{
		IntPtr value = new IntPtr(*(int*)e);
		GCHandle val = (GCHandle)value;
		val.Target = t;
		return e;
	}

	[SecuritySafeCritical]
	internal unsafe static foo_touchremote.PreferencesPageDialog GetPreferencesPageHandle(PreferencesPageRoot* e)
	{
		IntPtr value = new IntPtr(*(int*)e);
		GCHandle val = (GCHandle)value;
		return (foo_touchremote.PreferencesPageDialog)val.Target;
	}

	internal unsafe static void DisposeBitArray(pfc.bit_array* e)
	{
	}

	/// <summary>
	/// Bits at positions at or beyond the count stored at offset 16 are ignored silently. In range,
	/// SetBit updates the bit storage at offset 4. With a count of 8, n = 9 changes nothing, while
	/// n = 3 writes bit 3.
	/// </summary>
	internal unsafe static void SetBitTableBit(bit_array_bittable* e, uint n, [MarshalAs(UnmanagedType.U1)] bool val)
	{
		if (n < *(uint*)((nint)e + 16))
		{
			SetBit((pfc.ak*)((nint)e + 4), n, val);
		}
	}

	/// <summary>
	/// The count at offset 4 is zeroed before the buffer shrinks to zero bytes, so the count never
	/// exceeds the storage behind it.
	/// </summary>
	internal unsafe static void InitializeAmArray(pfc.am* e)
	{
		*(int*)((nint)e + 4) = 0;
		ResizeCaBuffer((pfc.ca*)e, 0u);
	}

	/// <summary>
	/// Empties the buffer at offset 4 of the filename object in the same count-then-resize order.
	/// </summary>
	internal unsafe static void InitializeAnFilename(pfc.an* e)
	{
		pfc.ao* ptr = (pfc.ao*)((nint)e + 4);
		*(int*)((nint)ptr + 4) = 0;
		ResizeCbBuffer((pfc.cb*)ptr, 0u);
	}

	internal unsafe static void InitializeAoBuffer(pfc.ao* e)
	{
		*(int*)((nint)e + 4) = 0;
		ResizeCbBuffer((pfc.cb*)e, 0u);
	}

	/// <summary>
	/// Atomic increment of the 32-bit counter at e, returning the new value; DecrementCounter is
	/// the matching decrement.
	/// </summary>
	internal unsafe static int IncrementCounter(pfc.counter* e)
	{
		return InterlockedIncrement((int*)e);
	}

	internal unsafe static int DecrementCounter(pfc.counter* e)
	{
		return InterlockedDecrement((int*)e);
	}

	/// <summary>
	/// Empties the inner buffer at offset 4 of the string object, zeroing its count before resizing
	/// it to zero.
	/// </summary>
	internal unsafe static void InitializeApString(pfc.ap* e)
	{
		pfc.aq* ptr = (pfc.aq*)((nint)e + 4);
		*(int*)((nint)ptr + 4) = 0;
		ResizeCbBuffer((pfc.cb*)ptr, 0u);
	}

	internal unsafe static void InitializeAqString(pfc.aq* e)
	{
		*(int*)((nint)e + 4) = 0;
		ResizeCbBuffer((pfc.cb*)e, 0u);
	}

	/// <summary>
	/// Copies both 32-bit words from n to e. If the first word is nonzero, it is treated as a
	/// pointer and the counter at offset 4 of that object is incremented, so e holds its own
	/// reference. Nothing held by e before is released here.
	/// </summary>
	[SpecialName]
	internal unsafe static pfc.@string* AssignStringReference(pfc.@string* e, pfc.@string* n)
	{
		*(int*)e = *(int*)n;
		pfc.string_base* ptr = (pfc.string_base*)(*(nint*)((nint)n + 4));
		*(int*)((nint)e + 4) = (int)ptr;
		uint num = *(uint*)e;
		if (num != 0)
		{
			int item = InterlockedIncrement((int*)(num + 4));
		}
		return e;
	}

	/// <summary>
	/// Both I/O exception types are torn down through the std.exception destructor import.
	/// </summary>
	internal unsafe static void DisposeExceptionIo(foobar2000_io.exception_io* e)
	{
		DisposeStdException((std.exception*)e);
	}

	internal unsafe static void DisposeExceptionIoData(foobar2000_io.exception_io_data* e)
	{
		DisposeStdException((std.exception*)e);
	}

	internal unsafe static void InitializeAwBuffer(pfc.aw* e)
	{
		*(int*)((nint)e + 4) = 0;
		ResizeCbBuffer((pfc.cb*)e, 0u);
	}

	internal unsafe static void DisposePlayableLocation(playable_location* e)
	{
	}

	internal unsafe static void DisposeBaHandle(ba* e)
	{
		ResetBbBuffers((bb*)e);
	}

	/// <summary>
	/// ResizeArrayOfHandles to zero releases every held track handle first; ReserveArrayOfHandles
	/// then shrinks the storage. Reversing the order would drop storage that still holds
	/// references.
	/// </summary>
	internal unsafe static void ResetBbBuffers(bb* e)
	{
		pfc.be* ptr = (pfc.be*)((nint)e + 4);
		ResizeArrayOfHandles((pfc.cg*)ptr, 0u);
		ReserveArrayOfHandles((pfc.cg*)ptr, 0u);
	}

	internal unsafe static void ResetBcBuffers(pfc.bc* e)
	{
		pfc.be* ptr = (pfc.be*)((nint)e + 4);
		ResizeArrayOfHandles((pfc.cg*)ptr, 0u);
		ReserveArrayOfHandles((pfc.cg*)ptr, 0u);
	}

	internal unsafe static void ResetBdBuffers(pfc.bd* e)
	{
		pfc.be* ptr = (pfc.be*)((nint)e + 4);
		ResizeArrayOfHandles((pfc.cg*)ptr, 0u);
		ReserveArrayOfHandles((pfc.cg*)ptr, 0u);
	}

	internal unsafe static void DisposeBitArrayTrue(bit_array_true* e)
	{
	}

	internal unsafe static void DisposeBitArrayFalse(bit_array_false* e)
	{
	}

	/// <summary>
	/// Empties the bit storage at offset 4, zeroing its count before resizing the buffer to zero.
	/// </summary>
	internal unsafe static void ResetBitArrayTable(bit_array_bittable* e)
	{
		pfc.ak* ptr = (pfc.ak*)((nint)e + 4);
		*(int*)((nint)ptr + 4) = 0;
		ResizeBzBuffer((pfc.bz*)ptr, 0u);
	}

	/// <summary>
	/// Each call adds one cleanup function to the managed exit list through _atexit_m, so calling
	/// it twice registers the same function twice.
	/// </summary>
	internal unsafe static void RegisterAtExitCallbackA()
	{
		_atexit_m(&CleanupStaticsA);
	}

	internal unsafe static void RegisterAtExitCallbackB()
	{
		_atexit_m(&CleanupStaticsB);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsManagedHostActive()
	{
		return managedHostActive;
	}

	/// <summary>
	/// Returns a fixed version number to the host.
	/// </summary>
	internal unsafe static uint GetClientVersion(f.foobar2000_client_impl* e)
	{
		return 77u;
	}

	/// <summary>
	/// Hands the host the head of this module's service factory list.
	/// </summary>
	internal unsafe static service_factory_base* GetServiceFactory(f.foobar2000_client_impl* e)
	{
		return serviceFactoryHead;
	}

	internal unsafe static void WriteConfigStream(f.foobar2000_client_impl* e, foobar2000_io.stream_writer* p_stream, foobar2000_io.abort_callback* p_abort)
	{
		WriteConfiguration(p_stream, p_abort);
	}

	internal unsafe static void ReadConfigStream(f.foobar2000_client_impl* e, foobar2000_io.stream_reader* p_stream, foobar2000_io.abort_callback* p_abort)
	{
		ReadConfiguration(p_stream, p_abort);
	}

	/// <summary>
	/// managedHostStarted latches: once any call passes true it stays true, while managedHostActive
	/// follows every call. A call with true and then one with false leaves started true and active
	/// false.
	/// </summary>
	internal unsafe static void SetManagedFlag(f.foobar2000_client_impl* e, [MarshalAs(UnmanagedType.U1)] bool val)
	{
		if (val)
		{
			managedHostStarted = true;
		}
		managedHostActive = val;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsFeatureEnabled(f.foobar2000_client_impl* e)
	{
		return false;
	}

	internal static void RunStartupHook()
	{
	}

	/// <summary>
	/// Adds only the unhandled-exception logger, without the assembly-resolve hook that
	/// RegisterManagedEventHandlers also installs.
	/// </summary>
	internal static void InitCLR()
	{
		AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
	}

	/// <summary>
	/// The value at offset 8 is the current allocation and offset 4 is the used size. Growing
	/// resizes the storage first and then sets the size; shrinking sets the size first and then
	/// resizes, so at no point is the size larger than the storage. With an allocation of 16,
	/// p_size 20 resizes to 20 and then records 20.
	/// </summary>
	internal unsafe static void ResizeByteBuffer(pfc.ao* e, uint p_size)
	{
		if (p_size > *(uint*)((nint)e + 8))
		{
			ResizeCbBuffer((pfc.cb*)e, p_size);
			*(int*)((nint)e + 4) = (int)p_size;
		}
		else
		{
			*(int*)((nint)e + 4) = (int)p_size;
			ResizeCbBuffer((pfc.cb*)e, p_size);
		}
	}

	/// <summary>
	/// Writes zero into the handle slot without releasing whatever it held.
	/// </summary>
	internal unsafe static NativeTrackHandle* ClearNativeTrackHandle(NativeTrackHandle* e)
	{
		*(int*)e = 0;
		return e;
	}

	internal unsafe static uint GetByteBufferCapacity(pfc.bd* e)
	{
		return *(uint*)((nint)e + 8);
	}

	/// <summary>
	/// Same ordering rule as ResizeByteBuffer, but the used size p_size and the allocation
	/// p_size_total are given separately. The allocation is compared against the value at offset 8.
	/// </summary>
	internal unsafe static void ResizeBuffer(pfc.bz* e, uint p_size, uint p_size_total)
	{
		if (p_size_total > *(uint*)((nint)e + 8))
		{
			ResizeBzBuffer(e, p_size_total);
			*(int*)((nint)e + 4) = (int)p_size;
		}
		else
		{
			*(int*)((nint)e + 4) = (int)p_size;
			ResizeBzBuffer(e, p_size_total);
		}
	}

	/// <summary>
	/// Applies slack in both directions. With the current value at offset 8 below s, it grows to s
	/// + 16; with it above s + 32, it shrinks to exactly s; in between nothing changes. For
	/// example, 10 with s = 20 grows to 36, 100 with s = 50 shrinks to 50, and 60 with s = 50 stays
	/// 60.
	/// </summary>
	internal unsafe static void ReserveFilenameBuffer(pfc.an* e, uint s)
	{
		uint num = *(uint*)((nint)e + 8);
		if (num < s)
		{
			uint num2 = s + 16;
			if (num2 > *(uint*)((nint)e + 12))
			{
				ResizeCbBuffer((pfc.cb*)((nint)e + 4), num2);
				*(int*)((nint)e + 8) = (int)num2;
			}
			else
			{
				*(int*)((nint)e + 8) = (int)num2;
				ResizeCbBuffer((pfc.cb*)((nint)e + 4), num2);
			}
		}
		else if (num > s + 32)
		{
			ResizeByteBuffer((pfc.ao*)((nint)e + 4), s);
		}
	}

	internal unsafe static metadb_handle* GetItemHandle(NativeTrackHandle* e)
	{
		return *(metadb_handle**)e;
	}

	/// <summary>
	/// The count at offset 4 and the base pointer at offset 0 describe an array of 4-byte track
	/// handles. Growing zeroes each new slot and raises the count one step at a time. Shrinking
	/// releases the tail handles and then stores the smaller count. With count 3 and p_size 5,
	/// slots 3 and 4 are zeroed; with count 5 and p_size 2, three handles are released from offset
	/// 8.
	/// </summary>
	internal unsafe static void ResizeArrayOfHandles(pfc.cg* e, uint p_size)
	{
		uint num = *(uint*)((nint)e + 4);
		if (p_size > num)
		{
			do
			{
				NativeTrackHandle* ptr = (NativeTrackHandle*)(*(int*)((nint)e + 4) * 4 + *(nint*)e);
				if (ptr != null)
				{
					*(int*)ptr = 0;
				}
				(*(int*)((nint)e + 4))++;
			}
			while (*(uint*)((nint)e + 4) < p_size);
		}
		else if (p_size < num)
		{
			ReleaseItems((NativeTrackHandle*)((int)(p_size * 4) + *(nint*)e), num - p_size);
			*(int*)((nint)e + 4) = (int)p_size;
		}
	}

	/// <summary>
	/// Bits are packed eight per byte, lowest bit first. For idx = 10, the byte is 10 &gt;&gt; 3 =
	/// 1 and the mask is 1 &lt;&lt; (10 &amp; 7) = 0x04; true ORs the mask in and false clears it.
	/// There is no bounds check here, which is why SetBitTableBit checks first.
	/// </summary>
	internal unsafe static void SetBit(pfc.ak* p_array, uint idx, [MarshalAs(UnmanagedType.U1)] bool val)
	{
		sbyte* ptr = (sbyte*)((idx >> 3) + *(nint*)p_array);
		int num;
		byte b = (byte)(1u << ((int)idx & 7));
		num = ((!val) ? (~b & *ptr) : (b | *ptr));
		*ptr = (sbyte)num;
	}

	/// <summary>
	/// Releases p_count consecutive 4-byte handles starting at p_items. With a count of zero,
	/// nothing is touched.
	/// </summary>
	internal unsafe static void ReleaseItems(NativeTrackHandle* p_items, uint p_count)
	{
		NativeTrackHandle* ptr = p_items;
		uint num = p_count;
		if (p_count != 0)
		{
			do
			{
				ReleaseItem(ptr);
				ptr = (NativeTrackHandle*)((nint)ptr + 4);
			}
			while (--num != 0);
		}
	}

	internal unsafe static pfc.cs* InitializeCsObject(pfc.cs* e)
	{
		*(int*)e = 0;
		return e;
	}

	/// <summary>
	/// Post-order teardown: the children linked at offsets 28 and 32 are destroyed before the node
	/// itself is freed, so no freed node is read again. Recursion depth equals the tree height, and
	/// an empty slot ends the recursion.
	/// </summary>
	internal unsafe static void DestroyTree(pfc.ct* node)
	{
		int num = ((*(nint*)node != 0) ? 1 : 0);
		if ((byte)num != 0)
		{
			DestroyTree((pfc.ct*)(*(uint*)node + 28u));
			DestroyTree((pfc.ct*)(*(uint*)node + 32u));
			FreeTreeNode(*(nint*)node);
		}
	}

	internal unsafe static void DisposeNativeBuffer(NativeBuffer* e)
	{
		ReleaseNativeBuffer(*(nint*)e);
	}

	/// <summary>
	/// Allocates 28 bytes and constructs the object in place. If InitializeCoObject throws, flag
	/// stays false and the finally block frees the raw memory before the exception moves on. If the
	/// allocation returns null, null is attached. AttachCoObject runs in both non-throwing cases.
	/// </summary>
	internal unsafe static void AssignNewObject(pfc.cc* e)
	{
		pfc.co* val = (pfc.co*)@new(28u);
		pfc.co* ptr = null;
		bool flag = false;
		try
		{
			if (val != null)
			{
				ptr = InitializeCoObject(val);
				flag = true;
			}
			else
			{
				ptr = null;
				flag = true;
			}
		}
		finally
		{
			if (!flag)
			{
				delete(val);
			}
		}
		AttachCoObject(e, ptr);
	}

	/// <summary>
	/// Appends exactly strlen(src) bytes, so src must be NUL-terminated; the result is the same
	/// string object.
	/// </summary>
	internal unsafe static pfc.ap* AppendCString(pfc.ap* str, sbyte* src)
	{
		AppendStringBytes(str, src, (uint)strlen(src));
		return str;
	}

	internal unsafe static void DisposeAbortCallbackDummy(foobar2000_io.abort_callback_dummy* e)
	{
	}

	internal unsafe static sbyte* GetStringPointer(pfc.ap* e)
	{
		return GetStringData(e);
	}

	/// <summary>
	/// Zeroes the three 32-bit words at offsets 0, 4 and 8, giving an empty object with no storage.
	/// </summary>
	internal unsafe static pfc.ar* InitializeArObject(pfc.ar* e)
	{
		*(int*)e = 0;
		*(int*)((nint)e + 4) = 0;
		*(int*)((nint)e + 8) = 0;
		return e;
	}

	internal unsafe static pfc.aq* InitializeAqWrapper(pfc.aq* e)
	{
		InitializeArObject((pfc.ar*)e);
		return e;
	}

	internal unsafe static pfc.string_base* AssignCString(pfc.string_base* e, sbyte* src)
	{
		SetString(e, src);
		return e;
	}

	/// <summary>
	/// Assigns the bytes of a NUL-terminated C string to the filename object, with the length taken
	/// from strlen.
	/// </summary>
	internal unsafe static pfc.an* AssignFilenameCString(pfc.an* e, sbyte* src)
	{
		SetFilenameBytes(e, src, (uint)strlen(src));
		return e;
	}

	[SpecialName]
	internal unsafe static NativeBuffer* AssignNativeBuffer(NativeBuffer* e, NativeBuffer* p_source)
	{
		AttachNativeBuffer(e, *(nint*)p_source);
		return e;
	}

	/// <summary>
	/// The reference count is at offset 8. When the atomic decrement reaches zero, the object is
	/// disposed and then freed; otherwise it stays alive. With a count of 2, the call returns 1 and
	/// frees nothing. The new count is returned in both cases.
	/// </summary>
	internal unsafe static int ReleaseIyReference(iy* e)
	{
		int num = InterlockedDecrement((int*)((nint)e + 8));
		if (num == 0)
		{
			iy* ptr = e;
			if (e != null)
			{
				DisposeMainThreadReleaseObject((c.main_thread_callback_release_object*)e);
				delete(e);
			}
		}
		return num;
	}

	internal unsafe static int AddRefIyReference(iy* e)
	{
		return InterlockedIncrement((int*)((nint)e + 8));
	}

	/// <summary>
	/// Passes the word at offset 4 to ReleaseMainThreadCallback.
	/// </summary>
	internal unsafe static void DisposeMainThreadReleaseObject(c.main_thread_callback_release_object* e)
	{
		ReleaseMainThreadCallback(*(int*)((nint)e + 4));
	}

	/// <summary>
	/// Fills the first word of e with the acquired manager pointer, which GetCmManager reads back.
	/// </summary>
	internal unsafe static cm* InitializeCmManager(cm* e)
	{
		AcquireMainThreadCallbackManager((main_thread_callback_manager**)e);
		return e;
	}

	internal unsafe static cn* GetCmManager(cm* e)
	{
		return *(cn**)e;
	}

	internal unsafe static void DestroyMainThreadCallbackBase(main_thread_callback* e)
	{
	}

	internal unsafe static void DisposeIzObject(pfc.iz* e)
	{
		DisposeJdObject((pfc.jd*)e);
	}

	/// <summary>
	/// Releases the held reference only when the stored pointer is nonzero, so an empty slot is a
	/// no-op.
	/// </summary>
	internal unsafe static void DisposeJeObject(pfc.je* e)
	{
		uint num = *(uint*)e;
		if (num != 0)
		{
			ReleaseReference((pfc.refcounted_object_root*)num);
		}
	}

	/// <summary>
	/// FindNeighborNode with direction false walks to the in-order predecessor of e, and with true
	/// to the successor. It returns null when no such node exists.
	/// </summary>
	internal unsafe static pfc.jg* GetFirstJfNode(pfc.jf* e)
	{
		return (pfc.jg*)FindNeighborNode(e, direction: false);
	}

	internal unsafe static pfc.jg* GetLastJfNode(pfc.jf* e)
	{
		return (pfc.jg*)FindNeighborNode(e, direction: true);
	}

	internal unsafe static pfc.jg* GetNullJgNode(pfc.jg* e)
	{
		return null;
	}

	internal unsafe static pfc.jg* GetNullJgNodeAlt(pfc.jg* e)
	{
		return null;
	}

	internal unsafe static void DisposeJgNode(pfc.jg* e)
	{
	}

	/// <summary>
	/// Post-order teardown of a reference-counted tree: both child slots at offsets 28 and 32 are
	/// processed before DisposeJfNode releases the node's own links.
	/// </summary>
	internal unsafe static void DestroyJeTree(pfc.je* node)
	{
		int num = ((*(nint*)node != 0) ? 1 : 0);
		if ((byte)num != 0)
		{
			DestroyJeTree((pfc.je*)(*(uint*)node + 28u));
			DestroyJeTree((pfc.je*)(*(uint*)node + 32u));
			DisposeJfNode((pfc.jf*)(*(nint*)node));
		}
	}

	/// <summary>
	/// The slot is cleared before the reference is released, so it never points at an object that
	/// the release may already have freed.
	/// </summary>
	internal unsafe static void ReleaseJeNode(pfc.je* e)
	{
		pfc.jf* ptr = *(pfc.jf**)e;
		*(int*)e = 0;
		if (ptr != null)
		{
			ReleaseReference((pfc.refcounted_object_root*)ptr);
		}
	}

	/// <summary>
	/// With a child on the requested side, the answer is the farthest node on the opposite side of
	/// that child. Without one, the walk climbs parent links at offset 36 until it leaves a subtree
	/// from the side opposite direction. For the successor (direction true), that is the first
	/// parent reached from its left child at offset 28.
	/// </summary>
	internal unsafe static pfc.jf* FindNeighborNode(pfc.jf* e, [MarshalAs(UnmanagedType.U1)] bool direction)
	{
		pfc.jf* ptr = e;
		pfc.jf* ptr2;
		ptr2 = GetChildNode(e, direction);
		if (ptr2 != null)
		{
			byte b = (byte)((!direction) ? 1u : 0u);
			return GetExtremeNode(ptr2, b != 0);
		}
		ptr2 = *(pfc.jf**)((nint)e + 36);
		while (ptr2 != null)
		{
			// Checks whether ptr is the right child (offset 32) of its parent. The parent is the
			// answer when that fact differs from direction.
			if (((nint)ptr == *(nint*)((nint)ptr2 + 32)) != direction)
			{
				return ptr2;
			}
			ptr = ptr2;
			ptr2 = *(pfc.jf**)((nint)ptr2 + 36);
		}
		return null;
	}

	/// <summary>
	/// Releases both child references, then zeroes the parent link at offset 36 and the word at
	/// offset 40, so the node no longer takes part in the tree.
	/// </summary>
	internal unsafe static void DisposeJfNode(pfc.jf* e)
	{
		ReleaseJeNode((pfc.je*)((nint)e + 28));
		ReleaseJeNode((pfc.je*)((nint)e + 32));
		*(int*)((nint)e + 36) = 0;
		*(int*)((nint)e + 40) = 0;
	}

	/// <summary>
	/// false selects the left child at offset 28 and true the right child at offset 32. The other
	/// tree helpers depend on this mapping.
	/// </summary>
	internal unsafe static pfc.jf* GetChildNode(pfc.jf* e, [MarshalAs(UnmanagedType.U1)] bool which)
	{
		return which ? ((pfc.jf*)(*(nint*)((nint)e + 32))) : ((pfc.jf*)(*(nint*)((nint)e + 28)));
	}

	/// <summary>
	/// Follows children on one side until none is left and returns the last node reached; a node
	/// with no child on that side is returned itself.
	/// </summary>
	internal unsafe static pfc.jf* GetExtremeNode(pfc.jf* e, [MarshalAs(UnmanagedType.U1)] bool direction)
	{
		pfc.jf* ptr = e;
		pfc.jf* ptr2;
		ptr2 = GetChildNode(e, direction);
		if (ptr2 != null)
		{
			do
			{
				ptr = ptr2;
				ptr2 = GetChildNode(ptr2, direction);
			}
			while (ptr2 != null);
		}
		return ptr;
	}

	/// <summary>
	/// The new pointer is stored and its counter at offset 4 is incremented before the old one is
	/// released. Assigning the same node that the slot already holds therefore raises its count
	/// before lowering it, and the node is not freed in the middle.
	/// </summary>
	internal unsafe static void SetJeRootNode(pfc.je* e, pfc.jf* p_ptr)
	{
		pfc.jf* ptr = *(pfc.jf**)e;
		*(int*)e = (int)p_ptr;
		if (p_ptr != null)
		{
			int item = InterlockedIncrement((int*)((nint)p_ptr + 4));
		}
		if (ptr != null)
		{
			ReleaseReference((pfc.refcounted_object_root*)ptr);
		}
	}

	/// <summary>
	/// Binary search from the root. A positive comparison means the node's key is larger, so the
	/// search goes left to offset 28; a negative one goes right to offset 32; zero returns the
	/// storage at offset 8. An empty tree or a missing key gives null.
	/// </summary>
	internal unsafe static pfc.iz.t_storage* FindStorageItem(pfc.jd* e, pfc.iz.jb* p_item)
	{
		pfc.jf* ptr = *(pfc.jf**)e;
		while (ptr != null)
		{
			int num = CompareStorageKeys((pfc.iz.t_storage*)((nint)ptr + 8), p_item);
			if (num > 0)
			{
				ptr = *(pfc.jf**)((nint)ptr + 28);
			}
			else
			{
				if (num >= 0)
				{
					return (pfc.iz.t_storage*)((nint)ptr + 8);
				}
				ptr = *(pfc.jf**)((nint)ptr + 32);
			}
		}
		return null;
	}

	/// <summary>
	/// Compares 16 bytes at p_item1 with the 16 bytes that p_item2's first word points to, using
	/// memcmp. The order is bytewise, so the first differing byte decides the result.
	/// </summary>
	internal unsafe static int CompareStorageKeys(pfc.iz.t_storage* p_item1, pfc.iz.jb* p_item2)
	{
		uint* ptr = (uint*)(*(nint*)p_item2);
		return memcmp(p_item1, ptr, 16u);
	}

	/// <summary>
	/// Balance above 1 means the right side is too tall. If the right child leans left, it is first
	/// rotated right, turning the case into a single left rotation. The mirror case below -1
	/// rotates the left child left before rotating right. Values from -1 to 1 leave the tree as it
	/// is.
	/// </summary>
	internal unsafe static void RebalanceNode(pfc.je* p_node)
	{
		int num = GetBalance(p_node);
		if (num > 1)
		{
			if (GetBalance((pfc.je*)(*(uint*)p_node + 32u)) < 0)
			{
				RotateRight((pfc.je*)(*(uint*)p_node + 32u));
			}
			RotateLeft(p_node);
		}
		else if (num < -1)
		{
			if (GetBalance((pfc.je*)(*(uint*)p_node + 28u)) > 0)
			{
				RotateLeft((pfc.je*)(*(uint*)p_node + 28u));
			}
			RotateRight(p_node);
		}
	}

	/// <summary>
	/// The child slot is set through SetJeRootNode, so reference counts stay correct, and the
	/// child's parent link at offset 36 is then pointed back at e. A null child clears the slot and
	/// sets no parent.
	/// </summary>
	internal unsafe static void SetChildNode(pfc.jf* e, [MarshalAs(UnmanagedType.U1)] bool which, pfc.jf* ptr)
	{
		nint ptr2 = (nint)((!which) ? ((pfc.jf**)((nint)e + 28)) : ((pfc.jf**)((nint)e + 32)));
		SetJeRootNode((pfc.je*)ptr2, ptr);
		if (ptr != null)
		{
			*(nint*)((nint)ptr + 36) = (nint)e;
		}
	}

	/// <summary>
	/// Same 16-byte memcmp as CompareStorageKeys, for the other key wrapper type.
	/// </summary>
	internal unsafe static int CompareStorageKeysAlt(pfc.iz.t_storage* p_item1, pfc.iz.ja* p_item2)
	{
		uint* ptr = (uint*)(*(nint*)p_item2);
		return memcmp(p_item1, ptr, 16u);
	}

	/// <summary>
	/// When the values are equal, the second is returned, which is the same value.
	/// </summary>
	internal unsafe static uint MaxOfUints(uint* item1, uint* item2)
	{
		uint num = *item1;
		uint num2 = *item2;
		return (num > num2) ? num : num2;
	}

	/// <summary>
	/// Capacity grows from the value at offset 8, with zero treated as 1, by repeated GrowCapacity
	/// calls until it reaches p_size. ResizeBuffer then sets the used size to p_size over that
	/// capacity. With offset 8 at zero and p_size 0, this becomes ResizeBuffer(0, 1).
	/// </summary>
	internal unsafe static void ReserveBlBuffer(pfc.bl* e, uint p_size)
	{
		uint num = *(uint*)((nint)e + 8);
		if (num == 0)
		{
			num = 1u;
		}
		if (num < p_size)
		{
			do
			{
				num = GrowCapacity(num, 1u);
			}
			while (num < p_size);
		}
		ResizeBuffer((pfc.bz*)e, p_size, num);
	}

	internal unsafe static void DisposeBkObject(pfc.bk* e)
	{
		ClearBlObject((pfc.bl*)e);
	}

	internal unsafe static pfc.bl* InitializeBlObject(pfc.bl* e)
	{
		*(int*)e = 0;
		*(int*)((nint)e + 4) = 0;
		*(int*)((nint)e + 8) = 0;
		return e;
	}

	/// <summary>
	/// Sets both the used size and the allocation to zero.
	/// </summary>
	internal unsafe static void ClearBlObject(pfc.bl* e)
	{
		ResizeBuffer((pfc.bz*)e, 0u, 0u);
	}

	internal unsafe static pfc.bk* InitializeBkObject(pfc.bk* e)
	{
		InitializeBlObject((pfc.bl*)e);
		return e;
	}

	internal unsafe static void DisposeJjObject(jj* e)
	{
		DisposeJjTarget(*(nint*)e);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool TryGetNextJj(jk* e, jj* p_out)
	{
		uint num = *(uint*)e;
		uint num2 = num;
		*(int*)e = (int)num + 1;
		return GetJjItem(p_out, *(int*)((nint)e + 4), num2);
	}

	internal unsafe static cf* GetCfHandle(NativeTrackHandle* e)
	{
		return *(cf**)e;
	}

	internal unsafe static gt* InitializeGtObject(gt* e)
	{
		AcquirePlaybackControl((playback_control**)e);
		return e;
	}

	internal unsafe static gu* GetGuHandle(gt* e)
	{
		return *(gu**)e;
	}

	/// <summary>
	/// Returns the address of slot n in the 4-byte handle array whose base is stored at offset 4;
	/// no bounds check is made.
	/// </summary>
	internal unsafe static NativeTrackHandle* GetItemAt(pfc.bd* e, uint n)
	{
		return (NativeTrackHandle*)(*(int*)((nint)e + 4) + (int)(n * 4));
	}

	internal unsafe static void NotifyCompletion(NativeCounter* e)
	{
		InvokeCompletionNotify(*(int*)e);
	}

	internal unsafe static cj* GetCjHandle(ci* e)
	{
		return *(cj**)e;
	}

	internal unsafe static ci* InitializeCiObject(ci* e)
	{
		AcquirePlaylistManager((playlist_manager**)e);
		return e;
	}

	internal unsafe static void DisposeAxObject(pfc.ax* e)
	{
	}

	/// <summary>
	/// Copies the location into the handle at offset 4 and returns false. FindItemCallback returns
	/// true while it has no match and false on a match.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool RetrieveItemCallback(g.enum_items_callback_retrieve_item* e, uint p_index, NativeTrackHandle* p_location, [MarshalAs(UnmanagedType.U1)] bool b_selected)
	{
		AssignNativeTrackHandle((NativeTrackHandle*)((nint)e + 4), p_location);
		return false;
	}

	internal unsafe static void DisposeRetrieveItemCallback(g.enum_items_callback_retrieve_item* e)
	{
		ReleaseEnumTarget(*(int*)((nint)e + 4));
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool FindItemCallback(g.enum_items_callback_find_item* e, uint p_index, NativeTrackHandle* p_location, [MarshalAs(UnmanagedType.U1)] bool b_selected)
	{
		// Matches by comparing the stored handle pointer values, not track contents. On a match
		// the index is written to offset 8 and false is returned; otherwise true is returned.
		if ((byte)((*(nint*)p_location == *(nint*)((nint)e + 4)) ? 1u : 0u) != 0)
		{
			*(int*)((nint)e + 8) = (int)p_index;
			return false;
		}
		return true;
	}

	internal unsafe static void DisposeFindItemCallback(g.enum_items_callback_find_item* e)
	{
		ReleaseEnumTarget(*(int*)((nint)e + 4));
	}

	/// <summary>
	/// Passes uint.MaxValue as the length to HasFileInfoNameLength.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool HasFileInfoName(file_info* e, sbyte* p_name)
	{
		return HasFileInfoNameLength(e, p_name, uint.MaxValue);
	}

	internal unsafe static ck* InitializeCkObject(ck* e)
	{
		AcquireTitleformatCompiler((titleformat_compiler**)e);
		return e;
	}

	internal unsafe static cl* GetClHandle(ck* e)
	{
		return *(cl**)e;
	}

	internal unsafe static void DisposeNativeFlag(NativeFlag* e)
	{
		ReleaseNativeFlag(*(int*)e);
	}

	internal unsafe static NativeFlag* InitializeNativeFlag(NativeFlag* e)
	{
		*(int*)e = 0;
		return e;
	}

	internal unsafe static void DisposeJqObject(jq* e)
	{
		DisposeJqTarget(*(nint*)e);
	}

	/// <summary>
	/// The seed is the timestamp cut to 32 bits XOR the item count, so two shuffles of different
	/// sizes in the same tick still seed differently. The whole range 0 to p_num is then shuffled.
	/// </summary>
	internal unsafe static void ShuffleSortCallback(pfc.sort_callback* p_callback, uint p_num)
	{
		srand((uint)GetCurrentTimeStamp() ^ p_num);
		ShuffleRange(p_callback, 0u, p_num);
	}

	/// <summary>
	/// Empties the array at offset 8 of the stabilizer, zeroing its count before resizing it to
	/// zero.
	/// </summary>
	internal unsafe static void InitializeSortStabilizer(pfc.sort_callback_stabilizer* e)
	{
		pfc.am* ptr = (pfc.am*)((nint)e + 8);
		*(int*)((nint)ptr + 4) = 0;
		ResizeCaBuffer((pfc.ca*)ptr, 0u);
	}

	internal unsafe static void DisposeKaKb(pfc.ka.kb* e)
	{
	}

	/// <summary>
	/// The first 1024 bytes live inline, with their count at offset 1024, and any excess goes to a
	/// buffer at offset 1028. For p_size 1500 with an inline count of 600, bytes 600 to 1023 are
	/// zeroed (424 bytes), the inline count becomes 1024, and the overflow holds 476. For sizes up
	/// to 1024, the inline part is resized and the overflow is emptied.
	/// </summary>
	internal unsafe static void ReserveJyJzBuffer(pfc.jy.jz* e, uint p_size)
	{
		if (p_size > 1024)
		{
			uint num = *(uint*)((nint)e + 1024);
			if (1024u > num)
			{
				ClearBytes((byte*)(num + (long)(nint)e), 1024 - num);
				*(int*)((nint)e + 1024) = 1024;
			}
			else if (1024u < num)
			{
				*(int*)((nint)e + 1024) = 1024;
			}
			uint num2 = p_size - 1024;
			nint num3 = (nint)((nint)e + 1028);
			// Same grow-then-record or record-then-shrink order as ResizeByteBuffer, applied to
			// the overflow buffer.
			if (num2 > *(uint*)(num3 + 8))
			{
				ResizeBzBuffer((pfc.bz*)num3, num2);
				*(int*)(num3 + 4) = (int)num2;
			}
			else
			{
				*(int*)(num3 + 4) = (int)num2;
				ResizeBzBuffer((pfc.bz*)num3, num2);
			}
		}
		else
		{
			ResizeKbBuffer((pfc.ka.kb*)e, p_size);
			nint num4 = (nint)((nint)e + 1028);
			*(int*)(num4 + 4) = 0;
			ResizeBzBuffer((pfc.bz*)num4, 0u);
		}
	}

	/// <summary>
	/// Returns the index just after the last backslash, slash, vertical bar or colon (ASCII 92, 47,
	/// 124, 58), or 0 if none is present. For "C:\dir\file.mp3", the last backslash is at 6, so 7
	/// is returned. For an empty string, the start index wraps to uint.MaxValue and the loop ends
	/// at once.
	/// </summary>
	internal unsafe static uint FindPathSeparator(sbyte* ptr)
	{
		sbyte* ptr2 = ptr;
		if (*ptr != 0)
		{
			do
			{
				ptr2++;
			}
			while (*ptr2 != 0);
		}
		uint num = (uint)((int)ptr2 - (int)ptr - 1);
		while (num != uint.MaxValue)
		{
			uint num2 = *((byte*)((int)num + (nint)ptr));
			if (num2 == 92 || num2 == 47 || num2 == 124 || num2 == 58)
			{
				return num + 1;
			}
			num--;
		}
		return 0u;
	}

	/// <summary>
	/// Returns false only when the vcclrit reason is uint.MaxValue and the dllmain reason is 0 or
	/// 1; every other combination counts as unloading.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsNativeRuntimeUnloading()
	{
		if (__native_dllmain_reason == uint.MaxValue)
		{
			return true;
		}
		if (__native_vcclrit_reason != uint.MaxValue)
		{
			return true;
		}
		return __native_dllmain_reason != 1 && __native_dllmain_reason != 0;
	}

	/// <summary>
	/// Wraps both the failure that stopped the load and the exception raised while cleaning up
	/// after it, so neither is lost.
	/// </summary>
	internal static void ThrowNestedLoadException(Exception innerException, Exception nestedException)
	{
		throw new b.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
	}

	internal static void ThrowModuleLoadException(string errorMessage)
	{
		throw new b.ModuleLoadException(errorMessage);
	}

	internal static void ThrowModuleLoadException(string errorMessage, Exception innerException)
	{
		throw new b.ModuleLoadException(errorMessage, innerException);
	}

	internal static void RegisterUninitializer(EventHandler handler)
	{
		b.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
	}

	/// <summary>
	/// Reads the GUID as a 32-bit field, two 16-bit fields and eight single bytes at offsets 0, 4,
	/// 6 and 8 to 15, in native byte order. The System.Guid constructor takes the same parts.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static Guid ToSystemGuid(_GUID* guid)
	{
		Guid result = new Guid((uint)(*(int*)guid), *(ushort*)((nint)guid + 4), *(ushort*)((nint)guid + 6), *(byte*)((nint)guid + 8), *(byte*)((nint)guid + 9), *(byte*)((nint)guid + 10), *(byte*)((nint)guid + 11), *(byte*)((nint)guid + 12), *(byte*)((nint)guid + 13), *(byte*)((nint)guid + 14), *(byte*)((nint)guid + 15));
		return result;
	}

	/// <summary>
	/// The cookie is not read, and 0 is returned.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static int KeepAliveCookie(void* cookie)
	{
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	/// <summary>
	/// True when per-process setup is present but not done, or when native setup is present, not
	/// done, and the startup state is still uninitialized.
	/// </summary>
	[SecuritySafeCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool ShouldRunNativeExit()
	{
		if (HasPerProcessInitialization() && !perProcessInitialized || HasNativeInitialization() && !nativeInitialized && __native_startup_state == __enative_startup_state.__uninitialized)
		{
			return true;
		}
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsNativeStartupDone()
	{
		return nativeStartupDone;
	}

	internal static void ClearUnloadRequested()
	{
		unloadRequested = 0;
	}

	internal static void ClearExitFlag()
	{
		unloadInProgress = 0;
	}

	internal static void ClearLoadPending()
	{
		loadPending = false;
	}

	internal static void ResetPrimaryProgress()
	{
		primaryProgress = (b.Progress.State)0;
	}

	internal static void ResetSecondaryProgress()
	{
		secondaryProgress = (b.Progress.State)0;
	}

	internal static void ResetTertiaryProgress()
	{
		tertiaryProgress = (b.Progress.State)0;
	}

	internal static void ResetInitProgress()
	{
		initProgress = (b.Progress.State)0;
	}

	/// <summary>
	/// The message is stored before InitializeDefaultAppDomain runs, so if that call throws,
	/// LoadNativeModule reports this step's text.
	/// </summary>
	[SecurityCritical]
	internal unsafe static void FailInitDefaultAppDomain(b.LanguageSupport* e)
	{
		SetStringHandle((StringRoot*)e, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		InitializeDefaultAppDomain();
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void RegisterUnloadEvents(b.LanguageSupport* e)
	{
		SetStringHandle((StringRoot*)e, "The C++ module failed to load during registration for the unload events.\n");
		RegisterUninitializer(OnProcessExit);
	}

	[SecurityCritical]
	internal static void RunAppExitCallback()
	{
		_app_exit_callback();
	}

	/// <summary>
	/// Runs the exit callback and clears the per-process flag. The CRT is shut down with _cexit,
	/// and the startup state reset, only when native setup came from the constructor.
	/// nativeInitialized is cleared in either case, and 0 is returned.
	/// </summary>
	[SecurityCritical]
	internal unsafe static int ExitCallback(void* cookie)
	{
		_exit_callback();
		perProcessInitialized = false;
		if (nativeInitializedFromConstructor)
		{
			_cexit();
			__native_startup_state = __enative_startup_state.__uninitialized;
			nativeInitializedFromConstructor = false;
		}
		nativeInitialized = false;
		return 0;
	}

	/// <summary>
	/// Proceeds only when an unload was requested and this is the first caller: Exchange returns 0
	/// just once. The use count is then lowered, exit callbacks run, and the default domain is torn
	/// down only if this was the last user. With two users, the count goes from 2 to 1 and the
	/// domain stays up.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	[PrePrepareMethod]
	internal static void OnProcessExit(object source, EventArgs arguments)
	{
		if (unloadRequested == 0 || Interlocked.Exchange(ref unloadInProgress, 1) != 0)
		{
			return;
		}
		bool flag = Interlocked.Decrement(ref moduleUseCount) == 0;
		RunAppExitCallback();
		if (flag)
		{
			UninitializeDefaultDomain();
		}
	}

	/// <summary>
	/// Undoes the use-count increment from LoadNativeModule on a failed load. Any exception during
	/// that cleanup is wrapped with the original, via ThrowNestedLoadException.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void HandleUnloadException(b.LanguageSupport* e, Exception innerException)
	{
		try
		{
			bool flag = Interlocked.Decrement(ref moduleUseCount) == 0;
			RunAppExitCallback();
			if (flag)
			{
				UninitializeDefaultDomain();
			}
		}
		catch (Exception nestedException)
		{
			ThrowNestedLoadException(innerException, nestedException);
		}
		catch
		{
			ThrowNestedLoadException(innerException, null);
		}
	}

	/// <summary>
	/// LanguageSupport starts with a StringRoot slot. Create and free go through the string-root
	/// helpers, and the slot holds the latest step's failure message.
	/// </summary>
	[SecurityCritical]
	internal unsafe static b.LanguageSupport* CreateLanguageSupportHandle(b.LanguageSupport* e)
	{
		CreateStringHandle((StringRoot*)e);
		return e;
	}

	[SecurityCritical]
	internal unsafe static void FreeLanguageSupportHandle(b.LanguageSupport* e)
	{
		FreeStringHandle((StringRoot*)e);
	}

	/// <summary>
	/// The increment sits in the finally of an empty try inside a constrained region, so it cannot
	/// be split from setting flag by an asynchronous abort. flag tells the catch blocks whether the
	/// count must be undone. Any failure ends in ModuleLoadException, carrying the message of the
	/// last step that ran.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void LoadNativeModule(b.LanguageSupport* e)
	{
		bool flag = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			SetStringHandle((StringRoot*)e, "The C++ module failed to load.\n");
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				Interlocked.Increment(ref moduleUseCount);
				flag = true;
			}
			InitializeLanguageSupport(e);
		}
		catch (Exception innerException)
		{
			if (flag)
			{
				HandleUnloadException(e, innerException);
			}
			ThrowModuleLoadException(GetStringHandle((StringRoot*)e), innerException);
		}
		catch
		{
			if (flag)
			{
				HandleUnloadException(e, null);
			}
			ThrowModuleLoadException(GetStringHandle((StringRoot*)e), null);
		}
	}

	/// <summary>
	/// Returns the stored handle boxed as a GCHandle value, or null when no handle is stored.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static ValueType GetManagedHandleTarget()
	{
		if (managedHandleValue != null)
		{
			IntPtr value = new IntPtr(managedHandleValue);
			GCHandle val = GCHandle.FromIntPtr(value);
			return val;
		}
		return null;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void SetManagedHandleTarget(object value)
	{
		// Clears the raw value before StoreManagedHandle stores the new object.
		managedHandleValue = null;
		StoreManagedHandle(value);
	}

	/// <summary>
	/// The lock object exists exactly when GetLockObject returns non-null.
	/// </summary>
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasManagedHandle()
	{
		return GetLockObject() != null;
	}

	/// <summary>
	/// The first call, with no lock object yet, creates one and resets the depth to 0, so it ends
	/// at 1. Later calls only add one.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void IncrementLockDepth()
	{
		if (!HasManagedHandle())
		{
			SetManagedHandleTarget(new object());
			lockDepth = 0;
		}
		lockDepth++;
	}

	/// <summary>
	/// The lock object is released when the depth reaches zero. From 2, one call leaves 1 and keeps
	/// the object.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void DecrementLockDepth()
	{
		lockDepth--;
		if (lockDepth == 0)
		{
			ReleaseLockObject();
		}
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void EnterMonitor()
	{
		Monitor.Enter(GetLockObject());
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void ExitMonitor()
	{
		Monitor.Exit(GetLockObject());
	}

	/// <summary>
	/// Enters the monitor only if a lock object exists, and reports whether it did. _atexit_helper
	/// gives up and returns -1 when this is false.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryEnterMonitor()
	{
		bool flag = false;
		if (HasManagedHandle())
		{
			EnterMonitor();
			flag = true;
		}
		return flag;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryExitMonitor()
	{
		bool flag = false;
		if (HasManagedHandle())
		{
			ExitMonitor();
			flag = true;
		}
		return flag;
	}

	/// <summary>
	/// Raises the lock depth, creating the lock object if needed, and reports whether an object now
	/// exists.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool EnsureManagedHandle()
	{
		IncrementLockDepth();
		return HasManagedHandle();
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void ReleaseLockDepth()
	{
		DecrementLockDepth();
	}

	/// <summary>
	/// Appends func to an encoded exit list under the monitor. Returns -1 for a null func, when no
	/// lock object exists, or when memory runs out; returns 0 once func is stored.
	/// </summary>
	[SecurityCritical]
	internal unsafe static int _atexit_helper(delegate*<void> func, uint* __pexit_list_size, delegate*<void>** __ponexitend_e, delegate*<void>** __ponexitbegin_e)
	{
		delegate*<void>* ptr = null;
		delegate*<void>* ptr2 = null;
		if (func == null)
		{
			return -1;
		}
		if (!TryEnterMonitor())
		{
			return -1;
		}
		delegate*<void> val = null;
		try
		{
			ptr = (delegate*<void>*)DecodePointer(*(void**)__ponexitbegin_e);
			ptr2 = (delegate*<void>*)DecodePointer(*(void**)__ponexitend_e);
			nint num2 = (nint)ptr2 - (nint)ptr;
			// Compares the used entry count (byte span / 4) with capacity - 1, so the list grows
			// when it is full. With capacity 32, 31 used entries fit; at 32, it grows first.
			if (*__pexit_list_size - 1 < (uint)(num2 >> 2))
			{
				try
				{
					// The preferred growth adds min(current bytes, 2048) bytes and min(capacity,
					// 512) entries. Capacity 32 gives 256 bytes and 64 entries; capacity 1024
					// gives 6144 bytes and 1536 entries.
					uint num3 = *__pexit_list_size * 4;
					uint num4 = ((num3 < 2048) ? num3 : 2048u);
					IntPtr size = new IntPtr((int)(num3 + num4));
					IntPtr ptr3 = new IntPtr((void*)ptr);
					IntPtr intPtr = Marshal.ReAllocHGlobal(ptr3, size);
					// The end is rebuilt from the saved byte span, because ReAllocHGlobal may move
					// the block.
					ptr2 = (delegate*<void>*)((nint)intPtr.ToPointer() + num2);
					ptr = (delegate*<void>*)intPtr.ToPointer();
					uint num6 = *__pexit_list_size;
					uint num7 = ((512 < num6) ? 512u : num6);
					*__pexit_list_size = num6 + num7;
				}
				catch (OutOfMemoryException)
				{
					// If the larger request fails, the list grows by just two entries (8 more
					// bytes) and the end pointer is rebased onto the new block.
					IntPtr size2 = new IntPtr(*__pexit_list_size * 4 + 8);
					IntPtr ptr4 = new IntPtr((void*)ptr);
					IntPtr intPtr2 = Marshal.ReAllocHGlobal(ptr4, size2);
					ptr2 = (delegate*<void>*)((nint)intPtr2.ToPointer() - (nint)ptr + (nint)ptr2);
					ptr = (delegate*<void>*)intPtr2.ToPointer();
					*__pexit_list_size += 2;
				}
			}
			*(nint*)ptr2 = (nint)func;
			ptr2++;
			val = func;
			*(nint*)__ponexitbegin_e = (nint)EncodePointer((void*)ptr);
			*(nint*)__ponexitend_e = (nint)EncodePointer((void*)ptr2);
		}
		catch (OutOfMemoryException)
		{
		}
		finally
		{
			TryExitMonitor();
		}
		if (val != null)
		{
			return 0;
		}
		return -1;
	}

	/// <summary>
	/// Sets up the managed exit list when EnsureManagedHandle reports a lock object: 128 bytes, 32
	/// entries of 4 bytes, with begin and end equal and encoded. Returns 1 on that path and 0
	/// otherwise.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static int _initatexit_m()
	{
		bool set_fiber_hack = true;
		int num = 0;
		if (EnsureManagedHandle() == set_fiber_hack)
		{
			IntPtr value = Marshal.AllocHGlobal(128);
			onExitBeginM = (delegate*<void>*)EncodePointer(value.ToPointer());
			onExitEndM = onExitBeginM;
			exitListSizeM = 32u;
			num = 1;
		}
		return num;
	}

	/// <summary>
	/// Same setup for the app-domain exit list, but it returns 1 even when no lock object exists
	/// and nothing was allocated.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static int _initatexit_app_domain()
	{
		bool set_fiber_hack = true;
		if (EnsureManagedHandle() == set_fiber_hack)
		{
			IntPtr value = Marshal.AllocHGlobal(128);
			__onexitbegin_app_domain = (delegate*<void>*)EncodePointer(value.ToPointer());
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32u;
		}
		return 1;
	}

	/// <summary>
	/// Takes the module handle from the module that defines b.ThisModule.
	/// </summary>
	[DebuggerStepThrough]
	internal static ModuleHandle GetThisModuleHandle()
	{
		return typeof(b.ThisModule).Module.ModuleHandle;
	}

	/// <summary>
	/// The incoming pointer value is read as a metadata method token, resolved within this module,
	/// and turned into a callable native function pointer.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
	{
		IntPtr functionPointer = GetThisModuleHandle().ResolveMethodHandle((int)methodToken).GetFunctionPointer();
		return (delegate*<void*>)functionPointer.ToPointer();
	}
}
