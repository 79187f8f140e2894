using System.IO;
using System.Linq;
using Photon.Pun;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using WELVEREN;
using Xunit;

/// <summary>Jobs 38 (mobile touch controls), 39 (AI bots) and 40 (developer and debug tools).</summary>
public class DevToolsTests
{
    static GameObject Under(Component root, string name) => root.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;

    // Job 38: mobile controls.

    [Fact]
    public void TouchButtonsPressTheirRewiredActions()
    {
        Engine.Fresh();
        Engine.Boot();
        MobileControls.Create();
        UIInput.Click(Under(MobileControls.instance, "Jump"));
        EngineLoop.Step();
        Assert.True(ReInput.players.GetPlayer(0).GetButtonDown("Jump"));
        EngineLoop.Step();
        Assert.False(ReInput.players.GetPlayer(0).GetButton("Jump"));
        // With neither a character nor a spectator to drive, the controls remove themselves.
        Assert.True(MobileControls.instance == null);
    }

    [Fact]
    public void EditedTouchLayoutIsSavedAndComesBackAfterARestart()
    {
        Engine.Fresh();
        Engine.Boot();
        MobileControls.CreateEditMode();
        EngineLoop.Step();
        var controls = MobileControls.instance;
        Assert.Equal(MobileControls.EditState.EditMode, controls.State);
        var jump = (RectTransform)Under(controls, "Jump").transform;
        var start = jump.anchoredPosition;
        // The element follows the finger from where it was grabbed.
        Input.SetMousePosition(new Vector3(1500, 600, 0));
        controls.SetEditTarget(jump);
        Input.SetMousePosition(new Vector3(1560, 630, 0));
        EngineLoop.Step();
        controls.ClearTarget();
        Assert.Equal(start + new Vector2(60, 30), jump.anchoredPosition);
        // The selected element scales with the slider, against its prefab size.
        var throwButton = (RectTransform)Under(controls, "Throw").transform;
        controls.SetEditTarget(throwButton);
        controls.ClearTarget();
        Under(controls, "Scale").GetComponentInChildren<UnityEngine.UI.Slider>().value = 1.5f;
        EngineLoop.Step();
        Assert.Equal(new Vector2(150, 150), throwButton.sizeDelta);
        UIInput.Click(Under(controls, "Flip"));
        Assert.Equal(0f, jump.anchorMin.x);
        var saved = jump.anchoredPosition;
        UIInput.Click(Under(controls, "Save"));
        EngineLoop.Step();
        Assert.True(MobileControls.instance == null);

        EngineLoop.Reset();
        Host.Scenes.Register();
        Engine.Boot();
        MobileControls.CreateEditMode();
        EngineLoop.Step();
        jump = (RectTransform)Under(MobileControls.instance, "Jump").transform;
        Assert.Equal(0f, jump.anchorMin.x);
        Assert.Equal(saved, jump.anchoredPosition);
        Assert.Equal(new Vector2(150, 150), ((RectTransform)Under(MobileControls.instance, "Throw").transform).sizeDelta);
    }
}
