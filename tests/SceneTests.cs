/*
 * Exercises single components built by hand, without booting the game: the message box, the ad
 * popup against the local server, the tutorial's continue button, the slider animation helper, the
 * touch trail, the bone gizmos and the generated plane mesh. Objects are assembled from stub
 * components, frames are advanced with Host.Play, and mouse, key and touch input is set through
 * the Input stub between frames. The popup tests share the _popup field, so BuildPopup must run
 * before Click.
 */
using System;
using System.Linq;
using RealBasketball.Network;
using UnityEngine;
using Xunit;

public class SceneTests : GameTest
{
    [Fact]
    public void EachMessageTypeShowsItsButtonsLabelsAndSound()
    {
        // Localising the key greeting as Hello shows that Show translates its key before
        // displaying it.
        var box = Scenes.MessageBox();
        Localization.instance.entries["greeting"] = "Hello";
        // One frame so the box's start-up code runs before messages are shown.
        Host.Play();
        // The list of played clips grows as sounds play, so its last entry is the sound of the
        // most recent Show.
        var sounds = box.soundManager.GetComponent<AudioSource>().played;

        MessageBox.Show("greeting", MessageType.OkCancel, AlertType.Question);
        Assert.Equal("Hello", box.messageText.text);
        Assert.True(box.btnOk.activeSelf && box.btnCancel.activeSelf && !box.waiting.activeSelf);
        Assert.Equal(new[] { "Ok", "Cancel" }, new[] { box.btnOkLabel.text, box.btnCancelLabel.text });
        Assert.Same(box.questionSound, sounds.Last());

        MessageBox.Show("q", MessageType.YesNo, AlertType.Info);
        Assert.Equal(new[] { "Yes", "No" }, new[] { box.btnOkLabel.text, box.btnCancelLabel.text });
        Assert.Same(box.infoSound, sounds.Last());

        MessageBox.Show("q", MessageType.OnlyOk, AlertType.Warning);
        Assert.True(box.btnOk.activeSelf && !box.btnCancel.activeSelf);
        Assert.Equal("Ok", box.btnOkLabel.text);
        Assert.Same(box.warningSound, sounds.Last());

        // AlertType.None plays no sound, so the list still holds only the three sounds played
        // above.
        MessageBox.Show("q", MessageType.OnlyCancel, AlertType.None);
        Assert.True(!box.btnOk.activeSelf && box.btnCancel.activeSelf);
        Assert.Equal(3, sounds.Count);

        // The wait message shows only the spinner, with neither button.
        MessageBox.ShowWaitMessage();
        Assert.True(box.waiting.activeSelf && !box.btnOk.activeSelf && !box.btnCancel.activeSelf);
        MessageBox.Dismiss();
        Assert.False(box.messageBox.activeSelf);
    }

    [Fact]
    public void OkAndCancelRunTheirOwnCallbackOnce()
    {
        var box = Scenes.MessageBox();
        int ok = 0, cancel = 0;
        Action onOk = () => ok++, onCancel = () => cancel++;

        // Callbacks are attached after Show; the first OK runs the OK callback once and closes the
        // box, and the second press finds no callback left.
        MessageBox.Show("q", MessageType.OnlyOk, AlertType.None);
        MessageBox.messageOk += onOk;
        MessageBox.messageCancel += onCancel;
        box.SendMessage("BtnOk");
        box.SendMessage("BtnOk");
        Assert.Equal(new[] { 1, 0 }, new[] { ok, cancel });
        Assert.False(box.messageBox.activeSelf);

        MessageBox.Show("q", MessageType.OkCancel, AlertType.None);
        MessageBox.messageOk += onOk;
        MessageBox.messageCancel += onCancel;
        // Cancel likewise runs only the cancel callback, and only once.
        box.SendMessage("BtnCancel");
        box.SendMessage("BtnCancel");
        Assert.Equal(new[] { 1, 1 }, new[] { ok, cancel });

        MessageBox.messageOk += onOk;
        MessageBox.messageCancel += onCancel;
        // Dismiss drops the callbacks still attached, so the presses afterwards call nothing.
        MessageBox.Dismiss();
        box.SendMessage("BtnOk");
        box.SendMessage("BtnCancel");
        Assert.Equal(new[] { 1, 1 }, new[] { ok, cancel });

        // A callback that opens a follow-up message keeps that message's callback.
        MessageBox.messageOk += () => MessageBox.messageOk += onOk;
        // The first press runs the lambda, which attaches onOk again; the second press runs that,
        // so ok goes from 1 to 2.
        box.SendMessage("BtnOk");
        box.SendMessage("BtnOk");
        Assert.Equal(2, ok);
    }

