/*
 * Builds S1-1 with a spike to the left and an escape door to the right, and gives GameSceneUI ten
 * distinct digit sprites; Digit reads Images under the HUD's EscapeInfo child. The first test dies
 * once and escapes once, checks that each count's digit sprite moves from 0 to 1, then restarts
 * and goes back to the menu. The second test saves language 1 and checks which half of each label
 * list is used.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// J8: the level HUD shows the death and rescued digits and the target labels; Restart reloads the level afresh, Back goes
// to the main menu.
public class HudTests
{
    [Fact]
    public void DeathsAndEscapesChangeTheDigitsRestartReloadsBackLeaves()
    {
        Host.Reset();
        Sprite[] digits = new Sprite[10];
        for (int i = 0; i < 10; i++) digits[i] = Sprite.Create(null, new Rect(), Vector2.zero);
        Host.AddScene("S1-1", () =>
        {
            Level.Systems();
            Host.SetField(GameObject.Find("GameSceneUI").GetComponent<GameSceneUI>(), "_numSprites", digits);
            Level.StartDoor(new Vector2(0f, 0.8f), Level.PrisonerPrefab());
            Level.Box("Ground", new Vector2(0f, -0.5f), new Vector2(16f, 1f));
            Level.Spike(new Vector2(-2f, 0.15f));
            Level.EscapeDoor(new Vector2(2f, 0.75f));
        });
        Host.AddScene("MainMenu", () => { });
        Host.LoadScene("S1-1");
        // The three Images are read only after the scene has loaded, since Digit looks them up
        // from the HUD instance.
        Image deaths = Digit("Death_Count/Death_A"), tens = Digit("Death_Count/Death_B"), rescued = Digit("Rescued_Count/Rescued");
        Assert.Same(digits[0], deaths.sprite);
        // The second death digit stays disabled while the count is zero.
        Assert.False(tens.enabled);
        Assert.Same(digits[0], rescued.sprite);

        Host.SetAxis("Horizontal", -1f);
        // Walking left, the loop stops at the first death or after 300 frames.
        for (int i = 0; i < 300 && LevelManager.GetInstance().Get_deathCount() == 0; i++) Host.Frame();
        Assert.Same(digits[1], deaths.sprite);
        Host.SetAxis("Horizontal", 1f);
        // Walking right, the next prisoner escapes, with the same 300-frame cap.
        for (int i = 0; i < 300 && LevelManager.GetInstance().rescuedCount == 0; i++) Host.Frame();
        Host.SetAxis("Horizontal", 0f);
        Assert.Same(digits[1], rescued.sprite);

        GameSceneUI.GetInstance().Restart_Game();
        // After the 100 frames of reload, both digits must be back at zero, and Digit is called
        // again on the new HUD.
        Host.Frame(100);
        Assert.Equal("S1-1", SceneManager.GetActiveScene().name);
        Assert.Same(digits[0], Digit("Death_Count/Death_A").sprite);
        Assert.Same(digits[0], Digit("Rescued_Count/Rescued").sprite);

        GameSceneUI.GetInstance().Back_To_Level_Display();
        // A single frame is enough for the menu scene to become active.
        Host.Frame();
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    // Rule: the target and extra target labels show the saved language's sprites (each list holds both languages, in halves).
    [Fact]
    public void TheTargetLabelsShowTheSavedLanguage()
    {
        Host.Reset();
        PlayerPrefs.SetInt("Language", 1);
        // ConvertAll over an empty int array only makes two distinct sprites; the ints are
        // ignored.
        Sprite[] main = System.Array.ConvertAll(new int[2], n => Sprite.Create(null, new Rect(), Vector2.zero));
        Sprite[] extra = System.Array.ConvertAll(new int[4], n => Sprite.Create(null, new Rect(), Vector2.zero));
        Image mainLabel = null, extraLabel = null;
        Host.AddScene("S1-1", () =>
        {
            Level.Systems();
            GameSceneUI ui = GameObject.Find("GameSceneUI").GetComponent<GameSceneUI>();
            ui.LevelTarget = main;
            ui.LevelExtraTarget = extra;
            mainLabel = new GameObject("Label_MainTarget").AddComponent<Image>();
            extraLabel = new GameObject("Label_ExtraTarget").AddComponent<Image>();
            mainLabel.transform.SetParent(ui.transform);
            extraLabel.transform.SetParent(ui.transform);
        });
        Host.AddScene("MainMenu", () => { });
        Host.LoadScene("S1-1");
        Assert.Same(main[1], mainLabel.sprite);
        // With language 1, main (one sprite per language) gives index 1. Extra has four sprites
        // whose second half starts at 2, and the label shows that first sprite, extra[2].
        Assert.Same(extra[2], extraLabel.sprite);
        // The HUD is destroyed with the scene, which ends its listening; the frame lets the load
        // happen.
        SceneManager.LoadScene("MainMenu");                      // leaving, the HUD stops listening for language changes
        Host.Frame();
    }

    static Image Digit(string path)
    {
        // The path is relative to EscapeInfo, for example "EscapeInfo/Death_Count/Death_A".
        return GameSceneUI.GetInstance().transform.Find("EscapeInfo/" + path).GetComponent<Image>();
    }
}
