using Xunit;

public unsafe class StringTests
{
    const int E_INVALIDARG = -2147024809;

    [Fact]
    public void SafeStringLengthStopsAtTheTerminatorOrTheBudget()
    {
        fixed (char* abc = "abc")
        {
            uint length = 99u;
            Assert.Equal(0, Module1.SafeStringLength(abc, 4u, &length));
            Assert.Equal(3u, length);

            length = 99u;
            Assert.Equal(E_INVALIDARG, Module1.SafeStringLength(abc, 3u, &length));
            Assert.Equal(0u, length);

            Assert.Equal(E_INVALIDARG, Module1.SafeStringLength(abc, 3u, null));
        }
    }

    [Fact]
    public void ValidateStringBufferChecksTheSizeBeforeScanning()
    {
        fixed (char* abc = "abc")
        {
            uint length = 99u;
            Assert.Equal(0, Module1.ValidateStringBuffer(abc, 8u, &length, 8u));
            Assert.Equal(3u, length);

            length = 99u;
            Assert.Equal(E_INVALIDARG, Module1.ValidateStringBuffer(abc, 0u, &length, 8u));
            Assert.Equal(0u, length);

            length = 99u;
            Assert.Equal(E_INVALIDARG, Module1.ValidateStringBuffer(abc, 9u, &length, 8u));
            Assert.Equal(0u, length);

            // Without a length pointer the buffer is not scanned, so a budget too small for the
            // text still passes.
            Assert.Equal(0, Module1.ValidateStringBuffer(abc, 2u, null, 8u));
            Assert.Equal(E_INVALIDARG, Module1.ValidateStringBuffer(abc, 0u, null, 8u));
        }
    }
}
