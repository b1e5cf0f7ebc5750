/*
 * Exercises single parts against the Host-run scene: the Values store and its encrypted NoAds
 * flag, TMP input validators, coroutine timing, panel switching, world record scoring, and
 * particle and animator helpers. Time moves only through Host.Frame and Host.Run, so the checks
 * can name the exact frame on which a callback fires.
 */
using System.Collections.Generic;
using GameUI;
using TMPro;
using UnityEngine;
using Xunit;

public class CoreTests
{
    /// <summary>
    /// xUnit makes a new instance for every test, so this reset runs before each one; reading a
    /// GameCount of 1 after a single increment depends on it.
    /// </summary>
    public CoreTests()
    {
        Host.Reset();
    }

    [Fact]
    public void ValuesKeepCountsMapsAndFlags()
    {
        Values.GameCount++;
        // Empty segments are skipped, so "3__7_" reads back as 3 and 7.
        Values.CompletedMapIDs = "3__7_";
        Values.OldUserCompletedMapIDsOperationFinished = true;
        Assert.Equal(1, Values.GameCount);
        Assert.Equal(new List<int> { 3, 7 }, Values.GetCompletedMapIDs());
        Assert.True(Values.OldUserCompletedMapIDsOperationFinished);
        Assert.False(Values.NoAds);
        // Only the encrypted "True" turns NoAds on; an encrypted "Yes" still reads false.
        PlayerPrefs.SetString("NoAds", EncryptManager.Encrypt("Yes"));
        Assert.False(Values.NoAds);
        PlayerPrefs.SetString("NoAds", EncryptManager.Encrypt("True"));
        Assert.True(Values.NoAds);
        Values.NoAds = false;
        Assert.False(Values.NoAds);
    }

    /// <summary>
    /// The phone validator edits the ref text itself, but the digit validator only returns the
    /// accepted character, or zero when it refuses one, so the helper appends it: "4x-2" gives
    /// "42".
    /// </summary>
    static string Type(TMP_InputValidator validator, string keys)
    {
        string text = "";
        int pos = 0;
        foreach (var key in keys)
        {
            var accepted = validator.Validate(ref text, ref pos, key);
            if (validator is TMP_DigitValidator && accepted != 0) text += accepted;
        }
        return text;
    }

    [Fact]
    public void ValidatorsTakeDigitsOnly()
    {
        Assert.Equal("(123) 456-7890", Type(ScriptableObject.CreateInstance<TMP_PhoneNumberValidator>(), "1234567890"));
        Assert.Equal("(12", Type(ScriptableObject.CreateInstance<TMP_PhoneNumberValidator>(), "1a2"));
        Assert.Equal("42", Type(ScriptableObject.CreateInstance<TMP_DigitValidator>(), "4x-2"));
    }

    [Fact]
    public void CoroutineHandlerCallsBackAtTheRightFrames()
    {
        var handler = new GameObject("Handler").AddComponent<BasicCoroutineHandler>();
        var calls = new List<string>();
        int frame = 0;
        // All five waits are queued before any frame runs, and each callback tags the frame it
        // fired on.
        handler.WaitForSeconds(0.1f, () => calls.Add("seconds@" + frame));
        handler.WaitForFixedUpdate(() => calls.Add("fixed@" + frame));
        handler.WaitForEndOfFrame(() => calls.Add("end@" + frame));
        bool open = false;
        handler.WaitUntil(() => open, () => calls.Add("until@" + frame));
        var last = 0f;
        handler.UpdateForSeconds(0.05f, t => last = t, () => calls.Add("updated@" + frame));
        // At the Host's frame step, the 0.05 s update ends on frame 3 with a final value of
        // exactly 0.05, the condition fires on frame 4 when open first becomes true, and the 0.1 s
        // wait fires on frame 5.
        for (frame = 1; frame <= 6; frame++)
        {
            open = frame == 4;
            Host.Frame();
        }
        Assert.Equal(new List<string> { "fixed@1", "end@1", "updated@3", "until@4", "seconds@5" }, calls);
        Assert.Equal(0.05f, last);
        // The second handler's GameObject is removed at once, so only the first handler remains.
        new GameObject("Second").AddComponent<BasicCoroutineHandler>();
        Assert.Null(GameObject.Find("Second"));
    }

