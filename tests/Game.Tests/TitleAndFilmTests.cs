/*
 * Builds the title scene through BuildTitle and the film scene directly. Both are driven with key
 * presses, input axes and SendMessage calls that play the part of animation clip events. The title
 * tests send ReadyEnter and then press keys. A key other than Escape fades the logo and moves the
 * menu animator to Enter. EnterGame then loads OpeningAnimation on a first run, or Home_0 once
 * PrologueHasPass is saved. The film test holds Recall to fill the skip bar and sends
 * LoadPrologueScene to finish.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// J1: the title screen (MainMenuTip, ImageFade) waits for a key and enters the film or home.
// J2: the opening film (OpenningAnim) is skipped by holding Recall and ends in the prologue.
public class TitleAndFilmTests
{
    /// <summary>
    /// Nested calls build chains of named children, such as MainMenu, Tip_Start and Tip under the
    /// canvas.
    /// </summary>
    static GameObject Child(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    // The title scene: the menu canvas (its animator carries the clip events), the "press any key" tip,
    // one fading logo and the TransitionScene that carries the load.
    static MainMenuTip BuildTitle(out Image logo)
    {
        MainMenuTip tip = null;
        Image fading = null;
        Host.AddScene("MainMenu", () =>
        {
            TransitionScene transition = new GameObject("TransitionScene").AddComponent<TransitionScene>();
            Host.SetField(transition, "_homeName", new List<string> { "Home_0" });
            Host.SetField(transition, "_unlockLvlName", new List<string> { "S1-9" });
            GameObject canvas = new GameObject("MenuCanvas");
            Child("Tip", Child("Tip_Start", Child("MainMenu", canvas))).AddComponent<Image>();
            tip = canvas.AddComponent<MainMenuTip>();
            // The canvas's own Animator, so tip.GetComponent<Animator>() in the tests reads this
            // same animator.
            Host.SetField(tip, "_menuAnimator", canvas.AddComponent<Animator>());
            Host.SetField(tip, "_fgImage", Child("FG", canvas).AddComponent<Image>());
            fading = Child("Logo", canvas).AddComponent<Image>();
            fading.gameObject.AddComponent<ImageFade>();
        });
        // Empty scenes, so loading one only changes the active scene's name that the tests check.
        Host.AddScene("OpeningAnimation", () => { });
        Host.AddScene("Home_0", () => { });
        Host.LoadScene("MainMenu");
        // fading is set inside the builder, so it is read only after LoadScene has run that
        // builder.
        logo = fading;
        return tip;
    }

    /// <summary>
    /// The key is down for exactly one frame and then released, so it counts as a single press.
    /// </summary>
    static void PressKey(KeyCode key)
    {
        Host.Press(key);
        Host.Frame();
        Host.Release(key);
    }

    [Fact]
    public void FirstRunSavesTheSystemLanguageAndAnyKeyButEscapeFadesIntoTheFilm()
    {
        Host.Reset();
        MainMenuTip tip = BuildTitle(out Image logo);
        // On a first run, with no saved Language, this frame is expected to store one.
        Host.Frame();
        Assert.Equal(1, PlayerPrefs.GetInt("Language"));        // the stand-in's system language is English

        tip.SendMessage("ReadyEnter");                           // the intro clip's event
        PressKey(KeyCode.Escape);
        // Thirty frames after Escape, the logo is still fully opaque.
        Host.Frame(30);
        Assert.Equal(1f, logo.color.a);                           // Escape does not enter

        PressKey(KeyCode.A);
        Host.Frame(30);
        Assert.True(logo.color.a <= 0f);
        Assert.True(tip.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Enter"));
        tip.SendMessage("EnterGame");                            // the Enter clip's event
        Host.Frame();
        Assert.Equal("OpeningAnimation", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void OnceThePrologueIsPassedTheTitleKeepsTheLanguageAndGoesHome()
    {
        Host.Reset();
        // Saves as after earlier runs; with PrologueHasPass set to 1, EnterGame should go home,
        // and the saved Language of 0 must be kept.
        PlayerPrefs.SetInt("AlreadyComming", 10);
        PlayerPrefs.SetInt("Language", 0);
        PlayerPrefs.SetInt("PrologueHasPass", 1);
        MainMenuTip tip = BuildTitle(out _);
        Host.Frame();
        tip.SendMessage("ReadyEnter");
        PressKey(KeyCode.A);
        Host.Frame(30);
        tip.SendMessage("EnterGame");
        Host.Frame();
        Assert.Equal(0, PlayerPrefs.GetInt("Language"));
        Assert.Equal("Home_0", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void HoldingRecallFillsTheSkipBarAndTheSkipEndsInThePrologue()
    {
        Host.Reset();
        OpenningAnim film = null;
        Animator skip = null;
        Image bar = null;
        Host.AddScene("OpeningAnimation", () =>
        {
            film = new GameObject("OpeningAnimation").AddComponent<OpenningAnim>();
            Host.SetField(film, "_opAnimator", Child("Op", film.gameObject).AddComponent<Animator>());
            skip = film.gameObject.AddComponent<Animator>();
            Host.SetField(film, "_skipAnimator", skip);
            bar = Child("SkipProgress", film.gameObject).AddComponent<Image>();
            Host.SetField(film, "_skipProgress", bar);
        });
        Host.AddScene("Prologue", () => { });
        Host.LoadScene("OpeningAnimation");

        Host.SetAxis("Recall", 1);
        // Twenty-five frames fill half the bar, so a full bar takes 50 frames, 1 s at 0.02 s a
        // frame.
        Host.Frame(25);
        Assert.Equal(0.5f, bar.fillAmount, 2);
        Host.SetAxis("Recall", 0);
        Host.Frame();
        Assert.Equal(0f, bar.fillAmount);                        // letting go empties the bar

        Host.SetAxis("Recall", 1);
        // Fifty-two frames, just over the 50 a full bar needs, so the skip animator has reached
        // Skip.
        Host.Frame(52);
        Assert.True(skip.GetCurrentAnimatorStateInfo(0).IsName("Skip"));
        film.SendMessage("LoadPrologueScene");                   // the Skip clip's end event
        Host.Frame();
        Assert.Equal("Prologue", SceneManager.GetActiveScene().name);
    }
}
