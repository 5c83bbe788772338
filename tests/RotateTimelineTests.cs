using Spine;
using Xunit;

public class RotateTimelineTests
{
    static Bone MakeBone(float setupRotation, out Skeleton skeleton)
    {
        SkeletonData data = new SkeletonData();
        data.AddBone("arm", 0, 0, setupRotation);
        skeleton = new Skeleton(data);
        return skeleton.FindBone("arm");
    }

    static RotateTimeline Timeline()
    {
        RotateTimeline timeline = new RotateTimeline(2);
        timeline.BoneIndex = 0;
        timeline.SetFrame(0, 1, 0);
        timeline.SetFrame(1, 2, 100);
        return timeline;
    }

    [Fact]
    public void RotationBeforeBetweenAndAfterKeys()
    {
        Skeleton skeleton;
        Bone bone = MakeBone(0, out skeleton);
        RotateTimeline timeline = Timeline();

        bone.Rotation = 30;
        timeline.Apply(skeleton, 0, 0.5f, null, 1);
        Assert.Equal(30, bone.Rotation, 3);         // before the first key: untouched

        timeline.Apply(skeleton, 0, 1.25f, null, 1);
        Assert.Equal(25, bone.Rotation, 3);         // a quarter of the way from 0 to 100

        timeline.Apply(skeleton, 0, 3, null, 1);
        Assert.Equal(100, bone.Rotation, 3);        // after the last key
    }

    [Fact]
    public void RotationWrapsTheShortWayAndMixesByAlpha()
    {
        Skeleton skeleton;
        Bone bone = MakeBone(0, out skeleton);
        RotateTimeline timeline = new RotateTimeline(1);
        timeline.SetFrame(0, 0, 350);

        bone.Rotation = 0;
        timeline.Apply(skeleton, 0, 1, null, 1);
        Assert.Equal(-10, bone.Rotation, 3);

        bone.Rotation = 0;
        Timeline().Apply(skeleton, 0, 1.5f, null, 0.5f);
        Assert.Equal(25, bone.Rotation, 3);         // half of the way to 50
    }

    [Fact]
    public void SteppedAndBezierSegmentsShapeTheRotationBetweenKeys()
    {
        Skeleton skeleton;
        Bone bone = MakeBone(0, out skeleton);
        RotateTimeline timeline = Timeline();

        timeline.SetStepped(0);
        bone.Rotation = 0;
        timeline.Apply(skeleton, 0, 1.75f, null, 1);
        Assert.Equal(0, bone.Rotation, 3);          // held at the first key until the next

        // An ease-in curve is still slow a quarter of the way, and symmetric curves meet at half.
        timeline.SetCurve(0, 0.5f, 0, 1, 0.5f);
        bone.Rotation = 0;
        timeline.Apply(skeleton, 0, 1.25f, null, 1);
        Assert.InRange(bone.Rotation, 1, 20);
        timeline.SetCurve(0, 0.25f, 0, 0.75f, 1);
        bone.Rotation = 0;
        timeline.Apply(skeleton, 0, 1.5f, null, 1);
        Assert.Equal(50, bone.Rotation, 1);
    }
}
