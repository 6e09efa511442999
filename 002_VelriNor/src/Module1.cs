using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using CommonLibrary.CLCore;
using CommonLibrary.CLGeometry;
using CommonLibrary.ImageManipulation;

/// <summary>Defines the <see cref="Module1" />.</summary>
internal partial class Module1
{
    /// <summary>Allocates unmanaged memory.</summary>
    [DllImport("ucrtbased", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* malloc(uint p0);

    /// <summary>Frees unmanaged memory.</summary>
    [DllImport("ucrtbased", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void free(void* p0);

    /// <summary>Loads an image from a file.</summary>
    [DllImport("highgui", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe _IplImage* cvLoadImage(sbyte* p0, int p1);

    /// <summary>Unloads a library.</summary>
    [DllImport("kernel32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int FreeLibrary(HINSTANCE__* p0);

    /// <summary>Loads a library.</summary>
    [DllImport("kernel32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe HINSTANCE__* LoadLibraryW(char* p0);

    /// <summary>Ends the process.</summary>
    [DllImport("kernel32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void ExitProcess(uint p0);

    /// <summary>Frees local memory.</summary>
    [DllImport("kernel32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* LocalFree(void* p0);

    /// <summary>Gets the size of local memory.</summary>
    [DllImport("kernel32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe uint LocalSize(void* p0);

    /// <summary>Gets the length of a wide string.</summary>
    [DllImport("kernel32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int lstrlenW(char* p0);

    /// <summary>Allocates local memory.</summary>
    [DllImport("kernel32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* LocalAlloc(uint p0, uint p1);

    /// <summary>Gets the last error code.</summary>
    [DllImport("kernel32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public static extern uint GetLastError();

    /// <summary>Releases an image.</summary>
    [DllImport("cxcore", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void cvReleaseImage(_IplImage** p0);

    /// <summary>Copies memory.</summary>
    [DllImport("msvcrt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* memcpy(void* p0, void* p1, uint p2);

    /// <summary>Formats a wide string.</summary>
    [DllImport("msvcrt", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int _vsnwprintf(char* p0, uint p1, char* p2, sbyte* p3);

    /// <summary>Shows a message box.</summary>
    [DllImport("user32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe int MessageBoxW(HWND__* p0, char* p1, char* p2, uint p3);

    /// <summary>Formats a system message.</summary>
    [DllImport("kernel32", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public static extern unsafe uint FormatMessageW(uint p0, void* p1, uint p2, uint p3, char* p4, uint p5, sbyte** p6);

    /// <summary>Appends a block to the tracked memory list.</summary>
    internal static unsafe void AppendMemoryBlock(Memory.Block* pkBlock)
    {
        // Offset 16 holds the previous block and offset 20 the next. Appending always leaves the
        // new block's next link null.
        if (MemoryTail != null)
        {
            *(Memory.Block**)((nint)pkBlock + 16) = MemoryTail;
            *(Memory.Block**)((nint)pkBlock + 20) = null;
            *(Memory.Block**)((nint)MemoryTail + 20) = pkBlock;
            MemoryTail = pkBlock;
        }
        else
        {
            *(Memory.Block**)((nint)pkBlock + 16) = null;
            *(Memory.Block**)((nint)pkBlock + 20) = null;
            // The first block becomes both head and tail, so later appends can link to the tail
            // without a null check.
            MemoryHead = pkBlock;
            MemoryTail = pkBlock;
        }
    }

    /// <summary>Allocates a tracked block.</summary>
    internal static unsafe void* AllocateBlock(uint uiSize)
    {
        return AllocateMemory(uiSize, null, 0u, false);
    }

    /// <summary>Allocates a tracked array block.</summary>
    internal static unsafe void* AllocateArrayBlock(uint uiSize)
    {
        return AllocateMemory(uiSize, null, 0u, true);
    }

    /// <summary>Allocates a tracked block with its source location.</summary>
    internal static unsafe void* AllocateBlockAt(uint uiSize, sbyte* acFile, uint uiLine)
    {
        return AllocateMemory(uiSize, acFile, uiLine, false);
    }

    /// <summary>Allocates a tracked array block with its source location.</summary>
    internal static unsafe void* AllocateArrayBlockAt(uint uiSize, sbyte* acFile, uint uiLine)
    {
        return AllocateMemory(uiSize, acFile, uiLine, true);
    }

    /// <summary>Releases a tracked block.</summary>
    internal static unsafe void ReleaseBlock(void* pvAddr)
    {
        DeallocateMemory((sbyte*)pvAddr, false);
    }

    /// <summary>Releases a tracked array block.</summary>
    internal static unsafe void ReleaseArrayBlock(void* pvAddr)
    {
        DeallocateMemory((sbyte*)pvAddr, true);
    }

    /// <summary>Releases a tracked block allocated with a source location.</summary>
    internal static unsafe void ReleaseBlockAt(void* pvAddr, sbyte* acFile, uint uiLine)
    {
        DeallocateMemory((sbyte*)pvAddr, false);
    }

    /// <summary>Releases a tracked array block allocated with a source location.</summary>
    internal static unsafe void ReleaseArrayBlockAt(void* pvAddr, sbyte* acFile, uint uiLine)
    {
        DeallocateMemory((sbyte*)pvAddr, true);
    }

    /// <summary>Allocates memory aligned to 32 bytes.</summary>
    internal static unsafe void* AlignedAlloc(uint size, void* hint)
    {
        int padding;
        if (size < 4096u)
        {
            padding = 0;
        }
        else
        {
            padding = 1;
        }
        // Thirty-six bytes of slack cover the worst alignment shift plus the 4-byte slot that
        // stores the raw pointer; blocks of 4096 bytes or more get 32 more bytes.
        sbyte* raw = (sbyte*)malloc(size + (uint)(padding * 32) + 36u);
        if (raw == null)
        {
            return null;
        }
        // Rounding raw + 36 down to a multiple of 32 always leaves at least 4 bytes below the
        // result. For example, raw 0x1004 gives 0x1028 & ~31 = 0x1020, and the raw pointer sits at
        // 0x101C.
        sbyte* aligned = (sbyte*)((nint)raw + 36 & -32);
        *(sbyte**)((nint)aligned - 4) = raw;
        return aligned;
    }

    /// <summary>Frees memory from <see cref="AlignedAlloc"/>.</summary>
    internal static unsafe int AlignedFree(void* ptr, void* hint)
    {
        // An address not on a 32-byte boundary cannot have come from AlignedAlloc, so it is
        // rejected with 103 and nothing is freed.
        if (((nint)ptr & 31) != 0)
        {
            return 103;
        }
        // The pointer that malloc returned is read from the 4 bytes just below the aligned
        // address.
        free(*(void**)((nint)ptr - 4));
        return 0;
    }

    /// <summary>Frees aligned memory when the pointer is set and aligned.</summary>
    internal static unsafe void clFree(void* ptr)
    {
        // Null and unaligned pointers are ignored silently, so freeing an empty slot again does
        // nothing.
        if (ptr != null && ((nint)ptr & 31) == 0)
        {
            free(*(void**)((nint)ptr - 4));
        }
    }

    /// <summary>Gets the length of a bounded wide string.</summary>
    internal static unsafe int SafeStringLength(char* psz, uint cchMax, uint* pcchLength)
    {
        int result = 0;
        uint originalMax = cchMax;
        // The scan stops at the terminator or after cchMax characters, whichever comes first. The
        // terminator is not counted.
        while (cchMax != 0u && *psz != '\0')
        {
            psz++;
            cchMax = cchMax - 1u;
        }
        // Running out of budget means no terminator was found, which gives E_INVALIDARG. For
        // example, "abc" with cchMax 3 fails, while "abc" with cchMax 4 gives length 3.
        if (cchMax == 0u)
        {
            result = -2147024809;
        }
        // On failure the reported length is 0, not the partial count.
        if (pcchLength != null)
        {
            if (result >= 0)
            {
                *pcchLength = originalMax - cchMax;
            }
            else
            {
                *pcchLength = 0u;
            }
        }
        return result;
    }

    /// <summary>Checks a destination buffer and gets its string length.</summary>
    internal static unsafe int ValidateStringBuffer(char* pszDest, uint cchDest, uint* pcchDestLength, uint cchMax)
    {
        int result = 0;
        // A zero-size buffer and a buffer larger than the caller's cap are both rejected before
        // the buffer is read.
        if (cchDest == 0u || cchDest > cchMax)
        {
            result = -2147024809;
        }
        // The buffer is only scanned when a length pointer is given. Without one, only the size
        // check runs.
        if (pcchDestLength != null)
        {
            if (result >= 0)
            {
                result = SafeStringLength(pszDest, cchDest, pcchDestLength);
            }
            else
            {
                *pcchDestLength = 0u;
            }
        }
        return result;
    }

    /// <summary>Formats into a bounded wide string buffer.</summary>
    internal static unsafe int SafeFormatString(char* pszDest, uint cchDest, uint* pcchNewDestLength, char* pszFormat, sbyte* argList)
    {
        int result = 0;
        uint written;
        // One slot is kept for the terminator. For example, cchDest 8 lets at most 7 characters be
        // formatted.
        uint maxChars = cchDest - 1u;
        int printed = _vsnwprintf(pszDest, maxChars, pszFormat, argList);
        // _vsnwprintf returns a negative count on truncation and does not terminate the string
        // then, so the last slot is terminated by hand. The result is the insufficient-buffer
        // HRESULT.
        if (printed < 0 || (uint)printed > maxChars)
        {
            pszDest[maxChars] = '\0';
            written = maxChars;
            result = -2147024774;
        }
        else if (printed == (int)maxChars)
        {
            pszDest[maxChars] = '\0';
            written = maxChars;
        }
        else
        {
            written = (uint)printed;
        }
        // The new length never counts the terminator and is at most cchDest - 1.
        if (pcchNewDestLength != null)
        {
            *pcchNewDestLength = written;
        }
        return result;
    }

    /// <summary>Formats a system message.</summary>
    internal static unsafe uint FormatMessage(uint dwFlags, void* lpSource, uint dwMessageId, uint dwLanguageId, char* lpBuffer, uint nSize, sbyte** Arguments)
    {
        return FormatMessageW(dwFlags, lpSource, dwMessageId, dwLanguageId, lpBuffer, nSize, Arguments);
    }

    /// <summary>Shows a message box.</summary>
    internal static unsafe int MessageBox(HWND__* hWnd, char* lpText, char* lpCaption, uint uType)
    {
        return MessageBoxW(hWnd, lpText, lpCaption, uType);
    }

    /// <summary>Copies a size.</summary>
    [SpecialName]
    internal static unsafe CLSize* AssignClSize(CLSize* target, CLSize* source)
    {
        *(int*)target = *(int*)source;
        *(int*)((nint)target + 4) = *(int*)((nint)source + 4);
        return target;
    }

    /// <summary>Copies a matrix.</summary>
    [SpecialName]
    internal static unsafe CvMatrix* AssignCvMatrix(CvMatrix* target, CvMatrix* source)
    {
        *(int*)target = *(int*)source;
        // Only the first int is copied. The rest of the matrix state is rebuilt from it by
        // RefreshCvMatrix.
        RefreshCvMatrix(target);
        return target;
    }

    /// <summary>Copies a color.</summary>
    [SpecialName]
    internal static unsafe ImColor* AssignImColor(ImColor* target, ImColor* source)
    {
        *(int*)target = *(int*)source;
        *(int*)((nint)target + 4) = *(int*)((nint)source + 4);
        *(int*)((nint)target + 8) = *(int*)((nint)source + 8);
        *(float*)((nint)target + 12) = *(float*)((nint)source + 12);
        return target;
    }

    /// <summary>Sets a size to zero.</summary>
    internal static unsafe ImSize* ClearImSize(ImSize* size)
    {
        *(int*)size = 0;
        *(int*)((nint)size + 4) = 0;
        return size;
    }

    /// <summary>Copies a size.</summary>
    [SpecialName]
    internal static unsafe ImSize* AssignImSize(ImSize* target, ImSize* source)
    {
        *(int*)target = *(int*)source;
        *(int*)((nint)target + 4) = *(int*)((nint)source + 4);
        return target;
    }

    /// <summary>Disposes a size.</summary>
    internal static unsafe void DisposeImSize(ImSize* size)
    {
    }

    /// <summary>Destroys an image block and frees it when asked.</summary>
    internal static unsafe void* DeleteImageBlock(ImageBlock* block, uint flags)
    {
        DestroyImageBlock(block);
        // Bit 0 of the flags decides whether the block memory is released after it is destroyed.
        // The returned pointer is then only an address.
        if ((flags & 1u) != 0u)
        {
            ReleaseBlock(block);
        }
        return block;
    }

    /// <summary>Copies an RGB value.</summary>
    [SpecialName]
    internal static unsafe ImRGB* AssignImRGB(ImRGB* c, ImRGB* data)
    {
        *(int*)c = *(int*)data;
        *(int*)((nint)c + 4) = *(int*)((nint)data + 4);
        *(int*)((nint)c + 8) = *(int*)((nint)data + 8);
        return c;
    }

    /// <summary>Copies a mask value.</summary>
    [SpecialName]
    internal static unsafe MaskVal* AssignMaskVal(MaskVal* c, MaskVal* data)
    {
        *(int*)c = *(int*)data;
        *(int*)((nint)c + 4) = *(int*)((nint)data + 4);
        *(int*)((nint)c + 8) = *(int*)((nint)data + 8);
        return c;
    }

    /// <summary>Removes every region from the list.</summary>
    internal static unsafe void RemoveAllRois(ImROIList* rois)
    {
        // Index 0 is removed on every pass, and the count is walked again each time, so clearing n
        // regions costs about n²/2 node visits.
        while (GetRoiCount(rois) > 0)
        {
            RemoveRoiAt(rois, 0);
        }
    }

    /// <summary>Removes the region at an index.</summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool RemoveRoiAt(ImROIList* rois, int index)
    {
        // The node list sits at offset 4 and the parallel set at offset 20. Both are indexed by
        // the same position, so they must be shrunk together.
        RoiList* list = (RoiList*)((nint)rois + 4);
        // Out-of-range indices return false before anything is freed.
        if (index < 0 || index >= CountRoiNodes(list))
        {
            return false;
        }
        // The image block is deleted and freed before its node, because freeing the node releases
        // the slot that holds the block pointer.
        ImageBlock* block = *GetNodeHead(GetRoiNode(list, index));
        if (block != null)
        {
            DeleteImageBlock(block, 1u);
        }
        RemoveRoiNode(list, index);
        // The set node at the same index is removed so that the list and the set stay the same
        // length.
        RemoveRoiSetNode((RoiSet*)((nint)rois + 20), index);
        return true;
    }

    /// <summary>Gets the number of regions.</summary>
    internal static unsafe int GetRoiCount(ImROIList* rois)
    {
        return CountRoiNodes((RoiList*)((nint)rois + 4));
    }

    /// <summary>Sets up an image buffer.</summary>
    internal static unsafe ImageBuffer* ConstructImageBuffer(ImageBuffer* image, int _height, int _width)
    {
        SetImageSize(image, _height, _width);
        return image;
    }

    /// <summary>Tears down an image buffer.</summary>
    internal static unsafe void DestructImageBuffer(ImageBuffer* image)
    {
        ReleaseImageBuffers(image);
    }

    /// <summary>Sets up an image region.</summary>
    internal static unsafe ImageRegion* ConstructImageRegion(ImageRegion* region)
    {
        ResetImageRegion(region);
        return region;
    }

    /// <summary>Tears down an image region.</summary>
    internal static unsafe void DestructImageRegion(ImageRegion* region)
    {
        FinalizeImageRegion(region);
    }

    /// <summary>Sets up a region list.</summary>
    internal static unsafe RoiList* ConstructRoiList(RoiList* list)
    {
        InitRoiList(list);
        return list;
    }

    /// <summary>Tears down a region list.</summary>
    internal static unsafe void DestructRoiList(RoiList* list)
    {
        FreeRoiList(list);
    }

    /// <summary>Sets up a region set.</summary>
    internal static unsafe RoiSet* ConstructRoiSet(RoiSet* set)
    {
        InitRoiSet(set);
        return set;
    }

    /// <summary>Tears down a region set.</summary>
    internal static unsafe void DestructRoiSet(RoiSet* set)
    {
        FreeRoiSet(set);
    }

    /// <summary>Gets the data of a list node.</summary>
    internal static unsafe ImageBlock** GetNodeHead(RoiNodeHead* node)
    {
        return *(ImageBlock***)node;
    }

    /// <summary>Gets the data of a set node.</summary>
    internal static unsafe int* GetSetHead(RoiSetNodeHead* node)
    {
        return *(int**)node;
    }

    /// <summary>Sets up a matrix buffer.</summary>
    internal static unsafe MatrixBuffer* ConstructMatrixBuffer(MatrixBuffer* matrix, int _height, int _width)
    {
        InitMatrixBuffer(matrix, _height, _width);
        return matrix;
    }

    /// <summary>Tears down a matrix buffer.</summary>
    internal static unsafe void DestructMatrixBuffer(MatrixBuffer* matrix)
    {
        FreeMatrixBuffer(matrix);
    }

    /// <summary>Sets up a volume.</summary>
    internal static unsafe VolumeBuffer* ConstructVolume(VolumeBuffer* volume, int _depth, int _height, int _width)
    {
        InitVolume(volume, _depth, _height, _width);
        return volume;
    }

    /// <summary>Tears down a volume.</summary>
    internal static unsafe void DestructVolume(VolumeBuffer* volume)
    {
        FreeVolume(volume);
    }

    /// <summary>Gets the height of a volume.</summary>
    internal static unsafe int GetVolumeHeight(VolumeBuffer* volume)
    {
        return *(int*)volume;
    }

    /// <summary>Gets the width of a volume.</summary>
    internal static unsafe int GetVolumeWidth(VolumeBuffer* volume)
    {
        return *(int*)((nint)volume + 4);
    }

    /// <summary>Gets the depth of a volume.</summary>
    internal static unsafe int GetVolumeDepth(VolumeBuffer* volume)
    {
        return *(int*)((nint)volume + 8);
    }

    /// <summary>Sets up a histogram buffer.</summary>
    internal static unsafe HistogramBuffer* ConstructHistogramBuffer(HistogramBuffer* histogram, int _height, int _width)
    {
        InitHistogram(histogram, _height, _width);
        return histogram;
    }

    /// <summary>Tears down a histogram buffer.</summary>
    internal static unsafe void DestructHistogramBuffer(HistogramBuffer* histogram)
    {
        FreeHistogram(histogram);
    }

    /// <summary>Sets up a template buffer.</summary>
    internal static unsafe TemplateBuffer* ConstructTemplateBuffer(TemplateBuffer* template, int _height, int _width)
    {
        InitTemplate(template, _height, _width);
        return template;
    }

    /// <summary>Tears down a template buffer.</summary>
    internal static unsafe void DestructTemplateBuffer(TemplateBuffer* template)
    {
        FreeTemplate(template);
    }

    /// <summary>Marks an image region as unset.</summary>
    internal static unsafe void ResetImageRegion(ImageRegion* region)
    {
        *(int*)region = -1;
        *(int*)((nint)region + 4) = -1;
    }

    /// <summary>Finalizes an image region.</summary>
    internal static unsafe void FinalizeImageRegion(ImageRegion* region)
    {
    }

    /// <summary>Empties a region list's fields.</summary>
    internal static unsafe void InitRoiList(RoiList* list)
    {
        *(RoiNodeHead**)list = null;
        *(RoiNodeHead**)((nint)list + 4) = null;
        *(int*)((nint)list + 12) = 0;
    }

    /// <summary>Removes all nodes and empties a region list.</summary>
    internal static unsafe void FreeRoiList(RoiList* list)
    {
        // The nodes are freed first, then all fields are reset so the list can be reused as empty.
        ClearRoiNodes(list);
        *(RoiNodeHead**)list = null;
        *(RoiNodeHead**)((nint)list + 4) = null;
        *(int*)((nint)list + 12) = 0;
    }

    /// <summary>Empties a region set's fields.</summary>
    internal static unsafe void InitRoiSet(RoiSet* set)
    {
        *(RoiSetNodeHead**)set = null;
        *(RoiSetNodeHead**)((nint)set + 4) = null;
        *(int*)((nint)set + 12) = 0;
    }

    /// <summary>Removes all nodes and empties a region set.</summary>
    internal static unsafe void FreeRoiSet(RoiSet* set)
    {
        // The set nodes are freed before the fields are reset to the empty state.
        ClearRoiSetNodes(set);
        *(RoiSetNodeHead**)set = null;
        *(RoiSetNodeHead**)((nint)set + 4) = null;
        *(int*)((nint)set + 12) = 0;
    }

    /// <summary>Sets the size of an image and allocates its data.</summary>
    internal static unsafe void SetImageSize(ImageBuffer* image, int _height, int _width)
    {
        *(void**)((nint)image + 8) = null;
        *(void**)((nint)image + 12) = null;
        *(int*)image = _height;
        *(int*)((nint)image + 4) = _width;
        // The data pointers are nulled and the size is stored first, because the allocation reads
        // the size and fills these slots.
        AllocateImageData(image);
    }

    /// <summary>Frees the data of an image and clears its size.</summary>
    internal static unsafe void ReleaseImageBuffers(ImageBuffer* image)
    {
        // The two data pointers at offsets 8 and 12 are freed together, and only when the one at
        // offset 12 is set. Both come from the 32-byte aligned allocator.
        if (*(void**)((nint)image + 12) != null)
        {
            clFree(*(void**)((nint)image + 8));
            clFree(*(void**)((nint)image + 12));
        }
        *(void**)((nint)image + 8) = null;
        *(void**)((nint)image + 12) = null;
        *(int*)image = 0;
        *(int*)((nint)image + 4) = 0;
    }

    /// <summary>Frees a float array and clears the pointer.</summary>
    internal static unsafe void ReleaseFloatBuffer(float** data)
    {
        // The release goes through the array path, and the pointer is nulled so a repeated call
        // does nothing.
        if (*data != null)
        {
            ReleaseArrayBlock(*data);
            *data = null;
        }
    }

    /// <summary>Gets the list node at an index.</summary>
    internal static unsafe RoiNodeHead* GetRoiNode(RoiList* list, int id)
    {
        // The list's own cursor field at offset 4 is used as scratch, so any walk overwrites it.
        RoiNodeHead** cursor = (RoiNodeHead**)((nint)list + 4);
        int index = 0;
        *cursor = *(RoiNodeHead**)list;
        // Walking stops at the end of the list, so an index past the end, or a negative one,
        // returns null.
        while (index != id && *cursor != null)
        {
            *cursor = GetNodeNext(*cursor);
            index = index + 1;
        }
        return *cursor;
    }

    /// <summary>Removes the list node at an index.</summary>
    internal static unsafe void RemoveRoiNode(RoiList* list, int id)
    {
        RoiNodeHead** cursor = (RoiNodeHead**)((nint)list + 4);
        int index = 0;
        *cursor = *(RoiNodeHead**)list;
        while (index != id && *cursor != null)
        {
            *cursor = GetNodeNext(*cursor);
            index = index + 1;
        }
        // If the index ran past the end, null is passed on. The removal then finds no match and
        // only sets the status to 2.
        RemoveRoiNodeFromList(list, *cursor);
    }

    /// <summary>Removes all list nodes.</summary>
    internal static unsafe void ClearRoiNodes(RoiList* list)
    {
        // The head is removed each time until it becomes null. Every node's data slot and node
        // memory are freed on the way.
        while (*(RoiNodeHead**)list != null)
        {
            RemoveRoiNodeFromList(list, *(RoiNodeHead**)list);
        }
    }

    /// <summary>Counts the list nodes.</summary>
    internal static unsafe int CountRoiNodes(RoiList* list)
    {
        // Counting walks the whole list through the scratch cursor, so it costs one pass and
        // leaves the cursor null.
        RoiNodeHead** cursor = (RoiNodeHead**)((nint)list + 4);
        int count = 0;
        *cursor = *(RoiNodeHead**)list;
        while (*cursor != null)
        {
            *cursor = GetNodeNext(*cursor);
            count = count + 1;
        }
        return count;
    }

    /// <summary>Gets the set node at an index.</summary>
    internal static unsafe RoiSetNodeHead* GetRoiSetNode(RoiSet* set, int id)
    {
        RoiSetNodeHead** cursor = (RoiSetNodeHead**)((nint)set + 4);
        int index = 0;
        *cursor = *(RoiSetNodeHead**)set;
        while (index != id && *cursor != null)
        {
            *cursor = GetSetNext(*cursor);
            index = index + 1;
        }
        return *cursor;
    }

    /// <summary>Removes the set node at an index.</summary>
    internal static unsafe void RemoveRoiSetNode(RoiSet* set, int id)
    {
        RoiSetNodeHead** cursor = (RoiSetNodeHead**)((nint)set + 4);
        int index = 0;
        *cursor = *(RoiSetNodeHead**)set;
        while (index != id && *cursor != null)
        {
            *cursor = GetSetNext(*cursor);
            index = index + 1;
        }
        RemoveRoiSetNodeFromList(set, *cursor);
    }

    /// <summary>Removes all set nodes.</summary>
    internal static unsafe void ClearRoiSetNodes(RoiSet* set)
    {
        while (*(RoiSetNodeHead**)set != null)
        {
            RemoveRoiSetNodeFromList(set, *(RoiSetNodeHead**)set);
        }
    }

    /// <summary>Counts the set nodes.</summary>
    internal static unsafe int CountRoiSetNodes(RoiSet* set)
    {
        // Counting runs in linear time and leaves the set's cursor null.
        RoiSetNodeHead** cursor = (RoiSetNodeHead**)((nint)set + 4);
        int count = 0;
        *cursor = *(RoiSetNodeHead**)set;
        while (*cursor != null)
        {
            *cursor = GetSetNext(*cursor);
            count = count + 1;
        }
        return count;
    }

    /// <summary>Sets the size of a matrix and allocates its data.</summary>
    internal static unsafe void InitMatrixBuffer(MatrixBuffer* matrix, int _height, int _width)
    {
        *(void**)((nint)matrix + 8) = null;
        *(void**)((nint)matrix + 12) = null;
        *(int*)matrix = _height;
        *(int*)((nint)matrix + 4) = _width;
        // The size must be in place before the data is allocated.
        AllocateMatrixData(matrix);
    }

    /// <summary>Frees the data of a matrix and clears its size.</summary>
    internal static unsafe void FreeMatrixBuffer(MatrixBuffer* matrix)
    {
        // Same rule as image buffers: both aligned blocks are freed only when the pointer at
        // offset 12 is set.
        if (*(void**)((nint)matrix + 12) != null)
        {
            clFree(*(void**)((nint)matrix + 8));
            clFree(*(void**)((nint)matrix + 12));
        }
        *(void**)((nint)matrix + 8) = null;
        *(void**)((nint)matrix + 12) = null;
        *(int*)matrix = 0;
        *(int*)((nint)matrix + 4) = 0;
    }

    /// <summary>Sets the size of a volume and allocates its data.</summary>
    internal static unsafe void InitVolume(VolumeBuffer* volume, int _depth, int _height, int _width)
    {
        *(void**)((nint)volume + 12) = null;
        *(void**)((nint)volume + 16) = null;
        *(int*)volume = _height;
        *(int*)((nint)volume + 4) = _width;
        *(int*)((nint)volume + 8) = _depth;
        *(sbyte*)((nint)volume + 20) = unchecked((sbyte)255);
        // The byte at offset 20 is set to 255 before the allocation, alongside height, width and
        // depth.
        AllocateVolumeData(volume);
    }

    /// <summary>Sets the size of a histogram and allocates its data.</summary>
    internal static unsafe void InitHistogram(HistogramBuffer* histogram, int _height, int _width)
    {
        *(void**)((nint)histogram + 8) = null;
        *(void**)((nint)histogram + 12) = null;
        *(int*)histogram = _height;
        *(int*)((nint)histogram + 4) = _width;
        // The size is written before the histogram data is allocated.
        AllocateHistogramData(histogram);
    }

    /// <summary>Frees the data of a histogram and clears its size.</summary>
    internal static unsafe void FreeHistogram(HistogramBuffer* histogram)
    {
        // Both aligned blocks are freed only when offset 12 is set. Size and pointers are always
        // zeroed, so a second call frees nothing.
        if (*(void**)((nint)histogram + 12) != null)
        {
            clFree(*(void**)((nint)histogram + 8));
            clFree(*(void**)((nint)histogram + 12));
        }
        *(void**)((nint)histogram + 8) = null;
        *(void**)((nint)histogram + 12) = null;
        *(int*)histogram = 0;
        *(int*)((nint)histogram + 4) = 0;
    }

    /// <summary>Sets the size of a template and allocates its data.</summary>
    internal static unsafe void InitTemplate(TemplateBuffer* template, int _height, int _width)
    {
        *(void**)((nint)template + 8) = null;
        *(void**)((nint)template + 12) = null;
        *(int*)template = _height;
        *(int*)((nint)template + 4) = _width;
        // The size is written before the template data is allocated.
        AllocateTemplateData(template);
    }

    /// <summary>Frees the data of a template and clears its size.</summary>
    internal static unsafe void FreeTemplate(TemplateBuffer* template)
    {
        // Both aligned blocks are freed only when offset 12 is set. The zeroing afterwards makes
        // repeated teardown harmless.
        if (*(void**)((nint)template + 12) != null)
        {
            clFree(*(void**)((nint)template + 8));
            clFree(*(void**)((nint)template + 12));
        }
        *(void**)((nint)template + 8) = null;
        *(void**)((nint)template + 12) = null;
        *(int*)template = 0;
        *(int*)((nint)template + 4) = 0;
    }

    /// <summary>Frees a byte array and clears the pointer.</summary>
    internal static unsafe void ReleaseByteBuffer(byte** data)
    {
        if (*data != null)
        {
            // Same array release path as the float buffer. Nulling the pointer makes a second call
            // a no-op.
            ReleaseArrayBlock(*data);
            *data = null;
        }
    }

    /// <summary>Gets the height of an image.</summary>
    internal static unsafe int GetImageHeight(ImageBuffer* image)
    {
        return *(int*)image;
    }

    /// <summary>Gets the width of an image.</summary>
    internal static unsafe int GetImageWidth(ImageBuffer* image)
    {
        return *(int*)((nint)image + 4);
    }

    /// <summary>Sets up a list node.</summary>
    internal static unsafe RoiNodeHead* ConstructNodeHead(RoiNodeHead* node)
    {
        InitNodeHead(node);
        return node;
    }

    /// <summary>Links the next list node when none is linked yet.</summary>
    internal static unsafe void SetNodeNext(RoiNodeHead* node, RoiNodeHead* _ptr)
    {
        *(int*)((nint)node + 8) = 0;
        // An existing link is never overwritten. Instead the flag at offset 8 becomes 1 and the
        // node stays unchanged.
        if (*(RoiNodeHead**)((nint)node + 4) == null)
        {
            *(RoiNodeHead**)((nint)node + 4) = _ptr;
        }
        else
        {
            *(int*)((nint)node + 8) = 1;
        }
    }

    /// <summary>Gets the next list node.</summary>
    internal static unsafe RoiNodeHead* GetNodeNext(RoiNodeHead* node)
    {
        return *(RoiNodeHead**)((nint)node + 4);
    }

    /// <summary>Sets up a set node.</summary>
    internal static unsafe RoiSetNodeHead* ConstructSetHead(RoiSetNodeHead* node)
    {
        InitSetHead(node);
        return node;
    }

    /// <summary>Links the next set node when none is linked yet.</summary>
    internal static unsafe void SetSetNext(RoiSetNodeHead* node, RoiSetNodeHead* _ptr)
    {
        *(int*)((nint)node + 8) = 0;
        // As with list nodes, a set node already linked keeps its link and gets flag 1 at offset
        // 8.
        if (*(RoiSetNodeHead**)((nint)node + 4) == null)
        {
            *(RoiSetNodeHead**)((nint)node + 4) = _ptr;
        }
        else
        {
            *(int*)((nint)node + 8) = 1;
        }
    }

    /// <summary>Gets the next set node.</summary>
    internal static unsafe RoiSetNodeHead* GetSetNext(RoiSetNodeHead* node)
    {
        return *(RoiSetNodeHead**)((nint)node + 4);
    }

    /// <summary>Sets up an empty volume.</summary>
    internal static unsafe VolumeBuffer* ConstructVolumeEmpty(VolumeBuffer* volume)
    {
        // The volume still goes through the full init, so its pointers and the marker byte are set
        // even at zero size.
        InitVolume(volume, 0, 0, 0);
        return volume;
    }

    /// <summary>Allocates the data slot of a list node.</summary>
    internal static unsafe void InitNodeHead(RoiNodeHead* node)
    {
        // Each node owns a separate 4-byte tracked block that holds one ImageBlock pointer.
        // DeleteNodeHead releases it.
        ImageBlock** data = (ImageBlock**)AllocateBlock(4u);
        *(ImageBlock***)node = data;
        *(RoiNodeHead**)((nint)node + 4) = null;
    }

    /// <summary>Allocates the data slot of a set node.</summary>
    internal static unsafe void InitSetHead(RoiSetNodeHead* node)
    {
        // The set node owns a 4-byte tracked block holding one int.
        int* data = (int*)AllocateBlock(4u);
        *(int**)node = data;
        *(RoiSetNodeHead**)((nint)node + 4) = null;
    }

    /// <summary>Unlinks and frees a list node.</summary>
    internal static unsafe void RemoveRoiNodeFromList(RoiList* list, RoiNodeHead* _ptr)
    {
        // Offset 0 is the head, 4 the scratch cursor, 8 the status (0 for removed, 2 for empty or
        // not found) and 12 the count.
        RoiNodeHead** head = (RoiNodeHead**)list;
        RoiNodeHead** cursor = (RoiNodeHead**)((nint)list + 4);
        int* status = (int*)((nint)list + 8);
        int* count = (int*)((nint)list + 12);
        *status = 0;
        if (*head == null)
        {
            *status = 2;
        }
        else if (*head == _ptr)
        {
            *cursor = *head;
            *head = GetNodeNext(*head);
            // The old head is freed only after the head has moved on to its successor.
            if (*cursor != null)
            {
                FreeNodeHead(*cursor, 1u);
            }
            *count = *count - 1;
        }
        else
        {
            *cursor = *head;
            // This stops on the predecessor of _ptr, or on the last node when _ptr is not linked.
            while (GetNodeNext(*cursor) != null && GetNodeNext(*cursor) != _ptr)
            {
                *cursor = GetNodeNext(*cursor);
            }
            if (GetNodeNext(*cursor) == null)
            {
                *status = 2;
            }
            else
            {
                // SetNodeNext only links into an empty next field, so the link has to be cleared
                // first or the splice is refused.
                ResetNodeNext(*cursor);
                // The successor is read from _ptr before _ptr is freed, because freeing clears its
                // next link.
                SetNodeNext(*cursor, GetNodeNext(_ptr));
                if (_ptr != null)
                {
                    FreeNodeHead(_ptr, 1u);
                }
                *count = *count - 1;
            }
        }
    }

    /// <summary>Unlinks and frees a set node.</summary>
    internal static unsafe void RemoveRoiSetNodeFromList(RoiSet* set, RoiSetNodeHead* _ptr)
    {
        // The layout matches the region list: head, cursor, status (0 or 2) and count.
        RoiSetNodeHead** head = (RoiSetNodeHead**)set;
        RoiSetNodeHead** cursor = (RoiSetNodeHead**)((nint)set + 4);
        int* status = (int*)((nint)set + 8);
        int* count = (int*)((nint)set + 12);
        *status = 0;
        if (*head == null)
        {
            *status = 2;
        }
        else if (*head == _ptr)
        {
            *cursor = *head;
            *head = GetSetNext(*head);
            if (*cursor != null)
            {
                FreeSetHead(*cursor, 1u);
            }
            *count = *count - 1;
        }
        else
        {
            *cursor = *head;
            while (GetSetNext(*cursor) != null && GetSetNext(*cursor) != _ptr)
            {
                *cursor = GetSetNext(*cursor);
            }
            if (GetSetNext(*cursor) == null)
            {
                *status = 2;
            }
            else
            {
                // The link is cleared first because SetSetNext refuses to overwrite an existing
                // link.
                ResetSetNext(*cursor);
                // _ptr's successor is taken before FreeSetHead clears it.
                SetSetNext(*cursor, GetSetNext(_ptr));
                if (_ptr != null)
                {
                    FreeSetHead(_ptr, 1u);
                }
                *count = *count - 1;
            }
        }
    }

    /// <summary>Clears a list node and frees it when asked.</summary>
    internal static unsafe void* FreeNodeHead(RoiNodeHead* node, uint flags)
    {
        ClearNodeHead(node);
        // Bit 0 also releases the node itself. The pointer returned afterwards must not be
        // dereferenced.
        if ((flags & 1u) != 0u)
        {
            ReleaseBlock(node);
        }
        return node;
    }

    /// <summary>Clears a set node and frees it when asked.</summary>
    internal static unsafe void* FreeSetHead(RoiSetNodeHead* node, uint flags)
    {
        ClearSetHead(node);
        if ((flags & 1u) != 0u)
        {
            ReleaseBlock(node);
        }
        return node;
    }

    /// <summary>Clears a list node.</summary>
    internal static unsafe void ClearNodeHead(RoiNodeHead* node)
    {
        DeleteNodeHead(node);
    }

    /// <summary>Unlinks the next list node.</summary>
    internal static unsafe void ResetNodeNext(RoiNodeHead* node)
    {
        *(RoiNodeHead**)((nint)node + 4) = null;
    }

    /// <summary>Clears a set node.</summary>
    internal static unsafe void ClearSetHead(RoiSetNodeHead* node)
    {
        DeleteSetHead(node);
    }

    /// <summary>Unlinks the next set node.</summary>
    internal static unsafe void ResetSetNext(RoiSetNodeHead* node)
    {
        *(RoiSetNodeHead**)((nint)node + 4) = null;
    }

    /// <summary>Frees the data slot of a list node and unlinks it.</summary>
    internal static unsafe void DeleteNodeHead(RoiNodeHead* node)
    {
        // The data slot is released before the fields are cleared, and the node's own memory is
        // left to the caller.
        ReleaseBlock(*(void**)node);
        *(void**)node = null;
        *(RoiNodeHead**)((nint)node + 4) = null;
    }

    /// <summary>Frees the data slot of a set node and unlinks it.</summary>
    internal static unsafe void DeleteSetHead(RoiSetNodeHead* node)
    {
        ReleaseBlock(*(void**)node);
        *(void**)node = null;
        *(RoiSetNodeHead**)((nint)node + 4) = null;
    }
}
