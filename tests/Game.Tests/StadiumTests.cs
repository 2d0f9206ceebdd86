using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The stadium's own components, in the match scene.
public class StadiumTests : SceneTest
{
    readonly Transform stadium;

    public StadiumTests()
    {
        MatchScene();
        stadium = GameObject.Find("Stadium").transform;
    }

    // A part of the stadium by its path below it.
    T Part<T>(string path) where T : Component => stadium.Find(path).GetComponent<T>();

    static List<float> Sample(System.Func<float> value, int frames)
    {
        var list = new List<float>();
        for (int i = 0; i < frames; i++) { FrameLoop.Step(); list.Add(value()); }
        return list;
    }

    [Fact]
    public void SpriteFlashPulsesAlphaAndShadowFollows()
    {
        var arrow = Part<SpriteRenderer>("Arrow");
        arrow.transform.position = new Vector3(3, 2, -4);
        var alphas = Sample(() => arrow.color.a, 60);
        Assert.All(alphas, a => Assert.InRange(a, 0.2f - 1e-4f, 1f + 1e-4f));
        Assert.True(alphas.Max() > 0.9f && alphas.Min() < 0.3f);
        var shadow = Part<Transform>("ArrowShadow");
        Assert.Equal(new Vector3(3, 0.1f, -4), shadow.position);
        Assert.Equal(90f, shadow.eulerAngles.x, 2);
    }

    [Fact]
    public void SelfHidingObjectsHide()
    {
        Assert.False(stadium.Find("EditorOnlyHelper").gameObject.activeSelf);
        Assert.False(stadium.Find("LoadingHint").gameObject.activeSelf);
        Assert.False(Part<MeshRenderer>("Collider").enabled);
    }

    [Fact]
    public void FlagWaveSwingsZRotation()
    {
        var flag = Part<Transform>("CornerFlag0");
        var angles = Sample(() => flag.localEulerAngles.z, 120);
        Assert.All(angles, z => Assert.InRange(z, -0.01f, 2.01f));
        Assert.True(angles.Max() > 1.9f && angles.Min() < 0.1f);
    }

    [Fact]
    public void MarkersAndSpinnersTurn()
    {
        var marker = Part<Transform>("Marker");
        var heights = Sample(() => marker.position.y, 90);
        Assert.All(heights, y => Assert.InRange(y, 0.75f - 1e-4f, 1.25f + 1e-4f));
        Assert.True(heights.Max() - heights.Min() > 0.4f);
        float markerTurn = marker.eulerAngles.y, cloudsTurn = Part<Transform>("Clouds").eulerAngles.y;
        float spinnerTurn = Part<Transform>("Spinner").eulerAngles.y;
        FrameLoop.Step();
        Assert.Equal(6f, Mathf.DeltaAngle(markerTurn, marker.eulerAngles.y), 2);
        Assert.Equal(6f, Mathf.DeltaAngle(cloudsTurn, Part<Transform>("Clouds").eulerAngles.y), 2);
        Assert.Equal(10f, Mathf.DeltaAngle(spinnerTurn, Part<Transform>("Spinner").eulerAngles.y), 2);
    }

    [Fact]
    public void FlashLightsJumpInsideTheirBox()
    {
        var lights = Part<FlashLights>("FlashLights");
        var places = new HashSet<Vector3>();
        for (int i = 0; i < 60; i++)
        {
            FrameLoop.Step();
            var p = lights.transform.position;
            if (p == Vector3.zero) continue;
            Assert.InRange(p.x, -50f, 50f);
            Assert.InRange(p.y, 5f, 15f);
            places.Add(p);
        }
        Assert.True(places.Count > 5);
    }

    [Fact]
    public void SpectatorsTakeAMaterialAndAnimateTheirRows()
    {
        var row = Part<SpectatorsInstance>("SpectatorsRow0");
        var material = row.GetComponent<Renderer>().sharedMaterial;
        Assert.Contains(material, row.originals);
        Assert.Contains(Part<Renderer>("SpectatorsRow0/SpectatorsFlag0").sharedMaterial, row.originals);
        Assert.Equal(1f / 30, material.mainTextureScale.y, 4);
        var offsets = Sample(() => material.mainTextureOffset.y, 30);
        Assert.All(offsets, y => Assert.Equal(0, (y * 30) - Mathf.Round(y * 30), 2));
        Assert.True(offsets.Distinct().Count() > 3);
    }

    [Fact]
    public void WaterPushesItsWaveSettingsIntoTheMaterial()
    {
        var water = Part<WaterLevelProperties>("Water");
        FrameLoop.Step();
        Assert.Equal(0.2f, water.material.GetFloat("_WaveBendHeight"));
        Assert.Equal(1f, water.material.GetFloat("_WaveFactor"));
    }
}

public class HudTextTests : SceneTest
{
    [Fact]
    public void SpeechBubbleHidesWhenItsTimeIsUp()
    {
        SpeechBubble bubble = null;
        FrameLoop.BuildScene(() =>
        {
            bubble = SceneBuilder.Add<SpeechBubble>("SpeechBubble");
            bubble.text = SceneBuilder.Add<Text>("Text", bubble.transform);
        });
        FrameLoop.Step();
        Assert.False(bubble.IsActive());
        bubble.Show("Watch me play!", 1f);
        FrameLoop.Run(0.5f);
        Assert.True(bubble.IsActive());
        Assert.Equal("Watch me play!", bubble.text.text);
        FrameLoop.Run(0.6f);
        Assert.False(bubble.IsActive());
    }

    [Fact]
    public void TutorialTextFadesInAfterItsDelay()
    {
        var text = SceneBuilder.Create("Hint", null, typeof(CanvasGroup)).AddComponent<TutorialText>();
        text.fadeInDelay = 1f;
        FrameLoop.Run(0.9f);
        Assert.Equal(0f, text.canvasGroup.alpha);
        FrameLoop.Run(3f);
        Assert.InRange(text.canvasGroup.alpha, 0.8f, 1f);
    }
}
