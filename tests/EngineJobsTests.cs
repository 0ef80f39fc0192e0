/*
 * Runs the game's scene through a Play host: each test opens a Play in a using block, calls
 * methods or finds components, advances simulated time with Wait and then checks object state or
 * the captured log.
 */
using System.Collections;
using UnityEngine;
using Xunit;

public class EngineJobsTests
{
    [Fact]
    public void SpinWheelTurnsTenCirclesAndStopsFortyFiveDegreesOn()
    {
        using (Play play = new Play())
        {
            Transform wheel = Scene.Find<SpinWheelDemo>().spinWheelSprite.transform;
            play.Call("SpinWheelDemo.RotateWheel");
            play.Wait(2.5f);
            // The precision argument rounds both values to one decimal place, so the wheel must
            // still be short of 45 degrees after 2.5 s and at 45.0 once 6 s have passed in all.
            Assert.NotEqual(45f, wheel.eulerAngles.z, 1);
            play.Wait(3.5f);
            Assert.Equal(45f, wheel.eulerAngles.z, 1);
        }
    }

    [Fact]
    public void DateTimeDemoKeepsTheDateCopiesTheObjectAndRunsItsCoroutineUntilDestroyed()
    {
        // The demo starts on a device whose culture puts the day first.
        System.Globalization.CultureInfo deviceCulture = System.Globalization.CultureInfo.CurrentCulture;
        // The culture is switched before the Play is built so start-up code formats its date with
        // day first, then put back at once so later steps and other tests see the device's own
        // culture.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        using (Play play = new Play())
        {
            System.Globalization.CultureInfo.CurrentCulture = deviceCulture;
            DateTimeDemo demo = Scene.Find<DateTimeDemo>();
            Assert.NotEqual("", PlayerPrefs.GetString("dateString"));
            Assert.Equal("objectPrefab(Clone)", demo.temp.name);

            play.Call("DateTimeDemo.CallButtonCoroutineDemo");
            play.Wait(2.6f);
            Assert.Contains(" i ===> 5", play.Log);
            Assert.DoesNotContain(" i ===> 6", play.Log);
            play.Wait(3f);
            Assert.Contains(" i ===> 10", play.Log);

            play.Call("DateTimeDemo.CallAndDestroyObject");
            // Compared with == rather than Assert.Null so that Object's equality operator, which
            // reports a destroyed object as null, decides the result.
            Assert.True(demo.temp == null);
            Assert.Contains("DESTROYED", play.Log);
        }
    }

    [Fact]
    public void PanelStackPushesPeeksAndPopsAndAnEmptyStackGivesNull()
    {
        using (Play play = new Play())
        {
            StackManager stack = StackManager.instance;
            // The stack is static and may already hold panels from the scene's start, so it is
            // emptied first to make the pops and the final null exact.
            StackManager.stack.Clear();
            GameObject first = new GameObject("first"), second = new GameObject("second");
            stack.Push(first);
            stack.Push(second);
            Assert.Same(second, stack.Peek());
            Assert.Same(second, stack.Pop());
            Assert.Same(first, stack.Pop());
            Assert.Null(stack.Pop());
            Assert.Null(stack.Peek());
        }
    }

    /// <summary>
    /// Records the clock before and after a one-second wait, giving the test two times whose
    /// difference shows the wait was honoured.
    /// </summary>
    static IEnumerator Steps(System.Collections.Generic.List<float> times)
    {
        times.Add(Engine.time);
        yield return new WaitForSeconds(1f);
        times.Add(Engine.time);
    }

    [Fact]
    public void CoroutinerRunsWorkOnATemporaryObjectAndDestroysItAfter()
    {
        using (Play play = new Play())
        {
            var times = new System.Collections.Generic.List<float>();
            Coroutiner.StartCoroutine(Steps(times));
            // The temporary host must exist while the coroutine runs; by 1.1 s it has finished, so
            // the host is expected to be destroyed.
            GameObject host = GameObject.Find("Coroutiner");
            Assert.NotNull(host);
            play.Wait(1.1f);
            Assert.Equal(2, times.Count);
            Assert.True(times[1] - times[0] >= 1f);
            Assert.True(host == null);
        }
    }

    [Fact]
    public void EffectsAreTintedAndGoneAfterHalfASecondAndTwoSeconds()
    {
        using (Play play = new Play())
        {
            Color red = new Color(1, 0, 0, 1);
            EffectsManager.instance.PlayPlayerStepEffect(red, Vector3.zero);
            EffectsManager.instance.PlayPlayerWinEffect(red, Vector3.one);
            GameObject step = GameObject.Find("effectPrefab(Clone)"), win = GameObject.Find("winEffectPrefab(Clone)");
            Assert.Equal(red, step.GetComponent<SpriteRenderer>().color);
            // At 0.6 s the step effect has expired but the win effect has not; another 1.5 s (2.1
            // s in all) ends the win effect too.
            play.Wait(0.6f);
            Assert.True(step == null);
            Assert.False(win == null);
            play.Wait(1.5f);
            Assert.True(win == null);
        }
    }
}

public class MenuAndDiagnosticsTests
{
    [Fact]
    public void ThePlayButtonChipsKeepCyclingThroughTheirSprites()
    {
        using (Play play = new Play())
        {
            var seen = new System.Collections.Generic.HashSet<string>();
            // Thirty samples 0.02 s apart cover 0.6 s; the count of distinct sprite names must
            // equal the number of rotation sprites, so every one is shown in that time.
            for (int i = 0; i < 30; i++)
            {
                play.Wait(0.02f);
                seen.Add(MainMenuCanvas.instance.onlinePlayButtonRotationChip.sprite.name);
            }
            Assert.Equal(GlobalStorage.instance.playButtonRotationSprites.Length, seen.Count);
        }
    }

    [Fact]
    public void UnexpectedStatesAreReportedToCrashlytics()
    {
        using (Play play = new Play())
        {
            UIManager.instance.PrintCustomExceptionMessageForInformation("BoardManager", "SetTokenAtThePosition", "222", "tokenGameObject Is Null");
            // The report joins class, method, line number and message in the form "Custom : class
            // : method : Line No.: n: message".
            Assert.Contains("[crashlytics] Custom : BoardManager : SetTokenAtThePosition : Line No.: 222: tokenGameObject Is Null", play.Log);
        }
    }
}
