using System;
using System.Runtime.InteropServices;
using CommonLibrary.CLCore;
using Xunit;

// The tracked list is one static list, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs a test on an empty tracked list and puts the earlier list back afterwards.</summary>
public unsafe abstract class FreshMemoryList : IDisposable
{
    readonly Memory.Block* head = Module1.MemoryHead;
    readonly Memory.Block* tail = Module1.MemoryTail;

    protected FreshMemoryList()
    {
        Module1.MemoryHead = null;
        Module1.MemoryTail = null;
    }

    public void Dispose()
    {
        Module1.MemoryHead = head;
        Module1.MemoryTail = tail;
    }

    private protected static Memory.Block* Header(void* address) => (Memory.Block*)((nint)address - 24);
    private protected static Memory.Block* Previous(Memory.Block* block) => *(Memory.Block**)((nint)block + 16);
    private protected static Memory.Block* Next(Memory.Block* block) => *(Memory.Block**)((nint)block + 20);

    protected static int LiveBlocks()
    {
        int count = 0;
        for (Memory.Block* block = Module1.MemoryHead; block != null; block = Next(block))
        {
            count++;
        }
        return count;
    }
}

public unsafe class TrackedBlockTests : FreshMemoryList
{
    [Fact]
    public void BlocksStandInTheLiveListInOrderWithTheirHeaders()
    {
        sbyte* file = (sbyte*)Marshal.StringToHGlobalAnsi("caller.cpp");
        Memory.Block* plain = Header(Module1.AllocateBlock(8u));
        Memory.Block* array = Header(Module1.AllocateArrayBlock(16u));
        Memory.Block* located = Header(Module1.AllocateBlockAt(4u, file, 42u));

        Assert.True(Module1.MemoryHead == plain && Module1.MemoryTail == located);
        Assert.True(Previous(plain) == null && Next(plain) == array);
        Assert.True(Previous(array) == plain && Next(array) == located);
        Assert.True(Previous(located) == array && Next(located) == null);
        Assert.Equal(new[] { 8, 16, 4 }, new[] { *(int*)plain, *(int*)array, *(int*)located });
        Assert.Equal(new[] { 0, 1, 0 }, new[] { *(int*)((nint)plain + 12), *(int*)((nint)array + 12), *(int*)((nint)located + 12) });
        Assert.True(*(sbyte**)((nint)located + 4) == file && *(sbyte**)((nint)plain + 4) == null);
        Assert.Equal(42, *(int*)((nint)located + 8));

        Module1.ReleaseBlockAt((void*)((nint)located + 24), file, 42u);
        Module1.ReleaseArrayBlock((void*)((nint)array + 24));
        Module1.ReleaseBlock((void*)((nint)plain + 24));
        Assert.True(Module1.MemoryHead == null && Module1.MemoryTail == null);
        Marshal.FreeHGlobal((IntPtr)file);
    }

    [Fact]
    public void ReleasingTheMiddleHeadAndTailMendsTheList()
    {
        Memory.Block*[] blocks = new Memory.Block*[5];
        for (int i = 0; i < blocks.Length; i++)
        {
            blocks[i] = Header(Module1.AllocateBlock(4u));
        }

        Module1.ReleaseBlock((void*)((nint)blocks[2] + 24));
        Assert.True(Next(blocks[1]) == blocks[3] && Previous(blocks[3]) == blocks[1]);

        Module1.ReleaseBlock((void*)((nint)blocks[0] + 24));
        Assert.True(Module1.MemoryHead == blocks[1] && Previous(blocks[1]) == null);

        Module1.ReleaseBlock((void*)((nint)blocks[4] + 24));
        Assert.True(Module1.MemoryTail == blocks[3] && Next(blocks[3]) == null);
        Assert.Equal(2, LiveBlocks());

        Module1.ReleaseBlock(null);
        Assert.True(Module1.MemoryHead == blocks[1] && Module1.MemoryTail == blocks[3]);
        Assert.Equal(2, LiveBlocks());

        Module1.ReleaseBlock((void*)((nint)blocks[1] + 24));
        Module1.ReleaseBlock((void*)((nint)blocks[3] + 24));
        Assert.Equal(0, LiveBlocks());
    }
}

public unsafe class AlignedBlockTests
{
    [Theory]
    [InlineData(100u)]
    [InlineData(5000u)]
    public void BlocksAreAlignedTo32Bytes(uint size)
    {
        byte* block = (byte*)Module1.AlignedAlloc(size, null);

        Assert.Equal(0, (int)((nint)block & 31));
        for (uint i = 0u; i < size; i++)
        {
            block[i] = 0xAB;
        }
        Assert.Equal(0, Module1.AlignedFree(block, null));
    }

    [Fact]
    public void UnalignedAndNullAddressesAreNotFreed()
    {
        byte* block = (byte*)Module1.AlignedAlloc(64u, null);

        Assert.Equal(103, Module1.AlignedFree(block + 4, null));
        Module1.clFree(null);
        Module1.clFree(block + 4);

        // The block is still live: clFree of its own address frees it once.
        Module1.clFree(block);
    }
}
