using System;
using System.Runtime.InteropServices;
using VelriNor;

// Does the host's part: loads a module and allocates the image data that VelriNorClassInterface
// is handed, then releases both through it, twice.
unsafe class Program
{
    [DllImport("libc.so.6")]
    static extern IntPtr dlopen(string file, int mode);

    static void Main()
    {
        VelriNorClassInterface velrinor = new VelriNorClassInterface();
        velrinor.hMod = (HINSTANCE__*)dlopen("libz.so.1", 2);
        velrinor.image_data = Marshal.AllocHGlobal(640 * 480 * 3);
        velrinor.bAllocated = true;
        Console.WriteLine("Loaded module 0x{0}, image data at 0x{1}", ((IntPtr)velrinor.hMod).ToString("x"), velrinor.image_data.ToString("x"));

        velrinor.Release();
        Console.WriteLine("Released: module 0x{0}, allocated {1}", ((IntPtr)velrinor.hMod).ToString("x"), velrinor.bAllocated);

        velrinor.Release();
        Console.WriteLine("Released again: nothing left to free, allocated {0}", velrinor.bAllocated);
    }
}