    /// <summary>
    /// Set by BuildPopup and read by Click for the popup's camera.
    /// </summary>
    Popup _popup;

    Popup BuildPopup()
    {
        // The root stays inactive until every field is assigned, so the popup's start-up code only
        // runs once it is activated below.
        var root = new GameObject("Popup");
        root.SetActive(false);
        root.AddComponent<Camera>();
        root.AddComponent<Animation>();
        _popup = root.AddComponent<Popup>();
        _popup.bgObj = new GameObject("Bg");
        _popup.popupObj = new GameObject("Window");
        _popup.Text = new GameObject("Text").AddComponent<TextMesh>();
        _popup.TextYes = new GameObject("TextYes").AddComponent<TextMesh>();
        _popup.TextNo = new GameObject("TextNo").AddComponent<TextMesh>();
        _popup.Icon = new GameObject("PopupIcon");
        _popup.Icon.AddComponent<MeshRenderer>();
        _popup.Banner = new GameObject("PopupBanner");
        _popup.Banner.AddComponent<MeshRenderer>();
        _popup.pubUICam = new GameObject("UICamera").AddComponent<UICamera>();
        // PopupYes sits left of centre at x = -1 and PopupNo right of it at x = 1, both 5 units in
        // front of the camera.
        Button("PopupYes", -1);
        Button("PopupNo", 1);
        root.SetActive(true);
        Host.Play();
        return _popup;
    }

    static void Button(string name, float x)
    {
        var button = new GameObject(name);
        button.transform.position = new Vector3(x, 0, 5);
        // A thin 1 × 1 collider gives the click's ray something to hit.
        button.AddComponent<BoxCollider>().size = new Vector3(1, 1, 0.1f);
    }

    // Presses and releases the mouse over the world point, as the popup's camera sees it.
    void Click(float x)
    {
        // The camera sits at the origin facing +z, as a new object does; at depth 5 the view's
        // half-width is 5 × tan(fov/2) × aspect. If that half-width were 2.5, x = -1 would land at
        // 0.6 × width/2 on screen, vertically centred.
        var camera = _popup.GetComponent<Camera>();
        float t = Mathf.Tan(camera.fieldOfView * Mathf.Deg2Rad / 2);
        Input.mousePosition = new Vector3((x / (5 * t * camera.aspect) + 1) * Screen.width / 2, Screen.height / 2f, 0);
        // The button is held for one frame and released on the next, giving both a press and a
        // release.
        Input.SetMouseButton(0, true);
        Host.Play();
        Input.SetMouseButton(0, false);
        Host.Play();
    }

    [Fact]
    public void AdPopupShowsTheAdAndClickOpensItsLink()
    {
        var popup = BuildPopup();
        // The window stays hidden until the ad arrives from the server.
        Assert.False(popup.popupObj.activeSelf);
        Until(() => popup.popupObj.activeSelf);
        Assert.Equal(new[] { "Try our other basketball game!", "Play", "Later" }, new[] { popup.Text.text, popup.TextYes.text, popup.TextNo.text });
        // Mouse input of the UI camera stays off while the popup is open and is back on once it
        // has closed.
        Assert.False(popup.pubUICam.useMouse);
        Assert.Equal("popup_coming", popup.GetComponent<Animation>().played.Last());
        // The icon is shown only after its image has loaded, a step after the window appears.
        Until(() => popup.Icon.GetComponent<MeshRenderer>().enabled);

        // Read before clicking, since the server keeps clicks from earlier tests.
        int clicks = Server.AdClicks.Count;
        Click(-1);
        Assert.Equal("https://example.com/game1", Application.openedURLs.Single());
        Assert.Equal("popup_going", popup.GetComponent<Animation>().played.Last());
        // The popup destroys itself after the closing animation, and the click reaches the server
        // independently of that.
        Until(() => popup == null && Server.AdClicks.Count == clicks + 1);
        Assert.Equal("1", Server.AdClicks.Last());
        Assert.True(_popup.pubUICam.useMouse);
    }