    [Fact]
    public void StartOpensOnTheMainMenuAndShowsOnePanelAtATime()
    {
        Scene.Build();
        Host.Frame();
        Assert.StartsWith("shown: MainMenu", Program.Screen());
        Assert.Contains("button PlayClassic", Program.Screen());
        var ui = UiManagerNew.Instance;
        // Only the chosen panel's CanvasGroup gets alpha 1 and takes input; the search panel also
        // turns on its platform object, which Empty turns off again.
        ui.ShowPanel(UiManagerNew.UiPanelType.Search);
        var panels = new UiPanelBase[] { ui.mainMenuUi, ui.finishUi, ui.searchUi, ui.gamePlayUi, ui.worldRecordUi };
        foreach (var panel in panels)
        {
            var group = panel.GetComponent<CanvasGroup>();
            var shown = panel == ui.searchUi;
            Assert.Equal(shown ? 1 : 0, group.alpha);
            Assert.Equal(shown, group.interactable && group.blocksRaycasts);
        }
        Assert.True(ui.searchPlatform.activeSelf);
        ui.ShowPanel(UiManagerNew.UiPanelType.Empty);
        Assert.False(ui.searchPlatform.activeSelf);
        // A button on a hidden panel takes no click, so Click returns false.
        Assert.False(Host.Click("PlayClassic"));
    }

    [Fact]
    public void WorldRecordDataFindsTheMapOneBasedAndScores()
    {
        var data = ScriptableObject.CreateInstance<WorldRecordData>();
        // Map IDs are one-based: index 0 finds mapID 1, and index 1 finds nothing and gives 0.
        data.worldRecordData = new List<MapWorldRecordData> { new MapWorldRecordData { mapID = 1, worldRecord = 20 } };
        Assert.Equal(20, data.GetWorldRecordDataOfMap(0));
        Assert.Equal(0, data.GetWorldRecordDataOfMap(1));
        // The asserted scores fit 100 - 100 / (time / record)^1.65: a time of 20 against a record
        // of 20 gives 0, and 40 gives 100 - 100 / 2^1.65, about 68.1.
        Assert.Equal(0, data.GetPercentageOfPersonalRecord(0, 20), 3);
        Assert.Equal(100 - 100 / Mathf.Pow(2, 1.65f), data.GetPercentageOfPersonalRecord(0, 40), 3);
        Assert.Equal(0, data.GetPercentageOfPersonalRecord(0, 0));
        Assert.Equal(0, data.GetPercentageOfPersonalRecord(5, 40));
    }

    [Fact]
    public void ParticlesRemoveTheirObjectWhenDoneAndAnimTestHoldsItsTime()
    {
        // The effect with a 0.1 s duration removes its object within 0.2 s, while an object
        // without a ParticleSystem stays.
        var fx = new GameObject("Fx", typeof(ParticleSystem), typeof(AutoDestroyParticleSystem));
        fx.GetComponent<ParticleSystem>().duration = 0.1f;
        fx.GetComponent<ParticleSystem>().Play();
        var bare = new GameObject("Bare", typeof(AutoDestroyParticleSystem));
        Host.Frame();
        Assert.True(fx);
        Host.Run(0.2f);
        Assert.False(fx);
        Assert.True(bare);

        // AnimTest drives the Animator on its child into Loop and holds it at testTime.
        var model = new GameObject("Model", typeof(AnimTest));
        var animator = new GameObject("Body", typeof(Animator)).GetComponent<Animator>();
        animator.transform.SetParent(model.transform);
        model.GetComponent<AnimTest>().testTime = 0.4f;
        Host.Frame();
        Assert.Equal("Loop", animator.CurrentState);
        Assert.Equal(0.4f, animator.NormalizedTime);
    }
}
