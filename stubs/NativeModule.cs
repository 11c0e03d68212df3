// Stand-in for the native module and its host; the Java layer runs in-process here, so there is no
// instance to hand out and no exception left pending.
using System;
using System.IO;
using System.Runtime.InteropServices;

public static unsafe class NativeModule
{
    public static byte* StringToCharStar(string str)
    {
        return (byte*)Marshal.StringToCoTaskMemUTF8(str);
    }

    public static char* UTF8ToUTF16(byte* str)
    {
        return (char*)Marshal.StringToCoTaskMemUni(Marshal.PtrToStringUTF8((IntPtr)str));
    }

    public static void F_Free(void* buffer)
    {
        Marshal.FreeCoTaskMem((IntPtr)buffer);
    }

    public static void* F_GetGlobalXPEJavaInstance()
    {
        return null;
    }

    public static void F_CheckJavaException(void* instance)
    {
    }

    public static byte* GetFMAssemblyResolver(void* instance, byte* publicId, byte* baseURI, byte* systemId)
    {
        string path = Marshal.PtrToStringUTF8((IntPtr)systemId);
        return StringToCharStar(baseURI == null ? path : Path.GetFullPath(path, Path.GetDirectoryName(Marshal.PtrToStringUTF8((IntPtr)baseURI))));
    }

    public static byte* FMDecodeString(void* instance, byte* path)
    {
        return StringToCharStar(Uri.UnescapeDataString(Marshal.PtrToStringUTF8((IntPtr)path)));
    }
}
