using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// J18: a can (ItemInLevel) the player touches saves "<level>FinishExtra" and stays found when the level
// comes back; a completed achievement (AchievementManager) shows its pad.
public class CollectibleTests
{
    [Fact]
    public void AFoundCanSavesFinishExtraAndStaysFoundAndTheAchievementPadShows()
    {
        Host.Reset();
        Sprite badge = Sprite.Create(null, new Rect(), Vector2.zero);
        GameObject player = null;
        Host.AddScene("S1-4", () =>
        {
            new GameObject("LevelManager").AddComponent<LevelManager>();
            new GameObject("Canvas").AddComponent<Canvas>();
            GameObject pad = Host.Prefab("AchievementPad");
            GameObject image = new GameObject("Image");
            image.transform.SetParent(pad.transform);
            image.AddComponent<Image>();
            AchievementManager achievements = new GameObject("AchievementManager").AddComponent<AchievementManager>();
            Host.SetField(achievements, "_achievePadPrefab", pad.AddComponent<Animator>());
            Host.SetField(achievements, "_achieveSprites", new[] { badge });

            GameObject can = new GameObject("Can");
            can.transform.position = new Vector3(3f, 0f, 0f);
            can.AddComponent<BoxCollider2D>().isTrigger = true;
            GameObject sprite = new GameObject("Sprite");
            sprite.transform.SetParent(can.transform);
            sprite.AddComponent<SpriteRenderer>();
            can.AddComponent<ItemInLevel>();

            player = new GameObject("Player");
            player.tag = "Player";
            player.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            player.AddComponent<BoxCollider2D>();
        });
        Host.LoadScene("S1-4");
        Host.Frame();
        ItemInLevel found = Object.FindObjectOfType<ItemInLevel>();
        Assert.NotNull(found);

        player.transform.position = new Vector3(3f, 0f, 0f);
        Host.Frame(2);
        Assert.Equal(1, PlayerPrefs.GetInt("S1-4FinishExtra"));
        Assert.True(found == null);                                // picked up

        SceneManager.LoadScene("S1-4");
        Host.Frame(2);
        Assert.Null(Object.FindObjectOfType<ItemInLevel>());      // already found: gone at once
        Assert.True(Gloa.ACH_FIND_CAN_ONE);

        AchievementManager.GetInstance().OnCompleteAchieve(null, default(EventBase.EventType));
        Animator shown = Object.FindObjectOfType<Canvas>().transform.Find("AchievementPad(Clone)").GetComponent<Animator>();
        Assert.True(shown.GetCurrentAnimatorStateInfo(0).IsName("Show Achievement"));
        Assert.Same(badge, shown.transform.Find("Image").GetComponent<Image>().sprite);
    }
}
