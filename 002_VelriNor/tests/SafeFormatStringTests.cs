using Xunit;

public unsafe class SafeFormatStringTests
{
    const int InsufficientBuffer = -2147024774;

    /// <summary>Formats "%s=%d" with "width" and 640 (10 characters) into a buffer of cchDest that is followed by guard characters.</summary>
    static int Format(uint cchDest, out string text, out uint length)
    {
        char* buffer = stackalloc char[32];
        for (int i = 0; i < 32; i++)
        {
            buffer[i] = '*';
        }
        fixed (char* format = "%s=%d")
        fixed (char* name = "width")
        {
            uint* args = stackalloc uint[2] { (uint)name, 640u };
            uint written;
            int result = Module1.SafeFormatString(buffer, cchDest, &written, format, (sbyte*)args);
            Assert.Equal('*', buffer[cchDest]);
            text = new string(buffer);
            length = written;
            return result;
        }
    }

    [Fact]
    public void TextThatFitsIsFormattedAndTerminated()
    {
        Assert.Equal(0, Format(16u, out string text, out uint length));
        Assert.Equal("width=640", text);
        Assert.Equal(9u, length);
    }

    [Fact]
    public void TextThatFillsTheBufferIsTerminatedByHand()
    {
        Assert.Equal(0, Format(10u, out string text, out uint length));
        Assert.Equal("width=640", text);
        Assert.Equal(9u, length);
    }

    [Fact]
    public void TextThatOverflowsIsCutAtTheLastSlot()
    {
        Assert.Equal(InsufficientBuffer, Format(6u, out string text, out uint length));
        Assert.Equal("width", text);
        Assert.Equal(5u, length);
    }
}
