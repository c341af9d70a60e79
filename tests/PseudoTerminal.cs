using System.Runtime.InteropServices;
using System.Text;

namespace TelbeRia.Tests;

/// <summary>
/// A pseudo-terminal pair standing in for a USB serial reader: the program opens the slave side
/// as its port, and the test writes what the reader would send into the master side.
/// </summary>
internal sealed partial class PseudoTerminal : IDisposable
{
    private const int O_RDWR = 2;
    private const int O_NOCTTY = 0x100;
    private readonly int master;

    public string SlaveName { get; }

    public PseudoTerminal()
    {
        master = posix_openpt(O_RDWR | O_NOCTTY);
        if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0)
        {
            throw new InvalidOperationException("No pseudo-terminal could be made.");
        }

        SlaveName = Marshal.PtrToStringAnsi(ptsname(master))!;
    }

    public void Write(string text)
    {
        var bytes = Encoding.ASCII.GetBytes(text);
        if (write(master, bytes, bytes.Length) != bytes.Length)
        {
            throw new IOException("The pseudo-terminal took only part of the text.");
        }
    }

    public void Dispose() => close(master);

    [LibraryImport("libc")] private static partial int posix_openpt(int flags);
    [LibraryImport("libc")] private static partial int grantpt(int fd);
    [LibraryImport("libc")] private static partial int unlockpt(int fd);
    [LibraryImport("libc")] private static partial IntPtr ptsname(int fd);
    [LibraryImport("libc")] private static partial nint write(int fd, byte[] buffer, nint count);
    [LibraryImport("libc")] private static partial int close(int fd);
}
