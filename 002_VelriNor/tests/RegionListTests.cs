using CommonLibrary.CLGeometry;
using CommonLibrary.ImageManipulation;
using Xunit;

public unsafe class RegionListTests : FreshMemoryList
{
    static RoiList* List(ImROIList* rois) => (RoiList*)((nint)rois + 4);
    static RoiSet* Set(ImROIList* rois) => (RoiSet*)((nint)rois + 20);

    /// <summary>Builds the regions as the code links them: tracked nodes, each holding an image block, and a set node beside each.</summary>
    static ImageBlock*[] Build(ImROIList* rois, int count)
    {
        RoiList* list = Module1.ConstructRoiList(List(rois));
        RoiSet* set = Module1.ConstructRoiSet(Set(rois));
        ImageBlock*[] blocks = new ImageBlock*[count];
        RoiNodeHead* last = null;
        RoiSetNodeHead* lastSet = null;
        for (int i = 0; i < count; i++)
        {
            blocks[i] = (ImageBlock*)Module1.AllocateBlock(24u);
            Module1.ConstructImageRegion((ImageRegion*)blocks[i]);
            Module1.ConstructImageBuffer((ImageBuffer*)((nint)blocks[i] + 8), 2, 3);
            RoiNodeHead* node = Module1.ConstructNodeHead((RoiNodeHead*)Module1.AllocateBlock(12u));
            *Module1.GetNodeHead(node) = blocks[i];
            RoiSetNodeHead* setNode = Module1.ConstructSetHead((RoiSetNodeHead*)Module1.AllocateBlock(12u));
            if (last == null)
            {
                *(RoiNodeHead**)list = node;
                *(RoiSetNodeHead**)set = setNode;
            }
            else
            {
                Module1.SetNodeNext(last, node);
                Module1.SetSetNext(lastSet, setNode);
            }
            last = node;
            lastSet = setNode;
        }
        *(int*)((nint)list + 12) = count;
        *(int*)((nint)set + 12) = count;
        return blocks;
    }

    static ImageBlock* BlockAt(ImROIList* rois, int index) => *Module1.GetNodeHead(Module1.GetRoiNode(List(rois), index));

    [Fact]
    public void RemoveAllRoisLeavesNoTrackedBlockBehind()
    {
        ImROIList rois;
        ImROIList* r = &rois;
        Build(r, 3);
        Assert.Equal(3, Module1.GetRoiCount(r));

        Module1.RemoveAllRois(r);

        Assert.Equal(0, Module1.GetRoiCount(r));
        Assert.Equal(0, Module1.CountRoiSetNodes(Set(r)));
        Assert.Equal(0, LiveBlocks());
    }

    [Fact]
    public void RemoveRoiAtTakesTheHeadOrTheMiddleFromListAndSet()
    {
        ImROIList rois;
        ImROIList* r = &rois;
        ImageBlock*[] blocks = Build(r, 4);

        Assert.True(Module1.RemoveRoiAt(r, 0));
        Assert.True(BlockAt(r, 0) == blocks[1]);

        Assert.True(Module1.RemoveRoiAt(r, 1));
        Assert.True(BlockAt(r, 0) == blocks[1] && BlockAt(r, 1) == blocks[3]);
        Assert.Equal(2, Module1.GetRoiCount(r));
        Assert.Equal(2, Module1.CountRoiSetNodes(Set(r)));
        Assert.Equal(2, *(int*)((nint)List(r) + 12));
        // Each remaining region holds its node, its data slot, its set node, its set data and its block.
        Assert.Equal(2 * 5, LiveBlocks());

        Module1.RemoveAllRois(r);
    }

    [Fact]
    public void RemoveRoiAtOutOfRangeFreesNothing()
    {
        ImROIList rois;
        ImROIList* r = &rois;
        Build(r, 2);
        int live = LiveBlocks();

        Assert.False(Module1.RemoveRoiAt(r, 2));
        Assert.False(Module1.RemoveRoiAt(r, -1));

        Assert.Equal(2, Module1.GetRoiCount(r));
        Assert.Equal(live, LiveBlocks());
        Module1.RemoveAllRois(r);
    }

    [Fact]
    public void SetNodeNextRefusesToOverwriteALink()
    {
        RoiNodeHead* first = Module1.ConstructNodeHead((RoiNodeHead*)Module1.AllocateBlock(12u));
        RoiNodeHead* second = Module1.ConstructNodeHead((RoiNodeHead*)Module1.AllocateBlock(12u));

        Module1.SetNodeNext(first, second);
        Assert.True(Module1.GetNodeNext(first) == second);
        Assert.Equal(0, *(int*)((nint)first + 8));

        Module1.SetNodeNext(first, first);
        Assert.True(Module1.GetNodeNext(first) == second);
        Assert.Equal(1, *(int*)((nint)first + 8));

        Module1.FreeNodeHead(first, 1u);
        Module1.FreeNodeHead(second, 1u);
        Assert.Equal(0, LiveBlocks());
    }
}
