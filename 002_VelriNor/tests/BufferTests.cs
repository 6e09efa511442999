using CommonLibrary.ImageManipulation;
using Xunit;

public unsafe class BufferTests
{
    /// <summary>Checks a buffer's aligned data and aligned row table, and that each element is fill.</summary>
    static void AssertRows(void* buffer, int dataOffset, int rows, int rowBytes, byte fill)
    {
        byte* data = *(byte**)((nint)buffer + dataOffset);
        byte** table = *(byte***)((nint)buffer + dataOffset + 4);
        Assert.Equal(0, (int)((nint)data & 31));
        Assert.Equal(0, (int)((nint)table & 31));
        for (int row = 0; row < rows; row++)
        {
            Assert.True(table[row] == data + row * rowBytes);
        }
        for (int i = 0; i < rows * rowBytes; i++)
        {
            Assert.Equal(fill, data[i]);
        }
    }

    static void AssertCleared(void* buffer, int words)
    {
        for (int i = 0; i < words; i++)
        {
            Assert.Equal(0, ((int*)buffer)[i]);
        }
    }

    [Fact]
    public void BuffersGetAlignedDataWithRowPointersAndDestructingClearsThem()
    {
        ImageBuffer image;
        MatrixBuffer matrix;
        HistogramBuffer histogram;
        TemplateBuffer template;

        AssertRows(Module1.ConstructImageBuffer(&image, 3, 5), 8, 3, 5, 0);
        AssertRows(Module1.ConstructMatrixBuffer(&matrix, 2, 3), 8, 2, 3 * sizeof(float), 0);
        AssertRows(Module1.ConstructHistogramBuffer(&histogram, 4, 2), 8, 4, 2 * sizeof(float), 0);
        AssertRows(Module1.ConstructTemplateBuffer(&template, 1, 7), 8, 1, 7 * sizeof(float), 0);
        Assert.Equal(3, Module1.GetImageHeight(&image));
        Assert.Equal(5, Module1.GetImageWidth(&image));

        Module1.DestructImageBuffer(&image);
        Module1.DestructMatrixBuffer(&matrix);
        Module1.DestructHistogramBuffer(&histogram);
        Module1.DestructTemplateBuffer(&template);
        AssertCleared(&image, 4);
        AssertCleared(&matrix, 4);
        AssertCleared(&histogram, 4);
        AssertCleared(&template, 4);
    }

    [Fact]
    public void AVolumeIsFilledWithItsFillByte()
    {
        VolumeBuffer volume;

        Module1.ConstructVolume(&volume, 2, 3, 4);

        Assert.Equal(2, Module1.GetVolumeDepth(&volume));
        AssertRows(&volume, 12, 2 * 3, 4, 255);
        Module1.DestructVolume(&volume);
        AssertCleared(&volume, 5);
        // A second teardown finds nothing to free.
        Module1.DestructVolume(&volume);

        Module1.ConstructVolumeEmpty(&volume);
        AssertCleared(&volume, 5);
    }

    [Fact]
    public void AssignCvMatrixRebuildsRowsAndColumnsFromTheHandle()
    {
        MatrixBuffer buffer;
        Module1.ConstructMatrixBuffer(&buffer, 2, 3);
        int* source = stackalloc int[3] { (int)&buffer, 0, 0 };
        int* target = stackalloc int[3];

        Module1.AssignCvMatrix((CvMatrix*)target, (CvMatrix*)source);
        Assert.Equal(new[] { (int)&buffer, 2, 3 }, new[] { target[0], target[1], target[2] });

        source[0] = 0;
        Module1.AssignCvMatrix((CvMatrix*)target, (CvMatrix*)source);
        Assert.Equal(new[] { 0, 0, 0 }, new[] { target[0], target[1], target[2] });
        Module1.DestructMatrixBuffer(&buffer);
    }
}
