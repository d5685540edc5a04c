/*
 * Declares field-less structs that exist only as pointer targets for native data, each with a
 * fixed declared size: 8 bytes for pfc.@string and 4 for the rest. Each exposes a static copy
 * method (CopyFrom or Assign) and a Destroy method that forward to a Module1 routine. Most pass
 * the pointers through, while NativeFlag and NativeCounter read the source or instance as a 4-byte
 * int and pass that value instead. Callers must pass pointers to memory of at least the declared
 * size.
 */
using System.Runtime.InteropServices;

namespace pfc
{
    /// <summary>
    /// With no fields, Size = 8 alone makes sizeof and pointer arithmetic use 8 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct @string
    {
        public static unsafe void CopyFrom(@string* destination, @string* source)
        {
            Module1.AssignStringReference(destination, source);
        }

        public static unsafe void Destroy(@string* instance)
        {
            // The pointer is reinterpreted as NativeStringBuffer* before it is handed to the
            // disposal routine.
            Module1.DisposeStringBuffer((NativeStringBuffer*)instance);
        }
    }
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct NativeBuffer
{
    public static unsafe void Assign(NativeBuffer* destination, NativeBuffer* source)
    {
        Module1.AssignNativeBuffer(destination, source);
    }

    public static unsafe void Destroy(NativeBuffer* instance)
    {
        Module1.DisposeNativeBuffer(instance);
    }
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct NativeList
{
    public static unsafe void Assign(NativeList* destination, NativeList* source)
    {
        Module1.AssignNativeList(destination, source);
    }

    public static unsafe void Destroy(NativeList* instance)
    {
        Module1.DisposeNativeList(instance);
    }
}

/// <summary>
/// This is the only public struct here, because Library.AddTrack takes a NativeTrackHandle* in its
/// internal signature.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
public struct NativeTrackHandle
{
    public static unsafe void Assign(NativeTrackHandle* destination, NativeTrackHandle* source)
    {
        Module1.AssignNativeTrackHandle(destination, source);
    }

    public static unsafe void Destroy(NativeTrackHandle* instance)
    {
        Module1.DisposeNativeTrackHandle(instance);
    }
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct NativeFlag
{
    public static unsafe void Assign(NativeFlag* destination, NativeFlag* source)
    {
        // The source is passed by value as its 4-byte int, while the destination is still passed
        // by address.
        Module1.AssignNativeFlag(destination, *(int*)source);
    }

    public static unsafe void Destroy(NativeFlag* instance)
    {
        // The stored int value is released, not the struct's address.
        Module1.ReleaseNativeFlag(*(int*)instance);
    }
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct NativeRange
{
    public static unsafe void Assign(NativeRange* destination, NativeRange* source)
    {
        Module1.AssignNativeRange(destination, source);
    }

    public static unsafe void Destroy(NativeRange* instance)
    {
        Module1.DisposeNativeRange(instance);
    }
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct NativeCounter
{
    public static unsafe void Assign(NativeCounter* destination, NativeCounter* source)
    {
        // This follows the same pattern as NativeFlag: the source is read as an int and passed by
        // value.
        Module1.AssignNativeCounter(destination, *(int*)source);
    }

    public static unsafe void Destroy(NativeCounter* instance)
    {
        Module1.ReleaseNativeCounter(*(int*)instance);
    }
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct NativeNode
{
    public static unsafe void Assign(NativeNode* destination, NativeNode* source)
    {
        Module1.AssignNativeNode(destination, source);
    }

    public static unsafe void Destroy(NativeNode* instance)
    {
        Module1.DisposeNativeNode(instance);
    }
}
