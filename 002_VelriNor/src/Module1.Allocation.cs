using CommonLibrary.CLCore;
using CommonLibrary.ImageManipulation;

/// <summary>Defines the tracked memory list and the buffer allocations of <see cref="Module1" />.</summary>
internal partial class Module1
{
    /// <summary>The first block of the list of live tracked blocks.</summary>
    internal static unsafe Memory.Block* MemoryHead;

    /// <summary>The last block of the list of live tracked blocks.</summary>
    internal static unsafe Memory.Block* MemoryTail;

    /// <summary>Allocates a tracked block and records where it was asked for.</summary>
    internal static unsafe void* AllocateMemory(uint size, sbyte* file, uint line, bool isArray)
    {
        // The 24-byte header holds size 0, file 4, line 8 and the array flag 12; AppendMemoryBlock
        // fills the links at 16 and 20. The caller gets the address just past the header.
        Memory.Block* block = (Memory.Block*)malloc(size + 24u);
        if (block == null)
        {
            return null;
        }
        *(uint*)block = size;
        *(sbyte**)((nint)block + 4) = file;
        *(uint*)((nint)block + 8) = line;
        *(int*)((nint)block + 12) = isArray ? 1 : 0;
        AppendMemoryBlock(block);
        return (void*)((nint)block + 24);
    }

    /// <summary>Unlinks a tracked block from the list and frees it.</summary>
    internal static unsafe void DeallocateMemory(sbyte* address, bool isArray)
    {
        if (address == null)
        {
            return;
        }
        Memory.Block* block = (Memory.Block*)((nint)address - 24);
        Memory.Block* previous = *(Memory.Block**)((nint)block + 16);
        Memory.Block* next = *(Memory.Block**)((nint)block + 20);
        // The neighbours are joined; at either end of the list the head or the tail moves instead.
        if (previous != null)
        {
            *(Memory.Block**)((nint)previous + 20) = next;
        }
        else
        {
            MemoryHead = next;
        }
        if (next != null)
        {
            *(Memory.Block**)((nint)next + 16) = previous;
        }
        else
        {
            MemoryTail = previous;
        }
        free(block);
    }

    /// <summary>Allocates rows of elements and a table of row pointers into them, both 32-byte aligned.</summary>
    private static unsafe void AllocateRows(int rows, int columns, uint elementSize, byte fill, sbyte** data, sbyte*** rowTable)
    {
        // A zero size allocates nothing, so the row table stays null and the free functions skip it.
        if (rows <= 0 || columns <= 0)
        {
            return;
        }
        uint rowBytes = (uint)columns * elementSize;
        sbyte* elements = (sbyte*)AlignedAlloc((uint)rows * rowBytes, null);
        sbyte** table = (sbyte**)AlignedAlloc((uint)rows * (uint)sizeof(sbyte*), null);
        for (uint i = 0u; i < (uint)rows * rowBytes; i++)
        {
            elements[i] = (sbyte)fill;
        }
        for (int row = 0; row < rows; row++)
        {
            table[row] = elements + row * rowBytes;
        }
        *data = elements;
        *rowTable = table;
    }

    /// <summary>Allocates the zeroed bytes and row pointers of an image from its size.</summary>
    internal static unsafe void AllocateImageData(ImageBuffer* image)
    {
        AllocateRows(*(int*)image, *(int*)((nint)image + 4), 1u, 0, (sbyte**)((nint)image + 8), (sbyte***)((nint)image + 12));
    }

    /// <summary>Allocates the zeroed floats and row pointers of a matrix from its size.</summary>
    internal static unsafe void AllocateMatrixData(MatrixBuffer* matrix)
    {
        AllocateRows(*(int*)matrix, *(int*)((nint)matrix + 4), sizeof(float), 0, (sbyte**)((nint)matrix + 8), (sbyte***)((nint)matrix + 12));
    }

    /// <summary>Allocates the zeroed floats and row pointers of a histogram from its size.</summary>
    internal static unsafe void AllocateHistogramData(HistogramBuffer* histogram)
    {
        AllocateRows(*(int*)histogram, *(int*)((nint)histogram + 4), sizeof(float), 0, (sbyte**)((nint)histogram + 8), (sbyte***)((nint)histogram + 12));
    }

    /// <summary>Allocates the zeroed floats and row pointers of a template from its size.</summary>
    internal static unsafe void AllocateTemplateData(TemplateBuffer* template)
    {
        AllocateRows(*(int*)template, *(int*)((nint)template + 4), sizeof(float), 0, (sbyte**)((nint)template + 8), (sbyte***)((nint)template + 12));
    }

    /// <summary>Allocates the voxels of a volume, depth × height rows filled with its fill byte.</summary>
    internal static unsafe void AllocateVolumeData(VolumeBuffer* volume)
    {
        AllocateRows(*(int*)((nint)volume + 8) * *(int*)volume, *(int*)((nint)volume + 4), 1u, *(byte*)((nint)volume + 20), (sbyte**)((nint)volume + 12), (sbyte***)((nint)volume + 16));
    }

    /// <summary>Frees the data of a volume and clears its size.</summary>
    internal static unsafe void FreeVolume(VolumeBuffer* volume)
    {
        // As with the other buffers, both aligned blocks are freed only when the row table at
        // offset 16 is set, and the zeroing makes a second call free nothing.
        if (*(void**)((nint)volume + 16) != null)
        {
            clFree(*(void**)((nint)volume + 12));
            clFree(*(void**)((nint)volume + 16));
        }
        *(void**)((nint)volume + 12) = null;
        *(void**)((nint)volume + 16) = null;
        *(int*)volume = 0;
        *(int*)((nint)volume + 4) = 0;
        *(int*)((nint)volume + 8) = 0;
    }

    /// <summary>Rebuilds a matrix view's rows and columns from its handle.</summary>
    internal static unsafe void RefreshCvMatrix(CvMatrix* matrix)
    {
        // The first int is the MatrixBuffer; a null handle gives an empty view.
        MatrixBuffer* buffer = *(MatrixBuffer**)matrix;
        *(int*)((nint)matrix + 4) = buffer != null ? *(int*)buffer : 0;
        *(int*)((nint)matrix + 8) = buffer != null ? *(int*)((nint)buffer + 4) : 0;
    }

    /// <summary>Tears down an image block's buffer and region.</summary>
    internal static unsafe void DestroyImageBlock(ImageBlock* block)
    {
        // The buffer at 8 was constructed after the region at 0, so it is torn down first.
        DestructImageBuffer((ImageBuffer*)((nint)block + 8));
        DestructImageRegion((ImageRegion*)block);
    }
}
