using Spine;
using UnityEngine;
using Xunit;

public class RotateTimelineTests
{
    // A SkeletonAnimation playing "turn" (3 s, once), whose timelines hold this one, on its bone "arm".
    static Bone Play(RotateTimeline timeline, out Skeleton skeleton)
    {
        EngineHost.Reset();
        SkeletonAnimation anim = TestGame.Add<SkeletonAnimation>();
        SkeletonData data = anim.skeletonDataAsset.GetSkeletonData(false);
        data.AddBone("arm");
        data.AddAnimation("turn", 3).Timelines.Add(timeline);
        anim.state.SetAnimation(0, "turn", false);
        skeleton = anim.skeleton;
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
    public void TheAnimationsFramesRotateBeforeBetweenAndAfterKeys()
    {
        Skeleton skeleton;
        Bone bone = Play(Timeline(), out skeleton);

        bone.Rotation = 30;
        EngineHost.Run(0.5f);
        Assert.Equal(30, bone.Rotation, 3);         // before the first key: untouched

        EngineHost.Run(1);
        Assert.Equal(50, bone.Rotation, 1);         // half of the way from 0 to 100

        EngineHost.Run(2);
        Assert.Equal(100, bone.Rotation, 3);        // after the last key
    }

    [Fact]
    public void RotationWrapsTheShortWayAndMixesByAlpha()
    {
        RotateTimeline timeline = new RotateTimeline(1);
        timeline.SetFrame(0, 0, 350);
        Skeleton skeleton;
        Bone bone = Play(timeline, out skeleton);
        EngineHost.Step();
        Assert.Equal(-10, bone.Rotation, 3);

        bone.Rotation = 0;
        Timeline().Apply(skeleton, 0, 1.5f, null, 0.5f);
        Assert.Equal(25, bone.Rotation, 3);         // half of the way to 50
    }

    [Fact]
    public void SteppedAndBezierSegmentsShapeTheRotationBetweenKeys()
    {
        Skeleton skeleton;
        RotateTimeline timeline = Timeline();
        Bone bone = Play(timeline, out skeleton);

        timeline.SetStepped(0);
        EngineHost.Run(1.75f);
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
