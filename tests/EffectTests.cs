/*
 * Attaches each visual effect script to bare GameObjects the way a prefab would carry it, then
 * steps the engine host until each one reaches its end state. One-shot effects destroy themselves,
 * loops run until stopped, tweens settle and parallax layers wrap. Inactive builds a switched-off
 * object so fields can be filled before its components' activation runs. Effect uses it to pair an
 * EffectController with a MeshRenderer and a SkeletonAnimation. Effects tied to DelegetManager are
 * driven through its static Do calls, and the test that subscribes to its completion event removes
 * the handler in finally.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Each effect script, attached as a prefab would carry it, reaches its end state.</summary>
public class EffectTests
{
    static GameObject Inactive(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    static EffectController Effect()
    {
        GameObject go = Inactive("Effect");
        // The MeshRenderer is added because the sorting order is checked on the object's Renderer.
        go.AddComponent<MeshRenderer>();
        EffectController effect = go.AddComponent<EffectController>();
        effect.m_EffectAnimation = go.AddComponent<SkeletonAnimation>();
        // Activation comes only after m_EffectAnimation is set, so the controller never starts
        // without its animation.
        go.SetActive(true);
        return effect;
    }

    [Fact]
    public void EffectControllerEndsOneShotsAndAnswersOnlyItsOwnIds()
    {
        EngineHost.Reset();
        string completed = null;
        DelegetManager.OnEffectComplete onComplete = name => completed = name;
        DelegetManager.Instance.EffectComplete += onComplete;
        try
        {
            EffectController hit = Effect();
            // A non-looping "hit" with sorting order 7: the renderer takes that order, the object
            // destroys itself within 3 s, and the completion handler receives "hit".
            hit.CreateEffect(0, 0, "hit", false, 7);
            Assert.Equal(7, hit.GetComponent<Renderer>().sortingOrder);
            Assert.True(EngineHost.RunUntil(() => hit == null, 3f));
            Assert.Equal("hit", completed);

            EffectController ice = Effect();
            ice.CreateEffect(5, 2, "ice", true, 1);
            // The loop is added with the effect's own ids 5 and 2, while the stop call names 5 and
            // 1, so the effect ignores the stop and is still alive 2.5 s later.
            DelegetManager.DoAddEffect(5, 2, "iceLoop", true);
            DelegetManager.DoStopEffect(5, 1);
            EngineHost.Run(2.5f);
            Assert.True(ice != null);
            // The added loop animation is playing on track 1 of the skeleton state.
            Assert.Equal("iceLoop", ice.m_EffectAnimation.state.GetCurrent(1).Animation.Name);

            // DoStopAddEffect with the matching ids ends the loop, and the object is gone within 3
            // s.
            DelegetManager.DoStopAddEffect(5, 2, "iceEnd");
            Assert.True(EngineHost.RunUntil(() => ice == null, 3f));
        }
        finally { DelegetManager.Instance.EffectComplete -= onComplete; }
    }

    [Fact]
    public void FrameAnimationShowsEachFrameOnceThenHidesOrDestroys()
    {
        EngineHost.Reset();
        var sprites = new List<Sprite>();
        // The sprites are 10, 20 and 30 wide, and the image ends 30 wide, so the image is sized to
        // each frame's sprite.
        for (int i = 1; i <= 3; i++)
            sprites.Add(Sprite.Create(new Texture2D(10 * i, 20), new Rect(0, 0, 10 * i, 20), Vector2.zero));

        GameObject go = Inactive("Frames");
        FrameAnimation anim = go.AddComponent<FrameAnimation>();
        // At 10 FPS a frame lasts 0.1 s, so each 0.11 s step advances exactly one frame.
        anim.m_FPS = 10;
        anim.m_Once = true;
        anim.m_SpriteList = sprites;
        go.SetActive(true);
        Image image = go.GetComponent<Image>();
        var shown = new List<Sprite>();
        for (int i = 0; i < 3; i++)
        {
            EngineHost.Step(0.11f);
            shown.Add(image.overrideSprite);
        }
        Assert.Equal(sprites, shown);
        Assert.Equal(30f, image.rectTransform.sizeDelta.x);
        // With m_Once set and m_AutoDestroy off, the object is deactivated after the last frame,
        // not destroyed.
        Assert.False(go.activeSelf);

        anim.m_AutoDestroy = true;
        anim.PlayOnce();
        Assert.True(EngineHost.RunUntil(() => go == null, 1f, 0.11f));
    }

    [Fact]
    public void BlinkAndPingPangLoopUntilStoppedOrDisabled()
    {
        EngineHost.Reset();
        BlinkEffect blink = TestGame.Add<Image>().gameObject.AddComponent<BlinkEffect>();
        Image image = blink.GetComponent<Image>();
        GameObject bob = new GameObject("Bob");
        bob.transform.localPosition = new Vector3(0, 100, 0);
        PingPangEffect ping = bob.AddComponent<PingPangEffect>();
        // Adding the effect lifts the object at once from y 100 to 120.
        Assert.Equal(120f, bob.transform.localPosition.y, 1);

        EngineHost.Run(0.5f);
        // Traced: y 120 at the start, 100 at 0.5 s and back to 120 at 1.0 s, a one-second swing of
        // 20 units. The blink alpha reads 0.2 at 0.8 s.
        Assert.Equal(100f, bob.transform.localPosition.y, 1);
        EngineHost.Run(0.3f);
        Assert.Equal(0.2f, image.color.a, 2);
        EngineHost.Run(0.2f);
        Assert.Equal(120f, bob.transform.localPosition.y, 1);
        // After the stop call the bob stays at 120 and the blink alpha returns to 1.
        DelegetManager.DoStopTweenEffect();
        EngineHost.Run(0.6f);
        Assert.Equal(120f, bob.transform.localPosition.y, 1);
        Assert.Equal(1f, image.color.a, 2);

        blink.gameObject.SetActive(false);
        bob.SetActive(false);
        // Deactivating both objects destroys both components within one step.
        EngineHost.Step();
        Assert.True(blink == null && ping == null);
    }

    [Fact]
    public void BlinkAndPingPangStopWhenDisabledMidLoop()
    {
        EngineHost.Reset();
        BlinkEffect blink = TestGame.Add<Image>().gameObject.AddComponent<BlinkEffect>();
        Image image = blink.GetComponent<Image>();
        GameObject bob = new GameObject("Bob");
        bob.AddComponent<PingPangEffect>();
        EngineHost.Run(0.2f);

        blink.gameObject.SetActive(false);
        bob.SetActive(false);
        // The values are taken right after deactivation, and another 0.3 s must change neither of
        // them.
        float alpha = image.color.a, y = bob.transform.localPosition.y;
        EngineHost.Run(0.3f);
        Assert.Equal(alpha, image.color.a);
        Assert.Equal(y, bob.transform.localPosition.y);
    }

    [Fact]
    public void ShakeShakesThenSettlesAndRemovesItself()
    {
        EngineHost.Reset();
        Shake shake = TestGame.Add<Shake>();
        shake.transform.localPosition = new Vector3(5, 5, 0);
        // During the 0.5 s shake the position moves away from (5, 5, 0). By 0.6 s the component is
        // removed and the position is back where it started.
        shake.BeginShake(0.5f);
        EngineHost.Run(0.2f);
        Assert.NotEqual(new Vector3(5, 5, 0), shake.transform.localPosition);
        EngineHost.Run(0.4f);
        Assert.True(shake == null);
        Assert.Equal(new Vector3(5, 5, 0), shake.gameObject.transform.localPosition);

        Shake scale = TestGame.Add<Shake>();
        // The scale pulse works the same way: it is off one at 0.1 s, then the component is
        // removed with the scale restored to one.
        scale.BeginScale(0.5f);
        EngineHost.Run(0.1f);
        Assert.NotEqual(Vector3.one, scale.transform.localScale);
        EngineHost.Run(0.5f);
        Assert.True(scale == null);
        Assert.Equal(Vector3.one, scale.gameObject.transform.localScale);
    }

    [Fact]
    public void ParallaxLayersScrollAndWrapToTheOtherSide()
    {
        EngineHost.Reset();
        RectTransform far = new GameObject("Far").AddComponent<RectTransform>();
        // Both layers start just inside ±420. The far layer moves left and the near one (direction
        // -1) moves right, so one step takes each past the edge. After 1 s each has wrapped to the
        // opposite edge, within 0.1 of it, while y stays put.
        far.localPosition = new Vector3(-419.99f, 7, 0);
        RectTransform near = new GameObject("Near").AddComponent<RectTransform>();
        near.localPosition = new Vector3(419.99f, 9, 0);
        ParallaxController parallax = TestGame.Add<ParallaxController>();
        parallax.m_ParallaxArray = new[]
        {
            new ParallaxObj { m_Obj = far, m_type = ParallaxTypes.PT_FarLayer },
            new ParallaxObj { m_Obj = near, m_type = ParallaxTypes.PT_NearLayer, m_Direction = -1 },
        };
        EngineHost.Step();
        Assert.True(far.localPosition.x < -419.99f && near.localPosition.x > 419.99f);
        EngineHost.Run(1f);
        Assert.InRange(far.localPosition.x, 419.9f, 420f);
        Assert.InRange(near.localPosition.x, -420f, -419.9f);
        Assert.Equal(7f, far.localPosition.y);
    }

    [Fact]
    public void AutoDestroyRemovesItsObjectAfterItsTime()
    {
        EngineHost.Reset();
        AutoDestroy auto = TestGame.Add<AutoDestroy>();
        // With 1 s set, the object is still there at 0.9 s and gone by 1.1 s.
        auto.m_During = 1f;
        EngineHost.Run(0.9f);
        Assert.True(auto != null);
        EngineHost.Run(0.2f);
        Assert.True(auto == null);
    }

    [Fact]
    public void OpenPrefabPopsInWithOvershootAndPlaysItsSound()
    {
        EngineHost.Reset();
        OpenPrefabController panel = TestGame.Add<OpenPrefabController>();
        Assert.Equal(Vector3.zero, panel.transform.localScale);
        // Adding the panel leaves an AudioSource on the AudioManager instance.
        Assert.NotNull(AudioManager.Instance.GetComponent<AudioSource>());
        float max = 0;
        // Over 12 frames the largest scale passes 1.01, an overshoot, and the last frame ends at
        // exactly one.
        for (int i = 0; i < 12; i++)
        {
            EngineHost.Step();
            max = Mathf.Max(max, panel.transform.localScale.x);
        }
        Assert.True(max > 1.01f);
        Assert.Equal(Vector3.one, panel.transform.localScale);
    }

    [Fact]
    public void DialogTypesItsLinesAndClicksSkipAndAdvance()
    {
        EngineHost.Reset();
        DialogController dialog = TestGame.Add<DialogController>();
        dialog.m_Dialog = TestGame.Add<Text>();
        dialog.m_Segments = new[] { "Hello", "Hi" };
        dialog.m_IntervalForCharacterDisplay = 0.1f;
        // At 0.1 s per character, stepping 0.05 s, 0.25 s shows two characters, "He".
        EngineHost.Run(0.25f, 0.05f);
        Assert.Equal("He", dialog.m_Dialog.text);

        // A press mid-line completes the line. A release and a second press move to the next
        // segment, which starts empty, and 0.25 s later "Hi" is complete.
        Input.SetMouseButton(0, true);
        EngineHost.Step();
        Assert.Equal("Hello", dialog.m_Dialog.text);
        Input.SetMouseButton(0, false);
        EngineHost.Step();
        Input.SetMouseButton(0, true);
        EngineHost.Step();
        Assert.Equal("", dialog.m_Dialog.text);
        EngineHost.Run(0.25f);
        Assert.Equal("Hi", dialog.m_Dialog.text);
    }

    [Fact]
    public void NcScriptsKeepObjectsOffAndForwardActivationToTheirLink()
    {
        EngineHost.Reset();
        GameObject dont = new GameObject("Dont");
        // NcDontActive switches its object off when added and again after it is switched on.
        dont.AddComponent<NcDontActive>();
        Assert.False(dont.activeSelf);
        dont.SetActive(true);
        Assert.False(dont.activeSelf);

        GameObject parent = new GameObject("Parent");
        GameObject link = new GameObject("Link");
        NcDetachObject.Create(parent, link);
        // Switching the parent recursively carries the same state to the linked object, both off
        // and on.
        NsEffectManager.SetActiveRecursively(parent, false);
        Assert.False(link.activeSelf);
        NsEffectManager.SetActiveRecursively(parent, true);
        Assert.True(link.activeSelf && parent.activeSelf);
    }
}
