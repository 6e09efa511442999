using System.Runtime.InteropServices;

// The native types below are used only through pointers and raw offsets, so each is an opaque
// struct of the size that its users read; the comments give the layout those offsets assume.

/// <summary>A loaded module's handle.</summary>
public struct HINSTANCE__
{
}

/// <summary>A window's handle.</summary>
public struct HWND__
{
}

/// <summary>An image of the image-processing library.</summary>
internal struct _IplImage
{
}

namespace VelriNor
{
    /// <summary>The library's native class.</summary>
    public struct VelriNorClass
    {
    }
}

namespace CommonLibrary.CLCore
{
    /// <summary>The tracked memory list.</summary>
    internal static class Memory
    {
        /// <summary>A tracked block's header: size 0, file 4, line 8, array flag 12, previous 16, next 20.</summary>
        [StructLayout(LayoutKind.Sequential, Size = 24)]
        internal struct Block
        {
        }
    }
}

namespace CommonLibrary.CLGeometry
{
    /// <summary>A size: two ints.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct CLSize
    {
    }

    /// <summary>A region list node: data slot 0, next 4, link flag 8.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct RoiNodeHead
    {
    }

    /// <summary>A region set node: data slot 0, next 4, link flag 8.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct RoiSetNodeHead
    {
    }

    /// <summary>A region list: head 0, cursor 4, status 8, count 12.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct RoiList
    {
    }

    /// <summary>A region set: head 0, cursor 4, status 8, count 12.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct RoiSet
    {
    }
}

namespace CommonLibrary.ImageManipulation
{
    /// <summary>The regions of an image: a RoiList at 4 and a RoiSet at 20.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 36)]
    internal struct ImROIList
    {
    }

    /// <summary>An image: height 0, width 4, bytes 8, row pointers 12.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct ImageBuffer
    {
    }

    /// <summary>A matrix: height 0, width 4, floats 8, row pointers 12.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct MatrixBuffer
    {
    }

    /// <summary>A histogram: height 0, width 4, floats 8, row pointers 12.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct HistogramBuffer
    {
    }

    /// <summary>A template: height 0, width 4, floats 8, row pointers 12.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct TemplateBuffer
    {
    }

    /// <summary>A volume: height 0, width 4, depth 8, voxels 12, row pointers 16, fill byte 20.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct VolumeBuffer
    {
    }

    /// <summary>An image region: two ints, -1 when unset.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct ImageRegion
    {
    }

    /// <summary>An image block: an ImageRegion at 0 and an ImageBuffer at 8.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct ImageBlock
    {
    }

    /// <summary>An image size: two ints.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct ImSize
    {
    }

    /// <summary>A color: three ints and a float.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct ImColor
    {
    }

    /// <summary>An RGB value: three ints.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct ImRGB
    {
    }

    /// <summary>A mask value: three ints.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct MaskVal
    {
    }

    /// <summary>A matrix view: its MatrixBuffer handle 0, rows 4, columns 8 rebuilt from the handle.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct CvMatrix
    {
    }
}
