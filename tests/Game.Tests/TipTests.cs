using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J17: a hint (SpriteTip) fades in while the player is near and out after he leaves; it and a static UI
// hint (StaticImageTip) show the picture for the device (keyboard, then an Xbox pad) in the saved language.
public class TipTests
{
    [Fact]
    public void TheHintForTheDeviceAndLanguageFadesInNearThePlayerAndOutAfterHeLeaves()
    {
        Host.Reset();
        // Language 1 picks the second half of the list: index 3 + device, so 3 for the keyboard
        // and 5 for the pad named below.
        PlayerPrefs.SetInt("Language", 1);
        List<Sprite> sprites = new List<Sprite>();                // CN then EN: keyboard, PlayStation, Xbox
        for (int i = 0; i < 6; i++) sprites.Add(Sprite.Create(null, new Rect(), Vector2.zero));
        GameObject player = null;
        SpriteRenderer hint = null;
        Image staticHint = null;
        Host.AddScene("S1-1", () =>
        {
            player = new GameObject("Player");
            player.tag = "Player";
            // Starts at x = -5, outside the 2 × 2 trigger at the origin.
            player.transform.position = new Vector3(-5f, 0f, 0f);
            player.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            player.AddComponent<BoxCollider2D>();

            GameObject tip = new GameObject("Tip");
            tip.AddComponent<BoxCollider2D>().size = new Vector2(2f, 2f);
            tip.GetComponent<BoxCollider2D>().isTrigger = true;
            hint = new GameObject("TipSprite").AddComponent<SpriteRenderer>();
            SpriteTip spriteTip = tip.AddComponent<SpriteTip>();
            Host.SetField(spriteTip, "_sprites", sprites);
            Host.SetField(spriteTip, "_spriteTipSR", hint);

            StaticImageTip imageTip = new GameObject("StaticTip").AddComponent<StaticImageTip>();
            Host.SetField(imageTip, "_sprites", sprites);
            Host.SetField(imageTip, "_spriteTipSR", staticHint = imageTip.gameObject.AddComponent<Image>());
        });
        Host.LoadScene("S1-1");
        Host.Frame();
        Assert.Equal(0f, hint.color.a);
        Assert.Same(sprites[3], staticHint.sprite);

        player.transform.position = Vector3.zero;
        Host.Frame(25);
        Assert.Same(sprites[3], hint.sprite);
        // About half faded in after 25 frames; fully after 55.
        Assert.InRange(hint.color.a, 0.4f, 0.6f);
        Host.Frame(30);
        Assert.True(hint.color.a > 0.9f);

        player.transform.position = new Vector3(-5f, 0f, 0f);
        // The hint stays up through a delay after the player leaves before fading out.
        Host.Frame(50);                                            // the hide delay
        Assert.True(hint.color.a > 0.9f);
        Host.Frame(55);
        Assert.True(hint.color.a < 0.05f);

        InControl.InputManager.ActiveDevice.Name = "XBox 360 Controller";
        Host.Frame();
        // The name is reset so later tests don't see the pad; the static hint keeps the picture it
        // already took.
        InControl.InputManager.ActiveDevice.Name = "None";
        Assert.Same(sprites[5], staticHint.sprite);               // an Xbox pad's picture
    }
}
