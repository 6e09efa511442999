using System;
using System.Runtime.InteropServices;
using VelriNor;
using Xunit;

public unsafe class VelriNorClassInterfaceTests
{
    const int RTLD_NOW = 2, RTLD_NOLOAD = 4;
    const string Module = "libBrokenLocale.so.1";

    [DllImport("libc.so.6")]
    static extern IntPtr dlopen(string file, int mode);

    [Fact]
    public void ReleaseFreesTheImageDataAndUnloadsTheModuleOnce()
    {
        VelriNorClassInterface velrinor = new VelriNorClassInterface();
        Assert.Equal(IntPtr.Zero, dlopen(Module, RTLD_NOW | RTLD_NOLOAD));
        velrinor.hMod = (HINSTANCE__*)dlopen(Module, RTLD_NOW);
        velrinor.image_data = Marshal.AllocHGlobal(640 * 480);
        velrinor.bAllocated = true;

        velrinor.Release();

        Assert.True(velrinor.hMod == null);
        Assert.False(velrinor.bAllocated);
        Assert.Equal(IntPtr.Zero, dlopen(Module, RTLD_NOW | RTLD_NOLOAD));

        // A second call frees nothing: a second free of the same image data would abort the process.
        velrinor.Release();
        Assert.False(velrinor.bAllocated);
    }
}