    [Fact]
    public void ClosedAdsAreRememberedAndNotOfferedAgain()
    {
        var popup = BuildPopup();
        Until(() => popup.popupObj.activeSelf);
        // Clicking PopupNo closes the popup without opening any link.
        Click(1);
        Until(() => popup == null);
        Assert.Empty(Application.openedURLs);

        // Resetting adShowed allows another popup to be shown in the same run.
        Setting.adShowed = false;
        popup = BuildPopup();
        Until(() => popup.popupObj.activeSelf);
        // The ad closed before is not offered again, so the second popup shows a different one.
        Assert.Equal("A new puzzle game is out now!", popup.Text.text);
        Input.SetKey(KeyCode.Escape, true);
        Host.Play();
        Input.SetKey(KeyCode.Escape, false);
        Until(() => popup == null);

        // With no ad left to offer, the popup marks itself shown but keeps both window and
        // background hidden.
        Setting.adShowed = false;
        popup = BuildPopup();
        Until(() => Setting.adShowed);
        Host.Play(5);
        Assert.False(popup.popupObj.activeSelf || popup.bgObj.activeSelf);

        // Escape with no ad received still closes the popup.
        Input.SetKey(KeyCode.Escape, true);
        Host.Play();
        Input.SetKey(KeyCode.Escape, false);
        Until(() => popup == null);
    }

    [Fact]
    public void ContinueAfterTheTutorialUnpauses()
    {
        new GameObject("ButtonScript").AddComponent<GameButton>();
        // Time.timeScale 0 stands for a paused game.
        Time.timeScale = 0f;
        new GameObject("Tutorial").AddComponent<TutorialFinishedCall>().BtnContinue();
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void SliderTakesTheAnimatedValueOnlyWhenItChanges()
    {
        var go = new GameObject("Slider");
        var slider = go.AddComponent<UISlider>();
        var helper = go.AddComponent<NGUISliderAnimationHelper>();
        // The helper does not overwrite a value set on the slider directly.
        slider.value = 0.3f;
        Host.Play();
        Assert.Equal(0.3f, slider.value);

        // Only when the helper's own value changes does it copy it to the slider once; the direct
        // write after that stays.
        Host.SetField(helper, "value", 0.75f);
        Host.Play();
        Assert.Equal(0.75f, slider.value);
        slider.value = 0.1f;
        Host.Play();
        Assert.Equal(0.1f, slider.value);
    }

    [Fact]
    public void TrailFollowsTheTouchAndTheQuadFitsTheView()
    {
        var camera = new GameObject("MainCamera").AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 0, -10);
        var quad = new GameObject("Quad");
        var trailer = new GameObject("Trail").AddComponent<TestTrailer>();
        trailer.gameObject.AddComponent<TrailRenderer>();
        // The camera is 10 units behind the z = 0 plane on which touches are placed.
        trailer.camera = camera;
        trailer.screenRenderTexture = quad;
        Host.Play();
        var trail = trailer.GetComponent<TrailRenderer>();
        Assert.False(trail.enabled);

        // A touch at the screen's centre maps to the origin; the trail stays off when the touch
        // begins.
        Input.SetTouches(new Touch { phase = TouchPhase.Began, position = new Vector2(Screen.width / 2f, Screen.height / 2f) });
        Host.Play();
        Assert.Equal(Vector3.zero, trailer.transform.position);
        Assert.False(trail.enabled);

        // A quarter of the screen right of centre lies half the view's half-width right on the z = 0 plane.
        Input.SetTouches(new Touch { phase = TouchPhase.Moved, position = new Vector2(Screen.width * 0.75f, Screen.height / 2f) });
        Host.Play();
        // The 30° here is half of a 60° field of view: at distance 10 the half-width is tan 30° ×
        // 10 × aspect, about 5.77 × aspect, and a touch at 0.75 of the width lands halfway along
        // it.
        float halfWidth = Mathf.Tan(30 * Mathf.Deg2Rad) * 10 * camera.aspect;
        Assert.Equal(halfWidth / 2, trailer.transform.position.x, 3);
        Assert.True(trail.enabled);

        // Lifting the finger switches the trail off again.
        Input.SetTouches(new Touch { phase = TouchPhase.Ended });
        Host.Play();
        Assert.False(trail.enabled);

        // The quad sits 0.31 in front of the camera, at z = -10 + 0.31 = -9.69; its height is 2 ×
        // tan 30° × 0.31, about 0.358, and its width is that times the aspect.
        float h = Mathf.Tan(30 * Mathf.Deg2Rad) * 0.31f * 2;
        Assert.Equal(-9.69f, quad.transform.position.z, 4);
        Assert.Equal(h * camera.aspect, quad.transform.localScale.x, 4);
        Assert.Equal(h, quad.transform.localScale.y, 4);
    }

    [Fact]
    public void BoneGizmosMarkTheRootAndLinkEveryBoneToItsParent()
    {
        // Root at the origin, Arm one unit up and Hand one unit to the right of Arm, so Hand is at
        // (1, 1, 0) in the world.
        var root = new GameObject("Root");
        var arm = new GameObject("Arm");
        arm.transform.parent = root.transform;
        arm.transform.localPosition = new Vector3(0, 1, 0);
        var hand = new GameObject("Hand");
        hand.transform.parent = arm.transform;
        hand.transform.localPosition = new Vector3(1, 0, 0);
        var bones = root.AddComponent<ShowBones>();
        bones.rootNode = root.transform;
        bones.SendMessage("OnDrawGizmosSelected");

        // The root gets a cube, then each bone a line to its parent and a cube of its own; the
        // tuple holds the kind, two vectors and the colour.
        Assert.Equal(new[] { "cube", "line", "cube", "line", "cube" }, Gizmos.drawn.Select(d => d.Item1));
        // The root's cube is green and 0.1 wide, while the bones' cubes are 0.01.
        Assert.Equal(Color.green, Gizmos.drawn[0].Item4);
        Assert.Equal(new Vector3(0.1f, 0.1f, 0.1f), Gizmos.drawn[0].Item3);
        // The line from Hand at (1, 1, 0) to Arm at (0, 1, 0) is drawn in blue.
        Assert.Equal(Tuple.Create("line", new Vector3(1, 1, 0), new Vector3(0, 1, 0), Color.blue), Gizmos.drawn[3]);
        Assert.Equal(new Vector3(0.01f, 0.01f, 0.01f), Gizmos.drawn[4].Item3);
    }

    [Fact]
    public void GeometryBuildsASquareFacingTheCamera()
    {
        var go = new GameObject("Plane");
        go.AddComponent<Geometry>();
        // The mesh components are added and filled during the first frame.
        Host.Play();
        var mesh = go.GetComponent<MeshFilter>().mesh;
        Assert.NotNull(go.GetComponent<MeshRenderer>());
        Assert.Equal(4, mesh.vertices.Length);
        Assert.Equal(2, mesh.triangles.Length / 3);
        Assert.Equal(4, mesh.uv.Length);
        // Two triangles over four vertices give a square 2 units wide, with every normal at -z,
        // towards a camera looking along +z.
        Assert.Equal(2f, mesh.vertices.Max(v => v.x) - mesh.vertices.Min(v => v.x));
        Assert.All(mesh.normals, n => Assert.Equal(new Vector3(0, 0, -1), n));
    }
}
